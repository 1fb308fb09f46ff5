/*
 * Contract between the main window and a device-specific camera controller. The window subscribes
 * to the observables for preview frames, captured images, capture results, connection state and
 * requests. It calls the methods to connect, capture into a destination, stop, pause, resume,
 * rotate and reapply settings.
 */
using System;
using System.Drawing;
using System.Reactive;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core
{
    /// <summary>Drives the camera of one device type for the main window.</summary>
    public interface IApplicationController
    {
        IObservable<Unit> PreviewStarted { get; }
        IObservable<Bitmap> NextPreviewFrame { get; }
        IObservable<Bitmap> ImageCaptured { get; }
        IObservable<CaptureResult> CaptureCompleted { get; }
        IObservable<bool> CameraConnected { get; }
        IObservable<Unit> ReconnectRequested { get; }
        IObservable<Unit> ImageCaptureRequested { get; }

        Size PreviewFrameSize { get; }
        bool IsCameraConnected { get; }
        string CurrentCameraID { get; }

        void Initialize();
        void ConnectCamera(ICameraInfo camera);
        bool CaptureImage(ICaptureDestination destination);
        void Stop();
        void Pause();
        void Resume();
        void UpdateAeAf();

        void RotateRight();
        void RotateLeft();
        void RotationReset();
        void ApplyRotationSettings();
        void EnableExposureControl(bool enable);
        void ApplyFaceDetectionSettings();
        void ApplyBackgroundProcessingSettings();
    }
}
