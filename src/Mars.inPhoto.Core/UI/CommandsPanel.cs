/*
 * Builds the main window's column of command buttons. Each ButtonInfo becomes a CommandLink
 * stacked top-down without wrapping and wired to its click handler. The new button then goes to
 * the info's OnCreated callback, so the owner holds it and can later hide or show groups of
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mars.Common.Controls;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>A command button of the main window: its caption, what it does, and who keeps it once made.</summary>
    public class ButtonInfo
    {
        public ButtonInfo(string text, EventHandler onClick, Action<CommandLink> onCreated)
        {
            Text = text;
            OnClick = onClick;
            OnCreated = onCreated;
        }

        public string Text { get; private set; }
        public EventHandler OnClick { get; private set; }
        public Action<CommandLink> OnCreated { get; private set; }
    }

    /// <summary>The column of command buttons beside the live view.</summary>
    public class CommandsPanel : FlowLayoutPanel
    {
        public CommandsPanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            Dock = DockStyle.Fill;
            Padding = new Padding(6, 10, 6, 0);
        }

        public void Add(ButtonInfo info)
        {
            // The width comes from the panel's width at the time of adding: a 200-wide panel with
            // 6+6 padding gives 200-12-6 = 182, and later resizes of the panel do not change it.
            var button = new CommandLink { Text = info.Text, Width = Width - Padding.Horizontal - 6 };
            button.Click += info.OnClick;
            Controls.Add(button);
            // The callback gets the button after it is wired and added; a null OnCreated throws
            // here.
            info.OnCreated(button);
        }

        public void HideButtons(IEnumerable<CommandLink> buttons)
        {
            SetVisible(buttons, false);
        }

        public void ShowButtons(IEnumerable<CommandLink> buttons)
        {
            SetVisible(buttons, true);
        }

        /// <summary>
        /// Applies one visibility to each given button; an empty sequence changes nothing, and
        /// hidden buttons take no space in the flow layout.
        /// </summary>
        private static void SetVisible(IEnumerable<CommandLink> buttons, bool visible)
        {
            foreach (var button in buttons)
            {
                button.Visible = visible;
            }
        }
    }
}
