/*
 * In capture mode, adds a Camera menu entry that opens the time-lapse capture UI.
 */
using Mars.Common;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Tlc;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class MainFormPresenterBase
    {
        private void AddTlcCommands()
        {
            if (!Common.AppInfo.IsCapture)
            {
                return;
            }
            // miTimeLapseCapture is assigned only here, so it stays null outside capture mode.
            miTimeLapseCapture = new MenuItemAdapter(Resources.Main_TimeLapseCapture, null, (s, e) => ShowTlcView());
            menuCamera.Items.Add(miTimeLapseCapture);
        }

        private void ShowTlcView()
        {
            TimeLapseCaptureUI.Show();
        }
    }
}
