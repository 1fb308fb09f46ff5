/*
 * Drives one DirectShow camera for the application. Connecting builds a Camera from saved
 * settings, hooks its events and starts it. Frames then flow to the worker, and the camera's
 * start, finish and snapshot events become base-class notifications. Capturing takes the worker's
 * latest processed bitmap, writes it to a randomly named file in the temp directory and hands that
 * path back to the worker for the destination. The camera field is the shared state: it is null
 * whenever no camera is connected, and most operations then do nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Protection;

namespace Mars.inPhoto.Wdm
{
    public class ApplicationController : ApplicationControllerBase
    {
        private Camera camera;

        public ApplicationController(Worker worker)
        {
            this.worker = worker;
        }

        public override void Initialize()
        {
            base.Initialize();
            rotateProcessor.Mode = ProcessorMode.OnDemand;
        }

        public override string CurrentCameraID
        {
            get { return camera == null ? null : camera.ID; }
        }

        public override bool IsCameraConnected
        {
            get { return camera != null && camera.IsRunning; }
        }

        private void DisposeCamera()
        {
            if (camera != null)
            {
                camera.Dispose();
                camera = null;
            }
        }

        #region Camera Init

        public override void ConnectCamera(ICameraInfo cameraInfo)
        {
            // Disposes any previously connected camera first, so at most one device is held at a
            // time.
            Stop();
            camera = new Camera((CameraInfo)cameraInfo);
            // Configuration and subscriptions come before Start, so the requested interval and
            // frame size apply and no early event is missed.
            ConfigureCamera(camera);
            SubscribeToCameraEvents(camera);
            // Stores the device moniker as the selected camera in the shared core settings.
            Core.Properties.Settings.Default.CameraName = cameraInfo.ID;
            camera.Start();
        }

        protected virtual void ConfigureCamera(Camera camera)
        {
            camera.CameraCheckInterval = Properties.Settings.Default.CameraCheckInterval;
            camera.FrameSize = Properties.Settings.Default.FrameSize;
        }

        protected virtual void SubscribeToCameraEvents(Camera camera)
        {
            Observable.FromEventPattern<PlayingStartedEventArgs>(h => camera.PlayingStarted += h, h => camera.PlayingStarted -= h)
                .Subscribe(x => CameraOnPlayingStarted());
            Observable.FromEventPattern<PlayingFinishedEventArgs>(h => camera.PlayingFinished += h, h => camera.PlayingFinished -= h)
                .Subscribe(x => CameraOnPlayingFinished(x.EventArgs));
            Observable.FromEventPattern<NewFrameEventArgs>(h => camera.NewFrame += h, h => camera.NewFrame -= h)
                .Subscribe(x => worker.CameraNextFrame(x.EventArgs.Frame));
            // The snapshot image itself is not used; the event only raises a capture request,
            // which then takes the worker's latest result.
            Observable.FromEventPattern<NewFrameEventArgs>(h => camera.SnapshotFrame += h, h => camera.SnapshotFrame -= h)
                .Subscribe(x => OnImageCaptureRequested());
        }

        /// <summary>
        /// Runs on the first delivered frame. By then camera.FrameSize holds the resolution the
        /// device actually chose, so it becomes the preview size and is saved, and the next
        /// ConfigureCamera requests the same size.
        /// </summary>
        protected void CameraOnPlayingStarted()
        {
            PreviewFrameSize = camera.FrameSize;
            worker.CameraPlayingStarted();
            OnCameraConnected(camera.DisplayName);
            Properties.Settings.Default.FrameSize = camera.FrameSize;
        }

        /// <summary>
        /// An errored camera is disposed here. In both cases the reference is dropped before
        /// listeners are told, so IsCameraConnected already reports false. A failed liveness check
        /// yields the reason "Camera error: Camera device is disconnected".
        /// </summary>
        protected void CameraOnPlayingFinished(PlayingFinishedEventArgs eventArgs)
        {
            if (eventArgs.Error != null)
            {
                DisposeCamera();
            }
            camera = null;
            if (eventArgs.Error == null)
            {
                OnCameraDisconnected();
            }
            else
            {
                var reason = $"Camera error: {eventArgs.Error.Message}";
                OnCameraDisconnected(false, reason);
            }
        }

        #endregion

        #region Capture

        /// <summary>
        /// Returns true when nothing was captured (no camera, or the worker has no result yet) and
        /// false once an image was handed on.
        /// </summary>
        public override bool CaptureImage(ICaptureDestination destination)
        {
            if (camera == null)
            {
                return true;
            }
            var nullableBitmap = worker.GetLastResult();
            if (nullableBitmap.IsNothing)
            {
                return true;
            }
            var bitmap = nullableBitmap.Value;
            CaptureImage(destination, bitmap);
            return false;
        }

        /// <summary>
        /// Takes ownership of source and disposes it after saving, so callers must not touch the
        /// bitmap afterwards.
        /// </summary>
        public void CaptureImage(ICaptureDestination destination, Bitmap source)
        {
            if (ProtectionStatus.GuardantKey != null)
            {
                GuardantCheck.HandleStrict();
            }

            if (!Directory.Exists(AppInfo.TempDir))
            {
                Directory.CreateDirectory(AppInfo.TempDir);
            }
            
            // The file must exist before OnImageCaptured and ProcessCaptured run, because both
            // receive only its path.
            var imageFilePath = Path.Combine(AppInfo.TempDir, Path.GetRandomFileName());
            source.Save(imageFilePath);
            source.Dispose();
            
            OnImageCaptured(imageFilePath);
            
            var captureResult = worker.ProcessCaptured(imageFilePath, destination);
            OnCaptureCompleted(captureResult);
        }

        #endregion

        /// <summary>
        /// Does nothing for this camera type.
        /// </summary>
        public override void UpdateAeAf()
        {
        }

        public void SetLiveViewSize(Size size)
        {
            worker.Synchronize(() => previewResizingProcessor.TargetSize = size);
        }

        public override void Stop()
        {
            DisposeCamera();
        }

        /// <summary>
        /// Pausing only stops Camera from forwarding frames; the device keeps streaming.
        /// </summary>
        public override void Pause()
        {
            if (camera != null)
            {
                camera.Pause(true);
            }
        }

        public override void Resume()
        {
            if (camera != null)
            {
                camera.Pause(false);
            }
        }

        public void ShowCameraSettings(IntPtr parent)
        {
            if (camera != null)
            {
                camera.DisplayPropertyPage(parent);
            }
        }

        /// <summary>
        /// The action gets the raw capture device. Camera ignores the finish events this causes and
        /// reads back the new resolution afterwards.
        /// </summary>
        public void ShowCameraFormat(Action<AForge.Video.DirectShow.VideoCaptureDevice> action)
        {
            if (camera != null)
            {
                camera.DisplayPinPropertyPage(action);
            }
        }
    }
}
