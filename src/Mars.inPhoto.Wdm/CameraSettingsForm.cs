using System;
using System.Drawing;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Wdm
{
    /// <summary>The webcam's settings tool window: the device's properties and its video format.</summary>
    [ServiceMeta(Shared = true)]
    public class CameraSettingsForm : Form, ICameraSettingsUI, IService
    {
        /// <summary>
        /// Starts at false and replays the latest state to each new subscriber.
        /// </summary>
        private readonly BehaviorSubject<bool> formVisible = new BehaviorSubject<bool>(false);
        private readonly ApplicationController controller;
        private readonly IAuthService authService;
        private readonly Button btnProperties;
        private readonly Button btnFormat;
        /// <summary>
        /// The window is visible only while both flags are true: shown follows the user's open or
        /// closed choice, and allowed follows SetVisible. Hiding it through SetVisible therefore
        /// keeps the user's choice for when it is allowed again.
        /// </summary>
        private bool shown;
        private bool allowed = true;

        public CameraSettingsForm(ApplicationController controller, IAuthService authService)
        {
            this.controller = controller;
            this.authService = authService;
            Text = "Camera settings";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(220, 84);
            btnProperties = new Button { Text = "Device properties...", Location = new Point(10, 10), Size = new Size(200, 28) };
            btnFormat = new Button { Text = "Video format...", Location = new Point(10, 46), Size = new Size(200, 28) };
            btnProperties.Click += (s, e) => controller.ShowCameraSettings(Handle);
            btnFormat.Click += (s, e) => controller.ShowCameraFormat(ChooseFormat);
            Controls.AddRange(new Control[] { btnProperties, btnFormat });
            FormClosing += (s, e) =>
            {
                // Closing by the user only hides the window, so the form and its buttons are
                // reused. The Close below is this class's own, which clears shown and reports
                // false.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Close();
                }
            };
        }

        public IObservable<bool> FormVisible
        {
            get { return formVisible; }
        }

        /// <summary>
        /// Hides Form.Show: a call through a Form or Control reference runs the base method and
        /// leaves shown, allowed and FormVisible untouched.
        /// </summary>
        public new void Show()
        {
            shown = true;
            UpdateVisibility();
            formVisible.OnNext(true);
        }

        public new void Close()
        {
            shown = false;
            UpdateVisibility();
            formVisible.OnNext(false);
        }

        public void SetVisible(bool visible)
        {
            allowed = visible;
            UpdateVisibility();
        }

        public void SetLocked(bool locked)
        {
            // In the auth service's locked mode the buttons stay disabled even when locked is
            // false.
            btnProperties.Enabled = btnFormat.Enabled = !locked && !authService.LockedMode;
        }

        private void UpdateVisibility()
        {
            Visible = shown && allowed;
        }

        /// <summary>Lets the user pick one of the device's formats and restarts the camera at that size.</summary>
        private void ChooseFormat(VideoCaptureDevice device)
        {
            using (var dialog = new Form { Text = btnFormat.Text.TrimEnd('.'), FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(240, 150) })
            {
                var list = new ListBox { Location = new Point(10, 10), Size = new Size(220, 96) };
                list.Items.AddRange(device.VideoCapabilities.Select(c => new FormatItem(c)).ToArray());
                // Marks the current format. IndexOf gives -1 when the current format is not in the
                // list, and that leaves nothing selected.
                list.SelectedIndex = Array.IndexOf(device.VideoCapabilities, device.VideoResolution);
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(74, 114) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(155, 114) };
                dialog.Controls.AddRange(new Control[] { list, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                // When the dialog is cancelled or nothing is selected, nothing changes and the
                // running camera is not stopped.
                if (dialog.ShowDialog(this) != DialogResult.OK || list.SelectedItem == null)
                {
                    return;
                }
                // The new format is set between a full stop and a restart, so it takes effect when
                // the device starts again.
                device.SignalToStop();
                device.WaitForStop();
                device.VideoResolution = ((FormatItem)list.SelectedItem).Capabilities;
                device.Start();
            }
        }

        private class FormatItem
        {
            public FormatItem(VideoCapabilities capabilities)
            {
                Capabilities = capabilities;
            }

            public VideoCapabilities Capabilities { get; private set; }

            /// <summary>
            /// The list box shows each item by this text, so formats that differ only in frame rate
            /// or bit depth look alike.
            /// </summary>
            public override string ToString()
            {
                return Capabilities.FrameSize.Format();
            }
        }
    }
}
