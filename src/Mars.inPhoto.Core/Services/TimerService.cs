/*
 * Runs the capture countdown on the calling thread. It shows the remaining seconds in the status
 * bar and returns after Seconds seconds, or at once when the timer is disabled or Seconds is zero
 * or less.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>The capture timer: counts the seconds down in the status bar while the live view goes on.</summary>
    [ServiceMeta(Shared = true)]
    public class TimerService : ITimerService, IService
    {
        /// <summary>
        /// Set as a property; it must be assigned before an enabled Start, or the first update
        /// throws NullReferenceException.
        /// </summary>
        public IStatusService StatusService { get; set; }

        public int Seconds { get; set; }
        public bool Enabled { get; set; }

        public void Start()
        {
            if (!Enabled)
            {
                return;
            }
            // Each second is spent pumping window messages every 20 ms, so the window keeps
            // repainting while Start blocks; with Seconds 3 the status shows 3, 2, 1 and is then
            // cleared.
            for (var left = Seconds; left > 0; left--)
            {
                StatusService.Update(string.Format("{0}: {1}", Resources.Main_Timer, left));
                var next = DateTime.Now.AddSeconds(1);
                while (DateTime.Now < next)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }
            StatusService.Update(string.Empty);
        }
    }
}
