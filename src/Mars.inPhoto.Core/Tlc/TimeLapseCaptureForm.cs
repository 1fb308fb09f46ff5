/*
 * Tool window for time-lapse capture. Start stores the chosen interval in the settings and runs a
 * window timer that fires on the UI thread. Each tick stops the timer, runs one capture to a file,
 * and restarts the timer only if capturing is still on, so captures never overlap. A user close
 * stops capturing and only hides the window, so the same instance can be shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Tlc
{
    /// <summary>The time-lapse capture window: captures to a file every <see cref="Settings.TlcInterval"/> seconds until stopped.</summary>
    [ServiceMeta(Shared = true)]
    public class TimeLapseCaptureForm : Form, ITimeLapseCaptureUI, IService
    {
        /// <summary>
        /// Lazy resolves the capture handler only at the first tick, not when the window is built.
        /// </summary>
        private readonly Lazy<ICaptureCommandsHandler> captureCommands;
        private readonly Timer timer = new Timer();
        private readonly NumericUpDown interval;
        private readonly Button btnStartStop;
        private bool running;

        public TimeLapseCaptureForm(Lazy<ICaptureCommandsHandler> captureCommands)
        {
            this.captureCommands = captureCommands;
            Text = Resources.Main_TimeLapseCapture;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(220, 84);
            var label = new Label { Text = "Interval, seconds:", Location = new Point(10, 14), AutoSize = true };
            interval = new NumericUpDown { Minimum = 1, Maximum = 86400, Location = new Point(130, 10), Size = new Size(80, 24) };
            // The stored interval is clamped because NumericUpDown throws outside its range: a
            // stored 0 starts at 1, and 100000 starts at 86400.
            interval.Value = Math.Max(interval.Minimum, Math.Min(interval.Maximum, Settings.Default.TlcInterval));
            btnStartStop = new Button { Text = "Start", Location = new Point(10, 46), Size = new Size(200, 28) };
            btnStartStop.Click += (s, e) => SetRunning(!running);
            Controls.AddRange(new Control[] { label, interval, btnStartStop });
            timer.Tick += OnTick;
            // Every close stops capturing; only a user close is cancelled and turned into Hide,
            // while other reasons such as application exit let the window close.
            FormClosing += (s, e) =>
            {
                SetRunning(false);
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        private void SetRunning(bool run)
        {
            running = run;
            // The interval box is locked while running, so the box always shows the interval the
            // timer uses.
            interval.Enabled = !run;
            btnStartStop.Text = run ? "Stop" : "Start";
            if (run)
            {
                Settings.Default.TlcInterval = (int)interval.Value;
                Settings.Default.Save();
                // Seconds become milliseconds: 30 gives 30000; the maximum 86400 gives 86,400,000,
                // which fits in an int.
                timer.Interval = Settings.Default.TlcInterval * 1000;
                timer.Start();
            }
            else
            {
                timer.Stop();
            }
        }

        /// <summary>The next interval starts when the capture (and a processing window it opens) is done.</summary>
        private void OnTick(object sender, EventArgs e)
        {
            // Stopping first keeps further ticks from firing while the capture runs.
            timer.Stop();
            captureCommands.Value.CaptureToFile();
            // running may have been cleared during the capture by Stop or by closing, and then the
            // timer stays off.
            if (running)
            {
                timer.Start();
            }
        }
    }
}
