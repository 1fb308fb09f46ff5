/*
 * Picks the camera to open in auto-capture mode and passes it to the application controller, or
 * logs, shows an error and exits. With several cameras, Connect matches an ID from the source
 * argument or else the stored camera name. With exactly one camera, that camera is used whatever
 * either says.
 */
using System;
using System.Linq;

using Mars.Common.Logging;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.Properties;

using Mars.Common.Tools;

namespace Mars.inPhoto.Core {
	public class AutoCaptureCameraConnector : IImageSourceConnector {
		private readonly string source;

		public AutoCaptureCameraConnector(string source) {
			this.source = source;
		}

		public IApplicationController ApplicationController { get; set; }

		public ICameraList CameraList { get; set; }
		public IMessagingService MessagingService { get; set; }
		public IApplicationStateManager Application { get; set; }

		public void Connect() {
			var cameras = CameraList.Get();
			if(cameras.Count == 0) {
				NoCamerasError();
				return;
			}

			ICameraInfo camera = null;
			if(cameras.Count > 1) {
				var currentID = DecodeString(source ?? Settings.Default.CameraName);
				camera = cameras.FirstOrDefault(ci => ci.ID == currentID);

				// A miss stops the run only when a source was passed in; a stale stored name falls
				// back to the first camera.
				if(camera == null && !source.IsNullOrEmpty()) {
					CameraNotFoundError(source);
					return;
				}
			}
			ConnectToCamera(camera ?? cameras.First());
		}

		private static string DecodeString(string s) {
			if(!s.Contains("\\u0026")) {
				return s;
			}
			return s.Replace("\\u0026", "&").Replace("\\\\", "\\");
		}

		public void Reconnect() {
			//	nothing to do here
		}

		private void NoCamerasError() {
			Log.Error("No connected camera found");
			MessagingService.Error(Resources.Status_NoCamera);
			Application.Exit();
		}

		private void CameraNotFoundError(string cameraName) {
			Log.ErrorFormat("Camera is not connected: {0}", cameraName);
			MessagingService.Error(Resources.Status_NoCamera);
			Application.Exit();
		}

		private void ConnectToCamera(ICameraInfo camera) {
			ApplicationController.ConnectCamera(camera);
		}
	}
}
