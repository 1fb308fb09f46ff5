using System.Drawing;
using Mars.Common;
using Mars.Common.Profiles;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
    /// <summary>The webcam (WDM) program.</summary>
    public class WdmApplication : InphotoApplication<CameraList, ApplicationController>
    {
        private const byte AppCode = 2;

        public WdmApplication()
            : base(DeviceType.Wdm)
        {
        }

        protected override byte GetAppCode()
        {
            return AppCode;
        }

        protected override Icon GetAppIcon()
        {
            // Loads an icon embedded in this type's assembly; the constructor throws when no
            // resource by that name is found.
            return new Icon(typeof(WdmApplication), "inPhoto.ico");
        }
    }

    public class WdmSettingsProvider : CoreSettingsProvider
    {
        public WdmSettingsProvider() : base("Wdm") { }
    }
}
