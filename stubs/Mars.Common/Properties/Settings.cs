// Stand-in for the maker's Mars.Common library: its own settings (administrator password hash, update description address).
using System.Configuration;

namespace Mars.Common.Properties
{
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        [SettingsProvider(typeof(Profiles.CommonSettingsProvider))]
        public string AdminPasswordHash
        {
            get { return (string)this["AdminPasswordHash"]; }
            set { this["AdminPasswordHash"] = value; }
        }

        /// <summary>Where the update description is read from: an address or a file path (relative to the program's folder).</summary>
        [UserScopedSetting]
        [DefaultSettingValue("update.xml")]
        [SettingsProvider(typeof(Profiles.CommonSettingsProvider))]
        public string UpdateAddress
        {
            get { return (string)this["UpdateAddress"]; }
            set { this["UpdateAddress"] = value; }
        }
    }
}
