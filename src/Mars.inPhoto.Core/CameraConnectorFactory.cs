/*
 * Builds the image-source connector for the chosen mode, then fills its unset settable properties
 * from the Autofac container, which is how the auto-capture connector gets CameraList,
 * MessagingService and the rest. source matters only in auto-capture mode.
 */
using Autofac;

namespace Mars.inPhoto.Core {
	public class CameraConnectorFactory {
		private readonly IComponentContext componentContext;

		public CameraConnectorFactory(IComponentContext componentContext) {
			this.componentContext = componentContext;
		}

		public IImageSourceConnector Create(bool autoCaptureMode, string source ) {
			IImageSourceConnector connector = autoCaptureMode ? new AutoCaptureCameraConnector(source) as IImageSourceConnector : new CameraConnector();

			componentContext.InjectUnsetProperties(connector);

			return connector;
		}
	};
}
