/*
 * In capture mode, builds a Timer submenu under Camera with a fixed set of delays plus a custom
 * entry. It keeps exactly one entry checked and sends the chosen seconds and on/off state to
 * TimerService. Each entry stores its seconds in Tag, with two sentinel values for off and custom.
 */
using System;
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class MainFormPresenterBase
    {
        /// <summary>
        /// These are Tag sentinels: 0 turns the timer off, and -1 marks the custom entry, whose
        /// seconds come from a dialog.
        /// </summary>
        private const int TimerOff = 0;
        private const int TimerCustom = -1;

        protected void AddTimerCommands()
        {
            if (!Common.AppInfo.IsCapture)
                return;

            // The Off entry starts checked. The Tag values are the seconds that OnTimerChanged
            // sends to TimerService.
            var item00 = new MenuItemAdapter(Resources.Main_TimerOff, null, OnTimerChanged) { Tag = TimerOff, Checked = true };
            var item02 = new MenuItemAdapter(Resources.Main_Timer2sec, null, OnTimerChanged) { Tag = 2 };
            var item03 = new MenuItemAdapter(Resources.Main_Timer3sec, null, OnTimerChanged) { Tag = 3 };
            var item05 = new MenuItemAdapter(Resources.Main_Timer5sec, null, OnTimerChanged) { Tag = 5 };
            var item10 = new MenuItemAdapter(Resources.Main_Timer10sec, null, OnTimerChanged) { Tag = 10 };
            var itemCustom = new MenuItemAdapter(Resources.Main_TimerCustom, null, OnTimerChanged) { Tag = TimerCustom };

            menuCamera.Items.Add(new MenuItemSeparator());
            miTimer = new MenuItemAdapter(Resources.Main_Timer) { Items = { item00, item02, item03, item05, item10, itemCustom } };
            menuCamera.Items.Add(miTimer);
        }

        private void OnTimerChanged(object sender, EventArgs e)
        {
            // The clicked entry is found by comparing each adapter's ToolStrip item with the event
            // sender.
            var item = miTimer.Items.Find(c => c.GetToolStripItem() == sender);
            int timerSeconds = (int)item.Tag;
            // Clicking an already checked fixed entry does nothing. Clicking Custom always reopens
            // the dialog, even when it is already checked.
            if (item.Checked && timerSeconds != TimerCustom)
                return;

            if (timerSeconds == TimerCustom)
            {
                // The dialog starts at the current timer value, raised to at least 1 so it falls
                // within the 1 to 999 range. Cancelling returns before any check mark or timer
                // setting changes.
                timerSeconds = Math.Max(1, this.TimerService.Seconds);
                if (!MessagingService.NumberInputDialog(Resources.Main_Timer, Resources.Main_EnterTimerSeconds, 1, 999, ref timerSeconds))
                    return;
            }

            // All entries are unchecked and then only the chosen one is checked, so the menu
            // behaves like a radio group. Example: choosing 5 sec sets Seconds to 5 and Enabled to
            // true; choosing Off sets Seconds to 0 and Enabled to false.
            miTimer.Items.ForEach(c => c.Checked = false);
            item.Checked = true;

            this.TimerService.Seconds = timerSeconds;
            this.TimerService.Enabled = timerSeconds != TimerOff;
        }
    }
}
