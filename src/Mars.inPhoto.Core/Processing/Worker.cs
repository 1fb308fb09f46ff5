/*
 * Runs a background thread that takes camera frames, keeps only the newest pending one, and builds
 * the live-view preview from it. The camera thread calls CameraNextFrame, which swaps the frame
 * into pending under the frameArrived lock and signals. Run then takes it and calls Process, which
 * replaces latest, fits and turns a preview, marks face and exposure, and publishes it. syncRoot
 * guards latest, the processors' settings and the face state, so Synchronize and GetLastResult see
 * a whole frame's work. The last three published previews stay alive for subscribers before the
 * oldest is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using ImageProcessorModule;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Takes the camera's frames, keeps the latest, and on its own thread turns, marks and resizes them for the live view.
    /// </summary>
    [ServiceMeta(RegisterSelf = true, Shared = true)]
    public partial class Worker : IService, IDisposable
    {
        /// <summary>
        /// Widest image, in pixels, the face detector is given; wider previews are scaled down to
        /// this width first (see DetectFace).
        /// </summary>
        private const int DetectionWidth = 300;
        /// <summary>
        /// How many published previews stay undisposed; publishing a fourth disposes the oldest.
        /// </summary>
        private const int KeptPreviewFrames = 3;

        private readonly object syncRoot = new object();
        /// <summary>
        /// Signalled for each arriving frame and by Dispose. Being auto-reset, several Set calls
        /// before one WaitOne wake the thread only once, which loses nothing since only the newest
        /// pending frame is kept.
        /// </summary>
        private readonly AutoResetEvent frameArrived = new AutoResetEvent(false);
        private readonly Subject<Bitmap> nextPreviewFrame = new Subject<Bitmap>();
        private readonly Subject<Unit> previewStarted = new Subject<Unit>();
        private readonly Queue<Bitmap> publishedFrames = new Queue<Bitmap>();
        private readonly IImageProcessingAlgorithm faceDetector = new IDImageProcessing();
        private readonly Thread thread;
        private volatile bool stopped;
        /// <summary>
        /// Frame handed over by the camera but not yet taken by the thread. It is guarded by
        /// locking frameArrived, not syncRoot, so the camera thread never waits for a frame being
        /// processed.
        /// </summary>
        private Bitmap pending;
        /// <summary>
        /// Full-size frame processed last, owned by the worker and disposed when the next one
        /// replaces it; it is already turned when the rotation mode is Always.
        /// </summary>
        private Bitmap latest;
        /// <summary>
        /// Set when the camera starts playing and cleared by the first processed frame, which then
        /// raises PreviewStarted.
        /// </summary>
        private bool waitingForFirstFrame;
        /// <summary>
        /// Rectangle drawn on earlier previews, moved step by step toward each new detection when
        /// tracking is on; emptied on camera start and on a settings change.
        /// </summary>
        private Rectangle trackedFace;

        public Worker()
        {
            RotateProcessor = new RotateProcessor();
            PreviewResizingProcessor = new ResizingProcessor();
            // Face settings are read before the thread starts, so the first frame already sees
            // them.
            ApplyFaceDetectionSettings();
            // A background thread does not keep the process alive; Dispose stops and joins it.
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
            // The swap replaces a frame that was never processed instead of queueing it, so when
            // frames arrive faster than they are processed only the newest survives.
            lock (frameArrived)
            {
                dropped = pending;
                pending = frame;
            }
            if (dropped != null)
            {
                // Disposed outside the lock; the thread never took the dropped frame, so the
                // worker is its only holder.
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
                // Copied under syncRoot so Process cannot dispose latest during the copy; the
                // caller owns the copy. In OnDemand mode latest is unturned, so only the copy is
                // turned here; in Always mode latest is already turned.
                var copy = new Bitmap(latest);
                return new LastResult<Bitmap>(RotateProcessor.Mode == ProcessorMode.OnDemand ? RotateProcessor.Process(copy) : copy);
            }
        }

        private void Run()
        {
            while (!stopped)
            {
                // Blocks until a frame arrives or Dispose signals; a null pending frame, as after
                // Dispose or when an earlier wake already took it, loops back to check stopped.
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
                // A failure is logged and the loop goes on with the next frame, so one bad frame
                // does not end the thread.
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
                // The previous full-size frame is dropped here; GetLastResult copies it only under
                // the same lock, so no reader is mid-copy.
                if (latest != null)
                {
                    latest.Dispose();
                }
                // In Always mode the frame is turned in place and becomes latest.
                latest = RotateProcessor.Mode == ProcessorMode.Always ? RotateProcessor.Process(frame) : frame;
                var bounds = PreviewResizingProcessor.TargetSize;
                // In OnDemand mode the preview is fitted unturned and turned afterwards, so the
                // bounds are swapped first: for a 640x480 target and a Right turn, the frame is
                // fitted into 480x640, and once turned it fits 640x480.
                if (RotateProcessor.Mode == ProcessorMode.OnDemand)
                {
                    bounds = RotateProcessor.Apply(bounds);
                }
                preview = ResizingProcessor.Fit(latest, bounds);
                if (RotateProcessor.Mode == ProcessorMode.OnDemand)
                {
                    RotateProcessor.Process(preview);
                }
            }
            // the face is looked for outside the lock: a capture or a setting does not wait for it
            var face = FaceDetection ? DetectFace(preview) : Rectangle.Empty;
            // Face drawing, exposure marks and the first-frame flag are done under the lock again,
            // since they read the settings and trackedFace that Synchronize callers change.
            lock (syncRoot)
            {
                if (FaceDetection)
                {
                    MarkFace(preview, face);
                }
                if (ExposureControl)
                {
                    MarkExposure(preview, Settings.Default);
                }
                // Read and cleared together, so PreviewStarted fires once per camera start.
                first = waitingForFirstFrame;
                waitingForFirstFrame = false;
            }
            // Published outside the lock, so subscribers' handlers run on this thread without
            // holding syncRoot.
            Publish(preview);
            if (first)
            {
                previewStarted.OnNext(Unit.Default);
            }
        }

        private void Publish(Bitmap preview)
        {
            // Subscribers get the preview on the worker thread but don't own it; the queue below
            // disposes it three frames later.
            nextPreviewFrame.OnNext(preview);
            publishedFrames.Enqueue(preview);
            if (publishedFrames.Count > KeptPreviewFrames)
            {
                // a live view may still be painting it: it paints under the frame's lock
                var old = publishedFrames.Dequeue();
                lock (old)
                {
                    old.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // stopped is set before the signal so that the woken Run sees it and leaves its loop;
            // Join waits for a frame in progress to finish.
            stopped = true;
            frameArrived.Set();
            thread.Join();
        }
    }
}
