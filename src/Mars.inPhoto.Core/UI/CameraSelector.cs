/*
 * Opens the camera selection dialog, filled with the connected cameras and the current camera's
 * ID. It connects the chosen camera only when the dialog closes with OK and a camera is selected;
 * otherwise the current connection stays as it is.
 */
using System.Windows.Forms;
using Mars.inPhoto.Core.Controls;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>Lets the user pick one of the connected cameras and connects it.</summary>
    public class CameraSelector : ICameraSelector, IService
    {
        public IApplicationController ApplicationController { get; set; }
        public ICameraList CameraList { get; set; }
        public IMainForm MainForm { get; set; }

        public void SelectCamera()
        {
            using (var form = new CameraSelectForm())
            {
                form.SetCameras(CameraList.Get(), ApplicationController.CurrentCameraID);
                // The main window is always used as owner, here without the visibility check of
                // the message boxes; the cast requires it to be a window.
                if (form.ShowDialog((IWin32Window)MainForm) == DialogResult.OK && form.SelectedCameraInfo != null)
                {
                    ApplicationController.ConnectCamera(form.SelectedCameraInfo);
                }
            }
        }
    }
}
