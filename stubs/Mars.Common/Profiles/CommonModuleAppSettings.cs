// Stand-in for the maker's Mars.Common library: the library's own settings and their module description.
using System.Configuration;

namespace Mars.Common.Profiles
{
    public class CommonModuleAppSettings : ModuleAppSettings
    {
        public override string ModuleId
        {
            get { return "Mars.Common"; }
        }

        public override ApplicationSettingsBase ModuleSettings
        {
            get { return Properties.Settings.Default; }
        }
    }

    internal class CommonSettingsProvider : CoreSettingsProvider
    {
        public CommonSettingsProvider() : base("Mars.Common") { }
    }
}
