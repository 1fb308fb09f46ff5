/*
 * Shared base for camera controllers. It exposes the controller's events as Rx subjects, relays
 * the worker's preview-start and preview-frame streams into them, and turns rotation commands into
 * a saved setting that is pushed into the worker's rotate processor. Subclasses must assign the
 * protected worker before Initialize runs and StatusService before the connection callbacks run.
 * They implement connecting, capturing and the pause and resume controls, and report what happens
 * through the protected On... methods, each of which pushes a value into the matching subject.
 */
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Subjects;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public abstract class ApplicationControllerBase : IApplicationController
    {
        /// <summary>
        /// Each public property below returns one of these subjects, typed only as IObservable, so
        /// outside code sees a stream to subscribe to.
        /// </summary>
        private readonly Subject<Unit> previewStarted = new Subject<Unit>();
        private readonly Subject<Bitmap> nextPreviewFrame = new Subject<Bitmap>();
        private readonly Subject<Bitmap> imageCaptured = new Subject<Bitmap>();
        private readonly Subject<CaptureResult> captureCompleted = new Subject<CaptureResult>();
        private readonly Subject<bool> cameraConnected = new Subject<bool>();
        private readonly Subject<Unit> reconnectRequested = new Subject<Unit>();
        private readonly Subject<Unit> imageCaptureRequested = new Subject<Unit>();
        /// <summary>
        /// Holds the unrotated size set by subclasses; PreviewFrameSize passes it through the
        /// rotate processor on every read.
        /// </summary>
        private Size frameSize;

        protected Worker worker;

        protected RotateProcessor rotateProcessor
        {
            get { return worker.RotateProcessor; }
        }

        protected ResizingProcessor previewResizingProcessor
        {
            get { return worker.PreviewResizingProcessor; }
        }

        public IStatusService StatusService { get; set; }

        public IObservable<Unit> PreviewStarted { get { return previewStarted; } }
        public IObservable<Bitmap> NextPreviewFrame { get { return nextPreviewFrame; } }
        public IObservable<Bitmap> ImageCaptured { get { return imageCaptured; } }
        public IObservable<CaptureResult> CaptureCompleted { get { return captureCompleted; } }
        public IObservable<bool> CameraConnected { get { return cameraConnected; } }
        public IObservable<Unit> ReconnectRequested { get { return reconnectRequested; } }
        public IObservable<Unit> ImageCaptureRequested { get { return imageCaptureRequested; } }

        /// <summary>The camera's frame size, turned as the live view is.</summary>
        public Size PreviewFrameSize
        {
            get { return rotateProcessor.Apply(frameSize); }
            protected set { frameSize = value; }
        }

        public abstract bool IsCameraConnected { get; }
        public abstract string CurrentCameraID { get; }

        public virtual void Initialize()
        {
            // The subjects subscribe as observers, so worker frames and preview-start notices
            // reach everyone subscribed to this controller. The saved rotation is applied last.
            worker.NextPreviewFrame.Subscribe(nextPreviewFrame);
            worker.PreviewStarted.Subscribe(previewStarted);
            ApplyRotationSettings();
        }

        public abstract void ConnectCamera(ICameraInfo camera);
        public abstract bool CaptureImage(ICaptureDestination destination);
        public abstract void Stop();
        public abstract void Pause();
        public abstract void Resume();
        public abstract void UpdateAeAf();

        public void RotateRight()
        {
            Rotate(1);
        }

        public void RotateLeft()
        {
            // Three quarter turns one way equal one turn the other way, which keeps the sum
            // non-negative for the modulo in Rotate.
            Rotate(3);
        }

        public void RotationReset()
        {
            Settings.Default.Rotation = Rotation.None;
            Settings.Default.Save();
            ApplyRotationSettings();
        }

        private void Rotate(int quarterTurns)
        {
            // Adds the quarter turns modulo 4 to the saved value's number, so 3 plus 1 gives 0.
            // The setting is saved before it is applied.
            Settings.Default.Rotation = (Rotation)(((int)Settings.Default.Rotation + quarterTurns) % 4);
            Settings.Default.Save();
            ApplyRotationSettings();
        }

        public void ApplyRotationSettings()
        {
            // The setting is read on the calling thread and captured in the lambda; the assignment
            // itself runs through worker.Synchronize, as the exposure switch does.
            var rotation = Settings.Default.Rotation;
            worker.Synchronize(() => rotateProcessor.Rotation = rotation);
        }

        public void EnableExposureControl(bool enable)
        {
            worker.Synchronize(() => worker.ExposureControl = enable);
        }

        public void ApplyFaceDetectionSettings()
        {
            worker.ApplyFaceDetectionSettings();
        }

        /// <summary>The webcam pipeline has no background correction: nothing to apply.</summary>
        public virtual void ApplyBackgroundProcessingSettings()
        {
        }

        protected void OnCameraConnected(string cameraName)
        {
            Log.InfoFormat("Connected to {0}", cameraName);
            StatusService.Update(string.Format(Resources.Main_ConnectedTo, cameraName));
            cameraConnected.OnNext(true);
        }

        protected void OnCameraDisconnected(bool normal = true, string reason = null)
        {
            // Only an abnormal disconnect is logged and shown, using the given reason; in every
            // case subscribers receive false.
            if (!normal)
            {
                Log.Error(reason);
                StatusService.Update(reason);
            }
            cameraConnected.OnNext(false);
        }

        protected void OnImageCaptureRequested()
        {
            imageCaptureRequested.OnNext(Unit.Default);
        }

        protected void OnImageCaptured(string imageFilePath)
        {
            // The bitmap copy is what subscribers receive; the image read from the file is
            // disposed straight after, so the file is not held open.
            using (var image = Image.FromFile(imageFilePath))
            {
                imageCaptured.OnNext(new Bitmap(image));
            }
        }

        protected void OnCaptureCompleted(CaptureResult result)
        {
            captureCompleted.OnNext(result);
        }
    }
}
