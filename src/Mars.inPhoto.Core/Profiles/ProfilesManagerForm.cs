/*
 * A fixed dialog listing the profile names from getNames, with Apply, Rename and Delete buttons
 * that pass the selected name to the caller's action and then reload the list. The buttons are
 * enabled only while a name is selected. Reloading keeps the selection at the same position where
 * one still exists, and the first fill selects the first name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Profiles
{
    /// <summary>The saved profiles: the selected one is applied, renamed or deleted by the given actions, then the list is read again.</summary>
    public class ProfilesManagerForm : Form
    {
        private readonly Func<string[]> getNames;
        private readonly ListBox list;
        private readonly Button[] commands;

        public ProfilesManagerForm(Func<string[]> getNames, Action<string> apply, Action<string> rename, Action<string> delete)
        {
            this.getNames = getNames;
            Text = Resources.ProfileManager;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 200);
            list = new ListBox { Location = new Point(10, 10), Size = new Size(200, 180) };
            list.SelectedIndexChanged += (s, e) => EnableCommands();
            // The three buttons stack 36 pixels apart to the right of the list.
            commands = new[] { Command("Apply", 10, apply), Command("Rename...", 46, rename), Command("Delete", 82, delete) };
            var close = new Button { Text = Resources.Main_Close, DialogResult = DialogResult.Cancel, Location = new Point(220, 162), Size = new Size(100, 28) };
            Controls.Add(list);
            Controls.AddRange(commands);
            Controls.Add(close);
            CancelButton = close;
            FillList();
        }

        private Button Command(string text, int top, Action<string> action)
        {
            var button = new Button { Text = text, Location = new Point(220, top), Size = new Size(100, 28) };
            button.Click += (s, e) =>
            {
                // The action gets the selected name as a string; the buttons are disabled while
                // nothing is selected.
                action((string)list.SelectedItem);
                FillList();
            };
            return button;
        }

        private void FillList()
        {
            // The position, not the name, is kept: after deleting the last of three names, index 2
            // becomes 1, the new last; an empty list gives -1, meaning no selection.
            var index = list.SelectedIndex;
            list.Items.Clear();
            list.Items.AddRange(getNames());
            list.SelectedIndex = Math.Min(Math.Max(index, 0), list.Items.Count - 1);
            EnableCommands();
        }

        private void EnableCommands()
        {
            foreach (var command in commands)
            {
                command.Enabled = list.SelectedItem != null;
            }
        }
    }
}
