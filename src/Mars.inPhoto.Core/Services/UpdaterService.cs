/*
 * Looks up the update description and compares its version with the installed one. It turns the
 * configured address into a URI, loads the XML, parses the version element and compares. Each load
 * or parse failure maps to its own message. A newer version is always reported with its download
 * address; "latest installed" and the failures are shown only when the check is not silent.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Mars.Common;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Reads the update description (&lt;update&gt;&lt;version/&gt;&lt;url/&gt;&lt;/update&gt;) from the address the setting holds,
    /// a file path relative to the program's folder or an address, and compares its version with the program's.
    /// </summary>
    public class UpdaterService : IUpdaterService, IService
    {
        private const string UpdateAvailable = "{0} {1} is available (you have {2}).\nDownload it from {3}";

        private readonly IMessagingService messagingService;

        public UpdaterService(IMessagingService messagingService)
        {
            this.messagingService = messagingService;
        }

        /// <summary>Says whether a newer version exists; when silent, only a newer version is told.</summary>
        public void CheckUpdate(bool silent)
        {
            var address = Common.Properties.Settings.Default.UpdateAddress;
            Uri uri;
            // A value that is no absolute URI, such as a bare file name, is taken relative to the
            // program folder. A full http address or a rooted Windows path such as C:\x.xml
            // already parses as absolute and is used as is.
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                uri = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, address));
            }
            XDocument description;
            try
            {
                // For file URIs the plain local path is passed; any other scheme is loaded by its
                // absolute address.
                description = XDocument.Load(uri.IsFile ? uri.LocalPath : uri.AbsoluteUri);
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                Fail(silent, Resources.UpdateLocalXmlFileNotFound);
                return;
            }
            catch (XmlException)
            {
                Fail(silent, Resources.UpdateLocalXmlFileInvalid);
                return;
            }
            catch (Exception e) when (e is WebException || e is IOException)
            {
                Fail(silent, Resources.UpdateError);
                return;
            }

            Version latest;
            // A missing version element casts to null and fails TryParse. Comparison is per
            // component: 2.1 is newer than 2.0.5, but 1.2 is older than 1.2.0, since a missing
            // component counts below zero.
            if (!Version.TryParse((string)description.Root.Element("version"), out latest))
            {
                Fail(silent, Resources.UpdateLocalXmlFileInvalid);
                return;
            }
            var installed = new Version(AppInfo.Version);
            if (latest > installed)
            {
                // A missing url element casts to null and is formatted as an empty text.
                messagingService.Info(string.Format(UpdateAvailable, AppInfo.ProductName, latest, installed, (string)description.Root.Element("url")));
            }
            else if (!silent)
            {
                messagingService.Info(Resources.UpdateLatestInstalled);
            }
        }

        /// <summary>
        /// Failures are dropped without a message during a silent check.
        /// </summary>
        private void Fail(bool silent, string message)
        {
            if (!silent)
            {
                messagingService.Error(message);
            }
        }
    }
}
