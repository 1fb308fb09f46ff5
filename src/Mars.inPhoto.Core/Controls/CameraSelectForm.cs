/*
 * Lists cameras for the user to pick one, preselects the current camera, and keeps OK enabled only
 * while an item is selected.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mars.inPhoto.Core.Controls {
	internal partial class CameraSelectForm : Form {
		public ICameraInfo SelectedCameraInfo {
			get {
				return listBox.SelectedItem as ICameraInfo;
			}
		}

		public CameraSelectForm() {
			InitializeComponent();
			SetOkEnabled();
		}

		private void ListViewSelectedIndexChanged(object sender, EventArgs e) {
			SetOkEnabled();
		}

		/// <summary>
		/// If no camera ID equals currentCameraName, IndexOf gets null and returns -1, so Math.Max
		/// selects the first entry. An empty list leaves nothing selected and OK disabled.
		/// </summary>
		public void SetCameras(ReadOnlyCollection<ICameraInfo> cameras, string currentCameraName) {
			listBox.Items.Clear();
			listBox.Items.AddRange(cameras.Cast<object>().ToArray());

			if(listBox.Items.Count > 0 ) {
				var currentCamera = cameras.FirstOrDefault(ci => ci.ID == currentCameraName);
				var index = cameras.IndexOf(currentCamera);
				listBox.SelectedIndex = Math.Max(0, index);
			}

			SetOkEnabled();
		}

		private void SetOkEnabled() {
			btnOk.Enabled = listBox.SelectedItem != null;
		}
	}
}
