/*
 * Makes a PNG copy of the captured image in the temp folder and hands its path to the TWAIN
 * server. It succeeds when a waiting source takes the path; otherwise it deletes the copy, shows
 * an error and reports failure.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.Common;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Twain
{
    /// <summary>Hands the image to the waiting TWAIN source as a PNG file of its own, which ends the TWAIN session.</summary>
    [ServiceKey(Service = typeof(ICaptureDestination), Key = CaptureDestinationKind.Twain)]
    public class TwainCaptureDestination : ICaptureDestination, IService
    {
        public ITwainServer TwainServer { get; set; }
        public IMessagingService MessagingService { get; set; }

        public CaptureResult Deliver(string imageFilePath)
        {
            // The copy is named after the captured file: img001.jpg becomes twain-img001.png in
            // the temp folder.
            var transferFile = Path.Combine(AppInfo.TempDir, "twain-" + Path.GetFileNameWithoutExtension(imageFilePath) + ".png");
            // Image.FromFile locks its file until the image is disposed; the using block releases
            // it once the PNG is written.
            using (var image = Image.FromFile(imageFilePath))
            {
                image.Save(transferFile, ImageFormat.Png);
            }
            if (TwainServer.Send(transferFile))
            {
                return CaptureResult.Success;
            }
            // On success the copy is left in place for the source to read from the path it
            // received.
            File.Delete(transferFile);
            MessagingService.Error(Resources.UnexpectedTwainEnd);
            return CaptureResult.Failed;
        }
    }
}
