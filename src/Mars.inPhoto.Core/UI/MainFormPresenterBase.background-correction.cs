/*
 * When the app runs in capture mode, adds a menu entry that opens the background correction
 * options and passes ApplicationController.ApplyBackgroundProcessingSettings to the dialog's Show
 * call.
 */
using System;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Processors;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class MainFormPresenterBase
    {
        protected void AddBackgroundCorrectionOptionsItem()
        {
            if (!Common.AppInfo.IsCapture)
            {
                return;
            }

            // menuItems[0] is the File menu in the base CreateMainMenuItems list. The new entry
            // lands right after miProcessingSettings, or at position 0 if IndexOf returns -1.
            var menu = menuItems[0];
            var insertPosition = menu.Items.IndexOf(miProcessingSettings) + 1;
            menu.Items.Insert(insertPosition, new MenuItemAdapter(Resources.Main_MenuBackgroundCorrectionOptions, null, (s, e) => ShowBackgroundCorrectionSettings()));
        }

        private void ShowBackgroundCorrectionSettings()
        {
            BackgroundCorrectionOptions().Show(ApplicationController.ApplyBackgroundProcessingSettings);
        }
    }
}
