/*
 * Two services act on the main window. One puts a status text in its status bar and can be called
 * from any thread, because it moves the call onto the window's thread when needed. The other lays
 * a centered progress control over the window and returns a handle. Disposing that handle removes
 * the overlay and, if the overlay held the keyboard focus, gives it back to the control that was
 * active when it appeared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Services
{
    public interface IStatusService
    {
        void Update(string status);
    }

    /// <summary>Shows a message over the main window while something takes time.</summary>
    public interface IBusyIndicator
    {
        IDisposable Show(string message);
    }

    [ServiceMeta(Shared = true)]
    public class StatusService : IStatusService, IService
    {
        private readonly IMainForm mainForm;

        public StatusService(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        /// <summary>Shows the text in the status bar; may be called from any thread.</summary>
        public void Update(string status)
        {
            // The cast requires the main window object to be a Control; any other implementation
            // throws InvalidCastException here.
            var form = (Control)mainForm;
            if (form.InvokeRequired)
            {
                // BeginInvoke queues the update without waiting, so a worker thread is not
                // blocked; the text appears when the window's thread next handles its messages.
                form.BeginInvoke(new Action(() => mainForm.UpdateStatus(status)));
            }
            else
            {
                mainForm.UpdateStatus(status);
            }
        }
    }

    [ServiceMeta(Shared = true)]
    public class BusyIndicator : IBusyIndicator, IService
    {
        private readonly IMainForm mainForm;

        public BusyIndicator(IMainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public IDisposable Show(string message)
        {
            var form = (Form)mainForm;
            // The active control is taken before the overlay is added, so focus can later go back
            // to it.
            var focused = form.ActiveControl;
            var progress = new ProgressForm { Text = message };
            form.Controls.Add(progress);
            // Centers the overlay in the client area: for an 800x600 client and a 300x100 overlay
            // it lands at (250, 250).
            progress.Location = new Point((form.ClientSize.Width - progress.Width) / 2, (form.ClientSize.Height - progress.Height) / 2);
            progress.Show();
            progress.BringToFront();
            // Refresh paints the overlay at once rather than on a later message-loop pass.
            progress.Refresh();
            return new Indicator(focused, progress);
        }

        private class Indicator : IDisposable
        {
            private readonly Control focused;
            private ProgressForm progress;

            public Indicator(Control focused, ProgressForm progress)
            {
                this.focused = focused;
                this.progress = progress;
            }

            public void Dispose()
            {
                if (progress != null && !progress.IsDisposed)
                {
                    // Mono gives the keyboard to the shown message and drops it with it: it goes back to the control that had it
                    var refocus = progress.ContainsFocus && focused != null;
                    progress.Dispose();
                    if (refocus)
                    {
                        focused.Focus();
                    }
                }
                // Clearing the reference makes a second Dispose do nothing.
                progress = null;
            }
        }
    }
}
