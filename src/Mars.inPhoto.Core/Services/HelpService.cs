using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>The help page shipped beside the program and the error report.</summary>
    public class HelpService : IHelpService, IService
    {
        private const string ErrorReportSaved = "The error report has been saved to\n{0}\nPlease send this file to MARS Inc.";

        private readonly IMessagingService messagingService;

        public HelpService(IMessagingService messagingService)
        {
            this.messagingService = messagingService;
        }

        private static string HelpFilePath
        {
            // Looked for in the Help folder under the program's own directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "inPhoto.html"); }
        }

        private static string ErrorReportPath
        {
            get { return Path.Combine(AppInfo.DataDir, "ErrorReport.txt"); }
        }

        /// <summary>Opens the help page with the system's viewer.</summary>
        public void ShowHelpContent()
        {
            // A missing file is reported rather than handed to the viewer.
            if (!File.Exists(HelpFilePath))
            {
                messagingService.Error(Resources.Main_HelpFileNotFound);
                return;
            }
            // Mono hands no document to the desktop's viewer itself (mono/mono#17204): there, xdg-open does
            var viewer = Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("xdg-open", "\"" + HelpFilePath + "\"")
                : new ProcessStartInfo(HelpFilePath);
            // The path is quoted so that one with spaces reaches xdg-open as a single argument.
            try
            {
                Process.Start(viewer);
            }
            catch (Win32Exception e)
            {
                // A Win32Exception, such as no program being registered for the file, is shown
                // with the path. Other exceptions reach the caller.
                messagingService.Error(e.Message + Environment.NewLine + HelpFilePath);
            }
        }

        /// <summary>Writes the product, its version, the operating system and the program's log to a file and tells where it is.</summary>
        public void SendErrorReport()
        {
            // A missing log gives an empty section, not a failure.
            var log = File.Exists(Log.FilePath) ? File.ReadAllText(Log.FilePath) : string.Empty;
            // The data folder may not exist yet.
            Directory.CreateDirectory(AppInfo.DataDir);
            // {0} is the line break between fields. Each report overwrites the last one.
            File.WriteAllText(ErrorReportPath, string.Format("Product: {1}{0}Version: {2}{0}Operating system: {3}{0}Date: {4:yyyy-MM-dd HH:mm:ss}{0}{0}Log ({5}):{0}{6}",
                Environment.NewLine, AppInfo.ProductName, AppInfo.Version, Environment.OSVersion, DateTime.Now, Log.FilePath, log));
            messagingService.Info(string.Format(ErrorReportSaved, ErrorReportPath));
        }
    }
}
