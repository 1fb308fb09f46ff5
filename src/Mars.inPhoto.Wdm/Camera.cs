/*
 * Wraps an AForge VideoCaptureDevice for one DirectShow camera and turns its callbacks into the
 * application's camera events. Start applies the requested resolution, subscribes to the device
 * and starts it, along with a timer that checks whether the device still exists. PlayingStarted is
 * raised on the first frame, when the real resolution is known. A finish or error, including one
 * reported by the timer, stops the timer, detaches the handlers and raises PlayingFinished, unless
 * the format dialog is restarting the device. syncRoot serializes start, stop, close and the
 * liveness check.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Runtime.InteropServices;
using System.Timers;
using AForge.Video;
using AForge.Video.DirectShow;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using ThreadState = System.Threading.ThreadState;
using Timer = System.Timers.Timer;
using VideoCapabilitiesExtensions = AForge.Video.DirectShow.VideoCapabilitiesExtensions;

namespace Mars.inPhoto.Wdm
{
    public class Camera : ICamera, IDisposable
    {
        private readonly object syncRoot = new object();
        private volatile bool disposed;
        private VideoCaptureDevice cameraDevice;

        public string DisplayName { get; private set; }
        public string ID { get; private set; }
        public Size FrameSize { get; set; }
        public bool EnableSnapshots { get; set; }
        public Size SnapshotSize { get; set; }

        /// <summary>
        /// Interval starts at 2000 ms and is exposed through CameraCheckInterval.
        /// </summary>
        private readonly Timer timer;
        public double CameraCheckInterval { get => timer.Interval; set => timer.Interval = value; }

        public Camera(CameraInfo info)
        {
            timer = new Timer(2000d);
            timer.Elapsed += VerifyCameraIsAlive;
            DisplayName = info.Name;
            ID = info.ID;
            cameraDevice = new VideoCaptureDevice(info.ID);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the check takes the lock
        /// and cannot overlap Start, Stop or Close. The Enabled test drops ticks still queued after
        /// the timer was stopped. A disconnect is reported only when no frames arrived and the
        /// moniker can no longer be opened. A device that delivers frames, or still opens without
        /// delivering any, is left running.
        /// </summary>
        private void VerifyCameraIsAlive(object sender, ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                if (!timer.Enabled)
                {
                    return;
                }

                var framesReceived = cameraDevice.FramesReceived;
                var hasFramesReceived = framesReceived > 0;
                if (!hasFramesReceived && !IsCameraAlive)
                {
                    var args = new VideoSourceErrorEventArgs("Camera device is disconnected");
                    CameraDeviceVideoSourceError(this, args);
                }
            }
        }

        /// <summary>
        /// Probes the device by creating a DirectShow filter from its moniker; an IOException
        /// counts as gone. The COM object is released in finally, so repeated checks hold no extra
        /// references.
        /// </summary>
        protected bool IsCameraAlive
        {
            get
            {
                object filter = null;
                try
                {
                    filter = FilterInfo.CreateFilter(cameraDevice.Source);
                }
                catch (System.IO.IOException)
                {
                    return false;
                }
                finally
                {
                    if (filter != null)
                        Marshal.ReleaseComObject(filter);
                }
                return true;
            }
        }

        public bool IsRunning
        {
            get
            {
                lock (syncRoot)
                {
                    return cameraDevice != null && cameraDevice.IsRunning;
                }
            }
        }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<Core.NewFrameEventArgs> NewFrame = (s, e) => { };

        public event EventHandler<PlayingStartedEventArgs> PlayingStarted = (s, e) => { };

        public event EventHandler<PlayingFinishedEventArgs> PlayingFinished = (s, e) => { };

        public event EventHandler<Core.NewFrameEventArgs> SnapshotFrame = (s, e) => { };

        /// <summary>
        /// Set by the first frame after each start and cleared when playing finishes, so
        /// PlayingStarted fires once per run.
        /// </summary>
        private bool started;

        /// <summary>
        /// Reads back the resolution the device actually uses, overwriting the requested FrameSize
        /// and SnapshotSize.
        /// </summary>
        private void OnPlayingStarted()
        {
            started = true;
            if (cameraDevice.VideoResolution != null)
            {
                FrameSize = cameraDevice.VideoResolution.FrameSize;
            }
            if (cameraDevice.ProvideSnapshots && cameraDevice.SnapshotResolution != null)
            {
                SnapshotSize = cameraDevice.SnapshotResolution.FrameSize;
            }
            LogStarted();
            PlayingStarted(this, new PlayingStartedEventArgs());
        }

        private bool paused;

        /// <summary>
        /// While paused, frames still arrive and the first one still triggers OnPlayingStarted, but
        /// none are passed on.
        /// </summary>
        private void CameraDeviceOnNewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            if (!started)
            {
                OnPlayingStarted();
            }
            if (!paused)
            {
                NewFrame(this, new Core.NewFrameEventArgs { Frame = eventArgs.Frame });
            }
        }

        private void CameraDevicePlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            OnPlayingFinished(new PlayingFinishedEventArgs());
        }

        private void CameraDeviceVideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            OnPlayingFinished(new PlayingFinishedEventArgs { Error = new MarsException(eventArgs.Description) });
        }

        /// <summary>
        /// True only while DisplayPinPropertyPage runs its action.
        /// </summary>
        private bool restarting;
        private bool resolutionListLogged;

        /// <summary>
        /// During a restart the stop is not reported: the timer keeps running and the handlers stay
        /// attached, so frames resume once the device is back. Clearing started makes the next
        /// frame raise PlayingStarted again, which refreshes the controller's preview size.
        /// </summary>
        private void OnPlayingFinished(PlayingFinishedEventArgs eventArgs)
        {
            started = false;
            if (!restarting)
            {
                timer.Stop();
                UnsubscribeFromCameraEvents();
                PlayingFinished(this, eventArgs);
            }
        }

        public void Start()
        {
            lock (syncRoot)
            {
                LogStarting();
                // An empty FrameSize leaves the device at its default resolution, and the same
                // applies to SnapshotSize.
                if (!FrameSize.IsEmpty)
                {
                    cameraDevice.VideoResolution = cameraDevice.VideoCapabilities.FindBy(FrameSize);
                }

                if (EnableSnapshots)
                {
                    cameraDevice.ProvideSnapshots = true;
                    if (!SnapshotSize.IsEmpty)
                    {
                        cameraDevice.SnapshotResolution = cameraDevice.SnapshotCapabilities.FindBy(SnapshotSize);
                    }
                }

                // Handlers are attached before the device starts, so the first frame and any
                // immediate error are seen. The timer starts last, so it only checks a started
                // device.
                SubscribeToCameraEvents();
                cameraDevice.Start();
                timer.Start();
            }
        }

        private void SubscribeToCameraEvents()
        {
            cameraDevice.NewFrame += CameraDeviceOnNewFrame;
            cameraDevice.PlayingFinished += CameraDevicePlayingFinished;
            cameraDevice.VideoSourceError += CameraDeviceVideoSourceError;
            cameraDevice.SnapshotFrame += CameraDeviceSnapshotFrame;
        }

        private void CameraDeviceSnapshotFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            SnapshotFrame(this, new Core.NewFrameEventArgs { Frame = eventArgs.Frame });
        }

        private void LogStarting()
        {
            Log.Info(FrameSize.IsEmpty
                ? $"Starting camera '{DisplayName}' with default resolution"
                : $"Starting camera '{DisplayName}' with resolution {FrameSize.Format()}");
        }

        private void LogStarted()
        {
            if (!resolutionListLogged)
            {
                resolutionListLogged = true;
                LogResolutionList();
            }
            if (cameraDevice.VideoResolution != null)
            {
                Log.InfoFormat("Started with resolution: {0}, Real Bpp: {1}", cameraDevice.VideoResolution.Format(), cameraDevice.BitCount);
            }
            else
            {
                Log.InfoFormat("Started with unknown resolution. Real Bpp: {0}", cameraDevice.BitCount);
            }
        }

        private void LogResolutionList()
        {
            string resolutionList = string.Join(", ", cameraDevice.VideoCapabilities.Select(x => x.Format()));
            Log.InfoFormat("Available resolutions: [{0}]", resolutionList);
        }

        private void UnsubscribeFromCameraEvents()
        {
            cameraDevice.NewFrame -= CameraDeviceOnNewFrame;
            cameraDevice.PlayingFinished -= CameraDevicePlayingFinished;
            cameraDevice.VideoSourceError -= CameraDeviceVideoSourceError;
            cameraDevice.SnapshotFrame -= CameraDeviceSnapshotFrame;
        }

        /// <summary>
        /// Stops the timer and waits for the device thread. Handlers stay attached until
        /// OnPlayingFinished detaches them when the device reports it has finished. Returns early
        /// once Close has cleared the device.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                timer.Stop();
                if (cameraDevice == null)
                {
                    return;
                }
                cameraDevice.SignalToStop();
                cameraDevice.WaitForStop();
            }
        }

        public void Pause(bool pause)
        {
            paused = pause;
        }

        public void DisplayPropertyPage(IntPtr parent)
        {
            cameraDevice.DisplayPropertyPage(parent);
        }

        /// <summary>
        /// The action runs without the lock. Afterwards FrameSize takes whatever resolution the
        /// action left on the device.
        /// </summary>
        public void DisplayPinPropertyPage(Action<VideoCaptureDevice> action)
        {
            restarting = true;
            action(cameraDevice);
            if (cameraDevice.VideoResolution != null)
                FrameSize = cameraDevice.VideoResolution.FrameSize;
            restarting = false;
        }

        /// <summary>
        /// Monitor locks are reentrant, so calling Stop while holding syncRoot works. Nulling
        /// cameraDevice makes a second Close a no-op and makes IsRunning report false.
        /// </summary>
        private void Close()
        {
            lock (syncRoot)
            {
                if (cameraDevice == null)
                {
                    return;
                }
                Stop();
                cameraDevice.Stop();
                cameraDevice = null;
                timer.Elapsed -= VerifyCameraIsAlive;
                timer.Dispose();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// The finalizer passes false, so the device and timer are closed only through an explicit
        /// Dispose; the disposed flag makes repeated calls harmless.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Close();
                }
                disposed = true;
            }
        }

        ~Camera()
        {
            Dispose(false);
        }
    }

    public static class FormattingExtensions
    {
        public static string Format(this Size size)
        {
            return $"{size.Width}x{size.Height}";
        }

        /// <summary>
        /// For example, "{ 640x480@24bpp, FrameRate: Avg=30, Max=30 }".
        /// </summary>
        public static string Format(this VideoCapabilities capabilities)
        {
            return $"{{ {capabilities.FrameSize.Format()}@{capabilities.BitCount}bpp, FrameRate: Avg={capabilities.AverageFrameRate}, Max={capabilities.MaximumFrameRate} }}";
        }
    }
}
