/*
 * Declares the voice module's setting and registers it with the profiles system. VoiceSettings is
 * a synchronized ApplicationSettingsBase singleton whose one setting is stored through
 * VoiceSettingsProvider under "Voice". VoiceModuleAppSettings exposes that instance under the
 * module id and lists InformantSoundFile as a profile setting.
 */
using System.Configuration;
using Mars.Common.Profiles;

namespace Mars.inPhoto.Voice
{
    /// <summary>The voice informant's settings: the sound played when a picture is taken.</summary>
    public sealed class VoiceSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, so the shared instance can be used from any
        /// thread.
        /// </summary>
        private static readonly VoiceSettings defaultInstance = (VoiceSettings)Synchronized(new VoiceSettings());

        public static VoiceSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The sound file (WAV) played while capturing; none by default.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        [SettingsProvider(typeof(VoiceSettingsProvider))]
        public string InformantSoundFile
        {
            // The indexer key must match the property name for the settings system to find it.
            get { return (string)this["InformantSoundFile"]; }
            set { this["InformantSoundFile"] = value; }
        }
    }

    public class VoiceSettingsProvider : CoreSettingsProvider
    {
        /// <summary>
        /// The same "Voice" string is returned as ModuleId below.
        /// </summary>
        public VoiceSettingsProvider() : base("Voice") { }
    }

    public class VoiceModuleAppSettings : ModuleAppSettings
    {
        public VoiceModuleAppSettings()
        {
            // The property is chosen by expression, not by a string, so a rename keeps this
            // registration in step.
            AddConfigSettings(PropertiesFor<VoiceSettings>().Property(_ => _.InformantSoundFile).GetNames(), SettingsType.ProfilesInfo);
        }

        public override string ModuleId
        {
            get { return "Voice"; }
        }

        public override ApplicationSettingsBase ModuleSettings
        {
            get { return VoiceSettings.Default; }
        }
    }
}
