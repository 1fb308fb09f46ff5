// Stand-in for the maker's Mars.Common library: what the program is and where it keeps its data.
using System;
using System.IO;
using Mars.Common.Profiles;

namespace Mars.Common
{
    public enum DeviceType
    {
        Wdm
    }

    public enum ProductType
    {
        SLAPStandard
    }

    public class ApplicationInformation
    {
        public ApplicationInformation(string name, DeviceType deviceType, ProductType productType, bool isCli, bool allowUIwithCli, byte appCode, ModuleAppSettings[] modulesSettings)
        {
            Name = name;
            DeviceType = deviceType;
            ProductType = productType;
            IsCli = isCli;
            AllowUIwithCli = allowUIwithCli;
            AppCode = appCode;
            ModulesSettings = modulesSettings;
        }

        public string Name { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public ProductType ProductType { get; private set; }
        public bool IsCli { get; private set; }
        public bool AllowUIwithCli { get; private set; }
        public byte AppCode { get; private set; }
        public ModuleAppSettings[] ModulesSettings { get; private set; }
    }

    public static class AppInfo
    {
        private static ApplicationInformation info;

        public static void Setup(ApplicationInformation information)
        {
            info = information;
        }

        public static ApplicationInformation Information
        {
            get { return info; }
        }

        /// <summary>The capture product offers camera switching, timer, time-lapse and object processing.</summary>
        public static bool IsCapture
        {
            get { return info != null && info.ProductType == ProductType.SLAPStandard; }
        }

        public static string ProductName
        {
            get { return info == null ? "inPhoto" : info.Name; }
        }

        public static string Version
        {
            get { return typeof(AppInfo).Assembly.GetName().Version.ToString(); }
        }

        public static string DataDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mars", ProductName); }
        }

        public static string TempDir
        {
            get { return Path.Combine(Path.GetTempPath(), ProductName); }
        }
    }
}
