/*
 * Registers a settings module under the id BackgroundCorrection. Its settings class declares no
 * properties and is one shared instance, created on first use.
 */
using System.Configuration;
using Mars.Common.Profiles;

namespace Mars.inPhoto.BackgroundCorrection
{
    /// <summary>The background correction module's settings: the webcam program offers no correction, so it holds none.</summary>
    public sealed class BackgroundCorrectionSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that property access from several threads is
        /// serialized.
        /// </summary>
        private static readonly BackgroundCorrectionSettings defaultInstance = (BackgroundCorrectionSettings)Synchronized(new BackgroundCorrectionSettings());

        public static BackgroundCorrectionSettings Default
        {
            get { return defaultInstance; }
        }
    }

    public class BackgroundCorrectionAppSettings : ModuleAppSettings
    {
        public override string ModuleId
        {
            get { return "BackgroundCorrection"; }
        }

        public override ApplicationSettingsBase ModuleSettings
        {
            get { return BackgroundCorrectionSettings.Default; }
        }
    }
}
