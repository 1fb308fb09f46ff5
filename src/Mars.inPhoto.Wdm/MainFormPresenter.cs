using System;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Wdm
{
    /// <summary>The webcam program's main window presenter.</summary>
    public class MainFormPresenter : MainFormPresenterBase
    {
        /// <summary>
        /// Must be set before Started or Resizing runs, since HandOnLiveViewSize uses it without a
        /// null check.
        /// </summary>
        public ApplicationController WdmController { get; set; }

        /// <summary>Webcams have no exposure or focus to update and nothing more to enable.</summary>
        protected override void UpdateInterfaceInternal(bool enable, bool allowCameraOperations)
        {
        }

        protected override void Starting()
        {
            // For every preview frame, the size is read on the UI scheduler, but the info bar
            // updates only when the size differs from the last one.
            base.Starting();
            // the shot size changes when the view turns or the camera's format changes
            ApplicationController.NextPreviewFrame.ObserveOn(UIScheduler)
                .Select(_ => PreviewFrameSize).DistinctUntilChanged()
                .Subscribe(_ => InfoBarUpdater.Value.Update());
        }

        protected override void Started()
        {
            base.Started();
            // Hands the live view size over once at start; Resizing keeps it current afterwards.
            HandOnLiveViewSize();
        }

        /// <summary>The camera settings window comes back with the camera when it was left open.</summary>
        protected override void CameraConnected(bool connected)
        {
            base.CameraConnected(connected);
            // Reopens only while the main window is visible, so a camera connecting while it is
            // hidden does not show the tool window on its own.
            if (connected && Core.Properties.Settings.Default.CameraSettingsVisible && IsMainFormVisible)
            {
                CameraSettingsUI.Show();
            }
        }

        protected override void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            base.OnFormClosed(sender, e);
            // Saves this program's own settings, a different Settings class from the Core one read
            // in CameraConnected.
            Properties.Settings.Default.Save();
        }

        protected override void Resizing()
        {
            HandOnLiveViewSize();
        }

        private void HandOnLiveViewSize()
        {
            WdmController.SetLiveViewSize(LiveViewSize);
        }
    }
}
