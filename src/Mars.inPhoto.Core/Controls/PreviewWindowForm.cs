/*
 * Shows live preview frames in a window whose position, size and state persist through
 * PreviewWindowSettings: they are restored on Load and saved whenever a move or resize ends and on
 * closing. The explicit ISaveableForm members forward to the Form's own properties so the settings
 * class can read and write them.
 */
using System;
using System.Windows.Forms;
using Mars.Common.FormState;

namespace Mars.inPhoto.Core.Controls {
	public partial class PreviewWindowForm : Form, ISaveableForm {
		public PreviewWindowForm() {
			InitializeComponent();

			Load += OnLoad;
			ResizeEnd += (sender, args) => StoreLocation();
			FormClosing += (sender, args) => StoreLocation();
		}

		private void OnLoad(object sender, EventArgs eventArgs) {
			Text = Properties.Resources.Main_PreviewWindow;
			// The surface gets its 320×240 minimum before the saved location is restored.
			this.SetMinimumSizeByChild(liveViewSurface, new System.Drawing.Size(320, 240));
			RestoreLocation();
		}

		private void StoreLocation() {
			var settings = new PreviewWindowSettings(this);
			settings.Save();
		}

		private void RestoreLocation() {
			var settings = new PreviewWindowSettings(this);
			settings.Load();
		}

		public void UpdatePreview(System.Drawing.Bitmap image) {
			liveViewSurface.Image = image;
		}

		#region ISaveableForm members
		FormWindowState ISaveableForm.WindowState {
			get {
				return WindowState;
			}
			set {
				WindowState = value;
			}
		}

		System.Drawing.Point ISaveableForm.Location {
			get {
				return Location;
			}
			set {
				Location = value;
			}
		}

		System.Drawing.Size ISaveableForm.Size {
			get {
				return Size;
			}
			set {
				Size = value;
			}
		}

		#endregion
	}
}
