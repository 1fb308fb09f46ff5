// Stand-in for the maker's Mars.Common library: the library's own settings and their module description.
using System;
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

        public override Action<string> ProfileChangedCallback
        {
            get { return name => { }; }
        }

        public override Action<string> ProfileUpdatedCallback
        {
            get { return name => { }; }
        }

        public override Action ProfileSavingCallback
        {
            get { return () => { }; }
        }

        public override Action LatestProfileModifiedCallback
        {
            get { return () => { }; }
        }
    }

    internal class CommonSettingsProvider : CoreSettingsProvider
    {
        public CommonSettingsProvider() : base("Mars.Common") { }
    }
}
