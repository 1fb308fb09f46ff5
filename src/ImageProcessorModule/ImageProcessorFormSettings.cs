/*
 * Supplies window state to the FormStateSettings base for the processing window, keeping only its
 * location. SavedLocation maps to ProcessingWindowLocation in Settings.Default. SavedSize and
 * SavedWindowsState always return null and discard writes, so neither is stored. SaveSettings
 * persists through Settings.Default.Save.
 */
using Mars.Common.FormState;

namespace ImageProcessorModule
{
    public class ImageProcessorFormSettings : FormStateSettings
    {
        public ImageProcessorFormSettings(ISaveableForm form)
            : base(form)
        {
        }

        /// <summary>
        /// ProcessingWindowLocation defaults to 0, 0 in Settings and is also registered under
        /// ValidationInfo.
        /// </summary>
        protected override System.Drawing.Point SavedLocation
        {
            get
            {
                return Properties.Settings.Default.ProcessingWindowLocation;
            }
            set
            {
                Properties.Settings.Default.ProcessingWindowLocation = value;
            }
        }

        protected override System.Drawing.Size? SavedSize
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        protected override System.Windows.Forms.FormWindowState? SavedWindowsState
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        protected override void SaveSettings()
        {
            Properties.Settings.Default.Save();
        }
    }
}
