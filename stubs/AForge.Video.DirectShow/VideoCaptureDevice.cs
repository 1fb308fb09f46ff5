// Stand-in for AForge.NET's DirectShow VideoCaptureDevice: the camera is a picture file, streamed scaled to the chosen
// resolution as new 24bpp Bitmaps about 15 times a second on the device's own thread; deleting the file unplugs it.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace AForge.Video.DirectShow
{
    /// <summary>
    /// Start hands the current Source and a new stop event to a background thread. That thread
    /// loads the picture once and rebuilds a frame from it on a fixed period until the event is
    /// set. It then raises PlayingFinished. Stop sets the event and joins the thread.
    /// VideoCapabilities is cached per Source under the same lock that guards the thread fields.
    /// </summary>
    public class VideoCaptureDevice
    {
        const int FrameRate = 15;
        readonly object sync = new object();
        Thread thread;
        ManualResetEvent stopEvent;
        int framesReceived;
        string capabilitiesSource;
        VideoCapabilities[] capabilities;

        public VideoCaptureDevice(string deviceMoniker) { Source = deviceMoniker; }

        /// <summary>The moniker: the picture file's full path.</summary>
        public string Source { get; set; }
        public VideoCapabilities VideoResolution { get; set; }
        public VideoCapabilities SnapshotResolution { get; set; }
        public bool ProvideSnapshots { get; set; }
        public int BitCount => 24;
        /// <summary>No still-image pin: SnapshotFrame is never raised.</summary>
        public VideoCapabilities[] SnapshotCapabilities => new VideoCapabilities[0];

        /// <summary>The picture's own size and half of it (empty while the picture cannot be read).</summary>
        public VideoCapabilities[] VideoCapabilities
        {
            get
            {
                lock (sync)
                {
                    if (capabilitiesSource == Source && capabilities != null)
                        return capabilities;
                    try
                    {
                        Size size;
                        using (var picture = LoadPicture(Source))
                            size = picture.Size;
                        var full = new VideoCapabilities(size, FrameRate, BitCount);
                        capabilities = size.Width < 2 || size.Height < 2 ? new[] { full }
                            : new[] { full, new VideoCapabilities(new Size(size.Width / 2, size.Height / 2), FrameRate, BitCount) };
                        capabilitiesSource = Source;
                        return capabilities;
                    }
                    catch (Exception)
                    {
                        return new VideoCapabilities[0];
                    }
                }
            }
        }

        /// <summary>Frames sent since this was last read (reading resets it).</summary>
        public int FramesReceived => Interlocked.Exchange(ref framesReceived, 0);

        public bool IsRunning { get { lock (sync) return thread != null && thread.IsAlive; } }

        public event NewFrameEventHandler NewFrame;
        public event NewFrameEventHandler SnapshotFrame;
        public event PlayingFinishedEventHandler PlayingFinished;
        public event VideoSourceErrorEventHandler VideoSourceError;

        public void Start()
        {
            lock (sync)
            {
                if (thread != null && thread.IsAlive)
                    return;
                if (VideoResolution == null && VideoCapabilities.Length > 0)
                    VideoResolution = VideoCapabilities[0]; // no format chosen: the device reports its default one
                framesReceived = 0;
                stopEvent = new ManualResetEvent(false);
                thread = new Thread(Run) { Name = "VideoCaptureDevice " + Source, IsBackground = true };
                thread.Start(Tuple.Create(Source, stopEvent));
            }
        }

        public void SignalToStop() { lock (sync) stopEvent?.Set(); }

        public void WaitForStop()
        {
            Thread running;
            lock (sync) running = thread;
            if (running == null || running == Thread.CurrentThread)
                return;
            running.Join();
            lock (sync)
                if (thread == running)
                    thread = null;
        }

        public void Stop()
        {
            SignalToStop();
            WaitForStop();
        }

        void Run(object state)
        {
            var (source, stop) = (Tuple<string, ManualResetEvent>)state;
            var reason = ReasonToFinishPlaying.StoppedByUser;
            Bitmap picture = null;
            try
            {
                picture = LoadPicture(source);
                var clock = Stopwatch.StartNew();
                double due = 0, period = 1000.0 / FrameRate;
                while (!stop.WaitOne((int)Math.Max(0, due - clock.ElapsedMilliseconds)))
                {
                    due += period;
                    if (due < clock.ElapsedMilliseconds)
                        due = clock.ElapsedMilliseconds + period; // fell behind: do not catch up in a burst
                    if (!File.Exists(source))
                        continue; // unplugged: the driver stays open, no frames come
                    var frame = MakeFrame(picture);
                    Interlocked.Increment(ref framesReceived);
                    // AForge disposes each frame once the NewFrame handlers return, so they must
                    // clone it. Here the bitmap is never disposed by the device, and each raise
                    // gets a new one.
                    NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
            }
            catch (Exception e)
            {
                reason = ReasonToFinishPlaying.VideoSourceError;
                VideoSourceError?.Invoke(this, new VideoSourceErrorEventArgs($"Video device '{source}': {e.Message}"));
            }
            finally
            {
                picture?.Dispose();
            }
            PlayingFinished?.Invoke(this, reason);
        }

        Bitmap MakeFrame(Bitmap picture)
        {
            var size = VideoResolution?.FrameSize ?? picture.Size;
            var frame = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(frame))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.DrawImage(picture, new Rectangle(Point.Empty, size));
            }
            return frame;
        }

        /// <summary>Reads the picture into memory, so the file stays free to delete.</summary>
        static Bitmap LoadPicture(string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (var image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        /// <summary>A plain modal dialog with the device's name and current resolution.</summary>
        public void DisplayPropertyPage(IntPtr parentWindow)
        {
            // A null or empty Source gives a dialog with an empty name here, where AForge throws
            // ArgumentException.
            var name = Path.GetFileNameWithoutExtension(Source ?? "");
            var caps = VideoCapabilities;
            var size = VideoResolution?.FrameSize ?? (caps.Length > 0 ? caps[0].FrameSize : Size.Empty);
            using (var form = new Form
            {
                Text = name + " Properties", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(320, 110),
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent,
            })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 75) };
                form.Controls.Add(new Label
                {
                    AutoSize = true, Location = new Point(12, 12),
                    Text = $"Device: {name}\nResolution: {size.Width}x{size.Height}, {BitCount} bpp, {FrameRate} fps",
                });
                form.Controls.Add(ok);
                form.AcceptButton = form.CancelButton = ok;
                var owner = parentWindow == IntPtr.Zero ? null : Control.FromHandle(parentWindow);
                if (owner != null)
                    form.ShowDialog(owner);
                else
                    form.ShowDialog();
            }
        }
    }
}
