/*
 * Declares which Core settings belong to a profile, so saving and applying a profile carries these
 * values and leaves the other settings alone. CoreModuleAppSettings names the properties by
 * lambdas and registers the resulting names as profile settings of the module with id Core, whose
 * values live in Settings.Default. CoreSettingsProviderApplication is the settings provider for
 * the same Core name.
 */
using System.Configuration;
using Mars.Common.Profiles;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Profiles
{
    public class CoreSettingsProviderApplication : CoreSettingsProvider
    {
        public CoreSettingsProviderApplication() : base("Core") { }
    }

    /// <summary>The Core settings a profile holds.</summary>
    public class CoreModuleAppSettings : ModuleAppSettings
    {
        public CoreModuleAppSettings()
        {
            // Lambdas rather than strings, so a renamed or removed setting fails to compile here
            // instead of quietly dropping out of the profiles.
            var profileSettings = PropertiesFor<Settings>()
                .Property(_ => _.ImageFolder)
                .Property(_ => _.ImagePrefix)
                .Property(_ => _.UseImageCounter)
                .Property(_ => _.DestinationFormat)
                .Property(_ => _.ImageCompression)
                .Property(_ => _.LimitImageSize)
                .Property(_ => _.ImageSizeLimit)
                .Property(_ => _.MaxImageCompression)
                .Property(_ => _.SetImageResolution)
                .Property(_ => _.ImageResolution)
                .Property(_ => _.OverwriteExistingImage)
                .Property(_ => _.AskBeforeSave)
                .Property(_ => _.SeparateYear)
                .Property(_ => _.SeparateMonth)
                .Property(_ => _.SeparateDay)
                .Property(_ => _.EnableImageProcessing)
                .Property(_ => _.ProcessingWindowMode)
                .Property(_ => _.EnableFaceDetection)
                .Property(_ => _.EnableFaceTracking)
                .Property(_ => _.FaceTrackingSpeed)
                .Property(_ => _.Rotation)
                .Property(_ => _.CloseOnCapture)
                .Property(_ => _.TlcInterval)
                .GetNames();
            // The names are registered as ProfilesInfo settings, the kind a profile stores.
            AddConfigSettings(profileSettings, SettingsType.ProfilesInfo);
        }

        public override string ModuleId
        {
            // Same id as the name CoreSettingsProviderApplication passes to its base.
            get { return "Core"; }
        }

        public override ApplicationSettingsBase ModuleSettings
        {
            get { return Settings.Default; }
        }
    }
}
