using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Takes the camera's frames, keeps the latest, and on its own thread turns, marks and resizes them for the live view.
    /// </summary>
    [ServiceMeta(RegisterSelf = true, Shared = true)]
    public class Worker : IService, IDisposable
    {
        private const int DetectionWidth = 300;
        private const int KeptPreviewFrames = 3;

        private readonly object syncRoot = new object();
        private readonly AutoResetEvent frameArrived = new AutoResetEvent(false);
        private readonly Subject<Bitmap> nextPreviewFrame = new Subject<Bitmap>();
        private readonly Subject<Unit> previewStarted = new Subject<Unit>();
        private readonly Queue<Bitmap> publishedFrames = new Queue<Bitmap>();
        private readonly IImageProcessingAlgorithm faceDetector = new IDImageProcessing();
        private readonly Thread thread;
        private volatile bool stopped;
        private Bitmap pending;
        private Bitmap latest;
        private bool waitingForFirstFrame;
        private Rectangle trackedFace;

        public Worker()
        {
            RotateProcessor = new RotateProcessor();
            PreviewResizingProcessor = new ResizingProcessor();
            ApplyFaceDetectionSettings();
            thread = new Thread(Run) { IsBackground = true, Name = "Worker" };
            thread.Start();
        }

        public RotateProcessor RotateProcessor { get; set; }
        public ResizingProcessor PreviewResizingProcessor { get; set; }

        public bool ExposureControl { get; set; }
        public bool FaceDetection { get; private set; }
        public bool FaceTracking { get; private set; }
        public int FaceTrackingSpeed { get; private set; }

        public IObservable<Bitmap> NextPreviewFrame
        {
            get { return nextPreviewFrame; }
        }

        public IObservable<Unit> PreviewStarted
        {
            get { return previewStarted; }
        }

        public void ApplyFaceDetectionSettings()
        {
            var settings = Settings.Default;
            Synchronize(() =>
            {
                FaceDetection = settings.EnableImageProcessing && settings.EnableFaceDetection;
                FaceTracking = FaceDetection && settings.EnableFaceTracking;
                FaceTrackingSpeed = Math.Max(1, settings.FaceTrackingSpeed);
                trackedFace = Rectangle.Empty;
            });
        }

        /// <summary>Runs the action while no frame is being processed.</summary>
        public void Synchronize(Action action)
        {
            lock (syncRoot)
            {
                action();
            }
        }

        public void CameraPlayingStarted()
        {
            Synchronize(() =>
            {
                waitingForFirstFrame = true;
                trackedFace = Rectangle.Empty;
            });
        }

        /// <summary>Takes a frame from the camera's thread; the worker owns it from now on.</summary>
        public void CameraNextFrame(Bitmap frame)
        {
            Bitmap dropped;
            lock (frameArrived)
            {
                dropped = pending;
                pending = frame;
            }
            if (dropped != null)
            {
                dropped.Dispose();
            }
            frameArrived.Set();
        }

        /// <summary>A copy of the latest full-size frame, turned; nothing before the first frame.</summary>
        public LastResult<Bitmap> GetLastResult()
        {
            lock (syncRoot)
            {
                if (latest == null)
                {
                    return new LastResult<Bitmap>(null);
                }
                var copy = new Bitmap(latest);
                return new LastResult<Bitmap>(RotateProcessor.Mode == ProcessorMode.OnDemand ? RotateProcessor.Process(copy) : copy);
            }
        }

        private void Run()
        {
            while (!stopped)
            {
                frameArrived.WaitOne();
                Bitmap frame;
                lock (frameArrived)
                {
                    frame = pending;
                    pending = null;
                }
                if (frame == null)
                {
                    continue;
                }
                try
                {
                    Process(frame);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Frame processing failed: {0}", e);
                }
            }
        }

        private void Process(Bitmap frame)
        {
            Bitmap preview;
            bool first;
            lock (syncRoot)
            {
                if (latest != null)
                {
                    latest.Dispose();
                }
                latest = RotateProcessor.Mode == ProcessorMode.Always ? RotateProcessor.Process(frame) : frame;
                var bounds = PreviewResizingProcessor.TargetSize;
                if (RotateProcessor.Mode == ProcessorMode.OnDemand)
                {
                    bounds = RotateProcessor.Apply(bounds);
                }
                preview = ResizingProcessor.Fit(latest, bounds);
                if (RotateProcessor.Mode == ProcessorMode.OnDemand)
                {
                    RotateProcessor.Process(preview);
                }
                if (FaceDetection)
                {
                    MarkFace(preview);
                }
                if (ExposureControl)
                {
                    MarkExposure(preview, Settings.Default);
                }
                first = waitingForFirstFrame;
                waitingForFirstFrame = false;
            }
            Publish(preview);
            if (first)
            {
                previewStarted.OnNext(Unit.Default);
            }
        }

        private void Publish(Bitmap preview)
        {
            nextPreviewFrame.OnNext(preview);
            publishedFrames.Enqueue(preview);
            if (publishedFrames.Count > KeptPreviewFrames)
            {
                publishedFrames.Dequeue().Dispose();
            }
        }

        private void MarkFace(Bitmap preview)
        {
            var face = DetectFace(preview);
            if (!FaceTracking || trackedFace.IsEmpty || face.IsEmpty)
            {
                trackedFace = face;
            }
            else
            {
                trackedFace = Track(trackedFace, face, FaceTrackingSpeed);
            }
            if (trackedFace.IsEmpty)
            {
                return;
            }
            using (var graphics = Graphics.FromImage(preview))
            using (var pen = new Pen(Color.LimeGreen, 2))
            {
                graphics.DrawRectangle(pen, trackedFace);
            }
        }

        private Rectangle DetectFace(Bitmap preview)
        {
            var scale = Math.Min(1.0, (double)DetectionWidth / preview.Width);
            using (var small = ResizingProcessor.Fit(preview, new Size((int)(preview.Width * scale), (int)(preview.Height * scale))))
            using (var image = new Image<Bgr, byte>(small))
            {
                var face = faceDetector.GetObjectRectangle(image);
                return face.IsEmpty ? face : ImageProcessor.TranslateRectangle(small.Size, preview.Size, face);
            }
        }

        /// <summary>Moves each side of the drawn rectangle toward the detected one by at most <paramref name="speed"/> pixels.</summary>
        public static Rectangle Track(Rectangle current, Rectangle target, int speed)
        {
            Func<int, int, int> step = (from, to) => from + Math.Max(-speed, Math.Min(speed, to - from));
            return Rectangle.FromLTRB(step(current.Left, target.Left), step(current.Top, target.Top), step(current.Right, target.Right), step(current.Bottom, target.Bottom));
        }

        /// <summary>Paints the pixels darker than the minimum lightness and brighter than the maximum one in the zebra colours.</summary>
        public static void MarkExposure(Bitmap image, Settings settings)
        {
            var data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            try
            {
                var bytes = new byte[data.Stride * data.Height];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                var under = settings.ZebraUnderExpositionColor;
                var over = settings.ZebraOverExpositionColor;
                for (var y = 0; y < data.Height; y++)
                {
                    for (var i = y * data.Stride; i < y * data.Stride + data.Width * 3; i += 3)
                    {
                        int b = bytes[i], g = bytes[i + 1], r = bytes[i + 2];
                        var lightness = (Math.Max(r, Math.Max(g, b)) + Math.Min(r, Math.Min(g, b))) / 2;
                        var mark = lightness < settings.ZebraMinLightness ? under : lightness > settings.ZebraMaxLightness ? over : Color.Empty;
                        if (!mark.IsEmpty)
                        {
                            bytes[i] = mark.B;
                            bytes[i + 1] = mark.G;
                            bytes[i + 2] = mark.R;
                        }
                    }
                }
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
            }
            finally
            {
                image.UnlockBits(data);
            }
        }

        /// <summary>
        /// Processes a captured image file as the options say, then hands it to the destination.
        /// </summary>
        public CaptureResult ProcessCaptured(string imageFilePath, ICaptureDestination destination)
        {
            if (Settings.Default.EnableImageProcessing)
            {
                var mode = (ImageProcessorMode)Settings.Default.ProcessingWindowMode;
                switch (ImageProcessor.InstantProcessImage(imageFilePath, null, mode, true))
                {
                    case ImageProcessorResult.Skip:
                        return CaptureResult.Skipped;
                    case ImageProcessorResult.Cancel:
                        return CaptureResult.Cancelled;
                    case ImageProcessorResult.CloseApp:
                        return CaptureResult.CloseApp;
                }
            }
            return destination.Deliver(imageFilePath);
        }

        public void Dispose()
        {
            stopped = true;
            frameArrived.Set();
        }
    }
}
