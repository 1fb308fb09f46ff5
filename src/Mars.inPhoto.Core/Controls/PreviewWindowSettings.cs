/*
 * Binds the generic form-state logic to the preview window's entries in the application settings
 * and clamps restored positions when only one monitor is present.
 */
using System.Windows.Forms;

using Mars.inPhoto.Core.Properties;
using Mars.Common.FormState;
using System.Drawing;

namespace Mars.inPhoto.Core.Controls {
	public class PreviewWindowSettings : FormStateSettings {
		public PreviewWindowSettings(ISaveableForm form) : base(form) {
		}

		protected override System.Drawing.Point SavedLocation {
			get {
				return Settings.Default.PreviewWindowLocation;
			}
			set {
				Settings.Default.PreviewWindowLocation = value;
			}
		}

		/// <summary>
		/// A null value leaves the stored size untouched, and the window state below behaves the
		/// same way.
		/// </summary>
		protected override Size? SavedSize {
			get {
				return Settings.Default.PreviewWindowSize;
			}
			set {
				if(value.HasValue) {
					Settings.Default.PreviewWindowSize = value.Value;
				}
			}
		}

		protected override FormWindowState? SavedWindowsState {
			get {
				return Settings.Default.PreviewWindowState;
			}
			set {
				if(value.HasValue) {
					Settings.Default.PreviewWindowState = value.Value;
				}
			}
		}

		protected override void SaveSettings() {
			Settings.Default.Save();
		}

		/// <summary>
		/// An empty (0,0) location is skipped, so the form keeps its default position. With one
		/// screen, a saved (-1280, 100) becomes (0, 100); with several screens, negative
		/// coordinates are kept.
		/// </summary>
		protected override void ApplyLocation(System.Drawing.Point location) {
			if(!location.IsEmpty) {
				var hasOneScreen = Screen.AllScreens.Length == 1;

				// hack. Position in second screen with 'alone screen' primary screen is negative. Our window is going outside left monitor, 
				// show it on primary screen
				if(location.X < 0 && hasOneScreen) {
					location.X = 0;
				}
				if(location.Y < 0 && hasOneScreen) {
					location.Y = 0;
				}

				form.Location = location;
			}
		}
	}
}
