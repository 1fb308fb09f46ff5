/*
 * Builds a fresh options dialog at each Show call. A list on the left holds the page captions, and
 * selecting one brings that page's control to the front of a shared page area. The Reset button
 * asks first, then resets every page's controls; nothing is written until OK. Show returns false
 * on Cancel or close, so the settings keep their stored values and the next Show reloads the pages
 * from them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Options;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// The options dialog: the registered pages in their order, each loaded from the settings when it opens;
    /// OK saves every page into the settings and the settings of every module.
    /// </summary>
    public class OptionsService : IOptionsService, IService
    {
        private readonly IMainForm mainForm;
        private readonly IMessagingService messagingService;
        private readonly ApplicationInformation appInfo;
        private readonly IOptionPage[] pages;

        public OptionsService(IMainForm mainForm, IMessagingService messagingService, ApplicationInformation appInfo, IEnumerable<IOptionPage> pages)
        {
            this.mainForm = mainForm;
            this.messagingService = messagingService;
            this.appInfo = appInfo;
            // Sorting once here keeps the array positions equal to the list positions, which the
            // selection handler uses as indexes.
            this.pages = pages.OrderBy(p => p.Index).ToArray();
        }

        public bool Show()
        {
            using (var form = new Form { Text = Resources.Main_MenuOptions, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
            {
                var pageArea = new Panel { Dock = DockStyle.Fill };
                var list = new ListBox { Dock = DockStyle.Left, Width = 150, IntegralHeight = false };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var cancel = new Button { Text = Resources.Common_Cancel, DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = Resources.Common_OK, DialogResult = DialogResult.OK };
                var reset = new Button { Text = Resources.Option_Reset, AutoSize = true };
                // With right-to-left flow the first control added sits rightmost: Cancel at the
                // right edge, then OK, then Reset.
                buttons.Controls.AddRange(new Control[] { cancel, ok, reset });
                // The Fill panel comes first in the collection, so it is docked last and takes
                // only the space left by the bottom button row and the left list.
                form.Controls.AddRange(new Control[] { pageArea, list, buttons });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                // Sizes are read before each page is set to Dock.Fill, so the pages' own sizes
                // count. DefaultIfEmpty keeps Max from throwing when no page is registered and
                // gives a 400x280 area. With pages of 380x260 and 420x240 the client size is
                // 150+420 by 36+260, that is 570x296.
                var sizes = pages.Select(p => p.Control.Size).DefaultIfEmpty(new Size(400, 280)).ToArray();
                form.ClientSize = new Size(list.Width + sizes.Max(s => s.Width), buttons.Height + sizes.Max(s => s.Height));
                foreach (var page in pages)
                {
                    page.LoadFromSettings();
                    page.Control.Dock = DockStyle.Fill;
                    pageArea.Controls.Add(page.Control);
                    list.Items.Add(page.Caption);
                }
                // Every page fills the same area, so only the one brought to the front is visible.
                list.SelectedIndexChanged += (s, e) => pages[list.SelectedIndex].Control.BringToFront();
                // Setting SelectedIndex to 0 on an empty list throws, hence the guard.
                if (pages.Length > 0)
                {
                    list.SelectedIndex = 0;
                }
                reset.Click += (s, e) =>
                {
                    if (messagingService.Question(Resources.Options_ResetDefault))
                    {
                        foreach (var page in pages)
                        {
                            page.Reset();
                        }
                    }
                };

                // Uses the same owner rule as the message boxes: the main window only while it is
                // visible.
                if (form.ShowDialog(mainForm.Visible ? (IWin32Window)mainForm : null) != DialogResult.OK)
                {
                    return false;
                }
                // Each page writes its values into the settings first; then every module's
                // settings object is saved.
                foreach (var page in pages)
                {
                    page.SaveToSettings();
                }
                foreach (var module in appInfo.ModulesSettings)
                {
                    module.ModuleSettings.Save();
                }
                return true;
            }
        }
    }
}
