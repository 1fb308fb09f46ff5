/*
 * In capture mode, adds previous, next and auto-next camera commands to the Camera menu. All three
 * are enabled only while more than one camera is listed. Each switch disconnects the current
 * camera before connecting the chosen one. With auto-next on, every successful capture moves to
 * the next camera. AddCameraSwitchCommands needs menuCamera from CreateMainMenuItems, and it also
 * assigns miNextCameraAuto, which UpdateSwitchControls and the CaptureCompleted filter read.
 */
using System;
using System.Reactive.Linq;
using System.Linq;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class MainFormPresenterBase
    {
        protected void AddCameraSwitchCommands()
        {
            if (!Common.AppInfo.IsCapture) 
            {
                return;
            }

            menuCamera.Items.Add(miPrevCamera = new MenuItemAdapter(Resources.PreviousCamera, null, (s,e) => PrevCamera()) {ShortcutKeys = System.Windows.Forms.Keys.PageUp | System.Windows.Forms.Keys.Control});
            menuCamera.Items.Add(miNextCamera = new MenuItemAdapter(Resources.NextCamera, null, (s, e) => NextCamera()) {ShortcutKeys = System.Windows.Forms.Keys.PageDown | System.Windows.Forms.Keys.Control});
            menuCamera.Items.Add(miNextCameraAuto = new MenuItemAdapter(Resources.NextCameraAuto, null, (s, e) => ToggleNextCameraAuto()));
            
            // The enabled state is set once now and then refreshed whenever a camera becomes ready
            // or the connection state changes.
            this.UpdateSwitchControls();

            this.CameraList.CameraReady.ObserveOn(this.UIScheduler).Subscribe(_ => this.UpdateSwitchControls());
            this.ApplicationController.CameraConnected.ObserveOn(this.UIScheduler).Subscribe(_ => this.UpdateSwitchControls());
            // This pipeline has no ObserveOn, so NextCamera runs on whatever thread raises
            // CaptureCompleted. It passes only results whose IsSuccessful() is true, and only
            // while the auto item is checked.
            this.ApplicationController.CaptureCompleted.Where(_ => this.miNextCameraAuto.Checked).Where(result => result.IsSuccessful()).Subscribe(c => this.NextCamera());

            // The check mark is restored from the saved setting after the subscriptions are in
            // place. ToggleNextCameraAuto writes it back on every click.
            this.miNextCameraAuto.Checked = Settings.Default.NextCameraAuto;
        }

        private void ToggleNextCameraAuto()
        {
            this.miNextCameraAuto.Checked = !this.miNextCameraAuto.Checked;
            Settings.Default.NextCameraAuto = this.miNextCameraAuto.Checked;
        }

        private void UpdateSwitchControls()
        {
            // One camera or none gives false, so the switch commands stay disabled.
            var more = CameraList.Get().Count > 1;
            miPrevCamera.Enabled = miNextCamera.Enabled = miNextCameraAuto.Enabled = more;
        }

        private void PrevCamera()
        {
            SwitchCamera(-1);
        }

        private void NextCamera()
        {
            SwitchCamera(+1);
        }

        private void SwitchCamera(int step)
        {
            var cameras = CameraList.Get();
            // If the current ID is not in the list, FirstOrDefault yields null and IndexOf yields
            // -1. In that case Next resolves to index 0.
            var currentCamera = cameras.FirstOrDefault(ci => ci.ID == ApplicationController.CurrentCameraID);
            var currentIndex = cameras.IndexOf(currentCamera);
            // Count is added first because C# % keeps the sign of the dividend. With 3 cameras at
            // index 0 and step -1, (0 - 1 + 3) % 3 = 2 wraps to the last camera. Step +1 from
            // index 2 gives (2 + 1 + 3) % 3 = 0.
            var nextIndex = (currentIndex + step + cameras.Count) % cameras.Count;
            var newCamera = cameras[nextIndex];

            // The connect call is deferred until the current camera has reported disconnection, or
            // runs at once if none is connected.
            DisconnectThenExecute(() => ApplicationController.ConnectCamera(newCamera));
        }
    }
}
