/*
 * A user control that edits the image-processing settings: the master switch, face detection and
 * tracking with a tracking speed, when the processing window is shown, and which processing
 * algorithm is used. LoadFromSettings copies stored values into the controls, SaveToSettings
 * writes them back, and Reset puts fixed defaults into the controls. Load and reset both end with
 * UpdateEnables, so dependent controls are enabled or disabled to match their checkboxes. The
 * algorithm list is filled in the constructor, so it is ready before LoadFromSettings looks for a
 * stored algorithm name in it.
 */
using ImageProcessorModule;
using Mars.Common;
using Mars.Common.Options;

namespace Mars.inPhoto.Core.Options
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Options for image processing
    /// </summary>
    public partial class ProcessingOptionsPage : UserControl, IOptionPage
    {
        /// <summary>
        /// The algorithm combo always offers IDImageProcessing. ObjectImageProcessing is added only
        /// when AppInfo.IsCapture is true, so the choices depend on the application mode.
        /// </summary>
        public ProcessingOptionsPage()
        {
            InitializeComponent();
            cmbProcessingType.Items.Add(new IDImageProcessing());

            if (AppInfo.IsCapture)
            {
                cmbProcessingType.Items.Add(new ObjectImageProcessing());
            }
        }

        #region UI Logic
        /// <summary>
        /// The master checkbox enables or disables the show-window group, the face detection group
        /// and the algorithm combo together.
        /// </summary>
        private void cbImageProcessing_CheckedChanged(object sender, EventArgs e)
        {
            var enableProcessing = cbImageProcessing.Checked;

            groupShowProcessing.Enabled =
                groupFaceDetection.Enabled =
                cmbProcessingType.Enabled = enableProcessing;
        }

        private void cbFaceDetection_CheckedChanged(object sender, EventArgs e)
        {
            cbFaceTracking.Enabled = cbFaceDetection.Checked;
        }

        private void cbFaceTracking_CheckedChanged(object sender, EventArgs e)
        {
            spinTrackingSpeed.Enabled = lblTrackingSpeed.Enabled = cbFaceTracking.Checked;
        }

        /// <summary>
        /// The speed controls need tracking to be both enabled and checked. For example, with face
        /// detection off, tracking can stay checked but disabled, and the spinner is then disabled
        /// too.
        /// </summary>
        private void cbFaceTracking_EnabledChanged(object sender, EventArgs e)
        {
            spinTrackingSpeed.Enabled = lblTrackingSpeed.Enabled = cbFaceTracking.Enabled && cbFaceTracking.Checked;
        }

        /// <summary>
        /// Assigning Checked raises CheckedChanged only when the value actually changes, so every
        /// handler is called here directly to refresh the enables. The EnabledChanged call runs
        /// last and combines both tracking conditions, so it decides the final state of the speed
        /// controls.
        /// </summary>
        private void UpdateEnables()
        {
            cbImageProcessing_CheckedChanged(null, EventArgs.Empty);
            cbFaceDetection_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_CheckedChanged(null, EventArgs.Empty);
            cbFaceTracking_EnabledChanged(null, EventArgs.Empty);
        }
        #endregion

        #region IOptionPage Members
        public string Caption
        {
            get { return lblCaption.Text; }
        }

        public Control Control
        {
            get { return this; }
        }

        public int Index
        {
            get { return 30; }
        }

        public void LoadFromSettings()
        {
            var settings = Properties.Settings.Default;

            cbImageProcessing.Checked = settings.EnableImageProcessing;
            cbFaceDetection.Checked = settings.EnableFaceDetection;
            cbFaceTracking.Checked = settings.EnableFaceTracking;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its range,
            // which the designer sets to 1..200.
            spinTrackingSpeed.Value = settings.FaceTrackingSpeed;
            // A stored mode that matches none of the cases changes no radio button, so whichever
            // one was already checked stays checked.
            switch ((ImageProcessorMode)Properties.Settings.Default.ProcessingWindowMode)
            {
                case ImageProcessorMode.Always:
                    rbProcessingAlways.Checked = true;
                    break;

                case ImageProcessorMode.Never:
                    rbProcessingNever.Checked = true;
                    break;

                case ImageProcessorMode.Necessary:
                    rbProcessingNecessary.Checked = true;
                    break;
            }
            var algorithmName = ImageProcessorModule.Properties.Settings.Default.ImageProcessingType;

            // SingleOrDefault returns null when no item has the stored name, for example when
            // ObjectImageProcessing is stored but the app is not in capture mode. The combo then
            // shows no selection. SingleOrDefault throws if two items share a name.
            var selectedAlgorithm = cmbProcessingType.Items.Cast<IImageProcessingAlgorithm>().SingleOrDefault(c => c.Name == algorithmName);
            cmbProcessingType.SelectedItem = selectedAlgorithm;
            
            UpdateEnables();
        }

        /// <summary>
        /// Values are written only into the settings objects. Save is not called here.
        /// </summary>
        public void SaveToSettings()
        {
            // Image processing
            var settings = Properties.Settings.Default;

            settings.EnableImageProcessing = cbImageProcessing.Checked;
            settings.EnableFaceDetection = cbFaceDetection.Checked;
            settings.EnableFaceTracking = cbFaceTracking.Checked;
            settings.FaceTrackingSpeed = (int)spinTrackingSpeed.Value;

            // If no radio button is checked, ProcessingWindowMode keeps its previous value.
            if (rbProcessingAlways.Checked)
            {
                Properties.Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Always;
            }
            else if (rbProcessingNever.Checked)
            {
                Properties.Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Never;
            }
            else if (rbProcessingNecessary.Checked)
            {
                Properties.Settings.Default.ProcessingWindowMode = (int)ImageProcessorMode.Necessary;
            }

            var oldAlgorithmName = ImageProcessorModule.Properties.Settings.Default.ImageProcessingType;
            var selectedAlgorithm = (IImageProcessingAlgorithm) cmbProcessingType.SelectedItem;
            ImageProcessorModule.Properties.Settings.Default.ImageProcessingType = selectedAlgorithm.Name;

            // Switching to a different algorithm resets that algorithm's own settings to their
            // defaults. Saving with the same algorithm keeps its current settings.
            if (oldAlgorithmName != selectedAlgorithm.Name)
            {
                Mars.Common.Logging.Log.InfoFormat("Reset processing settings to {0} defaults.", selectedAlgorithm.Name);
                selectedAlgorithm.ResetSettings();
            }
        }

        /// <summary>
        /// Only the controls change here, and they are persisted later by SaveToSettings. The
        /// processing window's start position, however, is reset at once. The algorithm selection
        /// is left as it is.
        /// </summary>
        public void Reset()
        {
            // Image Processing
            cbImageProcessing.Checked = true;
            cbFaceDetection.Checked = true;
            cbFaceTracking.Checked = true;
            spinTrackingSpeed.Value = 5;
            rbProcessingNecessary.Checked = true;
            ImageProcessorForm.ResetStartPosition();

            UpdateEnables();
        }

        /// <summary>
        /// No validation error is ever reported by this page.
        /// </summary>
        public string ErrorText
        {
            get { return String.Empty; }
        }

        public string ApplyAfterRestartText
        {
            get { return String.Empty; }
        }
        #endregion
    }
}
