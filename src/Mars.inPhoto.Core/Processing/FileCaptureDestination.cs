/*
 * Turns a captured image file into a saved picture. It loads the file, stamps the EXIF resolution
 * (when enabled) and the software tag, and encodes the image before it picks a path and writes the
 * bytes. A folder error or a declined save dialog therefore discards the encoded data and leaves
 * nothing on disk. Folder and write errors are logged, shown to the user and returned as Failed,
 * while a declined dialog returns Cancelled. The image counter setting is advanced only after a
 * successful write.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Processing.Exif;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Saves the image in the image folder as the saving settings say: date folders, prefix and counter, format,
    /// quality and size limit, EXIF resolution and software tags.
    /// </summary>
    [ServiceKey(Service = typeof(ICaptureDestination), Key = CaptureDestinationKind.File)]
    public class FileCaptureDestination : ICaptureDestination, IService
    {
        /// <summary>
        /// Percentage points of compression added on each retry while a JPEG is over the size
        /// limit.
        /// </summary>
        private const int CompressionStep = 10;

        public DestinationFormatProvider DestinationFormatProvider { get; set; }
        public IMessagingService MessagingService { get; set; }

        public CaptureResult Deliver(string imageFilePath)
        {
            var settings = Settings.Default;
            // The provider's Format and Extension may be null. In that case the decoded image's
            // own format is kept, and its extension is looked up in the converter's table.
            var format = DestinationFormatProvider.Get();
            // decoded from a file, the image takes EXIF properties (libgdiplus refuses them on images made in memory)
            using (var image = Image.FromFile(imageFilePath))
            {
                if (settings.SetImageResolution)
                {
                    ExifHelper.SetImageResolution(image, settings.ImageResolution);
                }
                ExifHelper.SetSoftware(image);
                var data = Encode(image, format.Format ?? image.RawFormat, format.IsCompressed, settings);
                // If no table entry matches, extension stays null and the file name gets no
                // extension.
                var extension = format.Extension ?? ImageFormatConverter.Infos.Where(i => Equals(i.Format, image.RawFormat)).Select(i => i.Extension).FirstOrDefault();

                int counter;
                string filePath;
                try
                {
                    // Counter comes back as the number actually used in the name, which can be
                    // past the saved value when earlier numbers are taken.
                    filePath = GetFilePath(settings, extension, out counter);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    Log.ErrorFormat("Image folder {0} cannot be written: {1}", settings.ImageFolder, e.Message);
                    MessagingService.Error(Resources.SavePathError);
                    return CaptureResult.Failed;
                }
                // The dialog opens on the chosen folder and name, and the path the user confirms
                // replaces it.
                if (settings.AskBeforeSave && !AskFilePath(format, extension, ref filePath))
                {
                    return CaptureResult.Cancelled;
                }
                try
                {
                    File.WriteAllBytes(filePath, data);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Log.ErrorFormat("Image {0} cannot be written: {1}", filePath, e.Message);
                    MessagingService.Error(Resources.SavePathError);
                    return CaptureResult.Failed;
                }
                Log.InfoFormat("Image saved to {0}", filePath);
                if (settings.UseImageCounter)
                {
                    // Saves the number after the one used: with a saved counter of 7 and 0007
                    // already taken, 0008 is written and the counter becomes 9.
                    settings.ImageCounter = counter + 1;
                    settings.Save();
                }
                return CaptureResult.Success;
            }
        }

        /// <summary>The next file name in the (date) folder, which is made when missing: prefix and counter, else prefix and time.</summary>
        private static string GetFilePath(Settings settings, string extension, out int counter)
        {
            var now = DateTime.Now;
            // An empty ImageFolder setting means the user's Pictures folder. The optional year,
            // month and day folders nest in that order, giving folder\yyyy\MM\dd when all three
            // are on.
            var folder = string.IsNullOrEmpty(settings.ImageFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : settings.ImageFolder;
            if (settings.SeparateYear)
            {
                folder = Path.Combine(folder, now.ToString("yyyy"));
            }
            if (settings.SeparateMonth)
            {
                folder = Path.Combine(folder, now.ToString("MM"));
            }
            if (settings.SeparateDay)
            {
                folder = Path.Combine(folder, now.ToString("dd"));
            }
            // Creates any missing folders in the chain; errors from here reach the catch in
            // Deliver.
            Directory.CreateDirectory(folder);

            counter = settings.ImageCounter;
            // The counter is zero-padded to four digits (7 becomes 0007, 12345 stays 12345).
            // Without the counter, the name is the prefix plus the local time to the second.
            var name = settings.ImagePrefix + (settings.UseImageCounter ? counter.ToString("D4") : now.ToString("yyyyMMdd_HHmmss"));
            var filePath = Path.Combine(folder, name + extension);
            // Unless overwriting is allowed, this searches for a free name: with the counter it
            // keeps raising the number, and without it, it appends _2, _3 and so on. With
            // overwriting on, the first name is kept even if that file exists.
            for (var copy = 2; File.Exists(filePath) && !settings.OverwriteExistingImage; copy++)
            {
                filePath = settings.UseImageCounter
                    ? Path.Combine(folder, settings.ImagePrefix + (++counter).ToString("D4") + extension)
                    : Path.Combine(folder, name + "_" + copy + extension);
            }
            return filePath;
        }

        private static bool AskFilePath(ImageFormatConverter.ImageFormatInfo format, string extension, ref string filePath)
        {
            using (var dialog = new SaveFileDialog { InitialDirectory = Path.GetDirectoryName(filePath), FileName = Path.GetFileName(filePath), Filter = format.Title + "|*" + extension, DefaultExt = extension })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                filePath = dialog.FileName;
                return true;
            }
        }

        /// <summary>The image in the format; a JPEG at the chosen compression, raised step by step up to the maximum while it is larger than the size limit.</summary>
        private static byte[] Encode(Image image, ImageFormat imageFormat, bool compressed, Settings settings)
        {
            // Uncompressed formats are saved once, with no quality setting and no size limit.
            if (!compressed)
            {
                using (var stream = new MemoryStream())
                {
                    image.Save(stream, imageFormat);
                    return stream.ToArray();
                }
            }
            var compression = settings.ImageCompression;
            var data = EncodeJpeg(image, compression);
            // Retries while a limit is on, the data is too large and the maximum compression is
            // not reached; the last step is capped at that maximum. With compression 25 and a
            // maximum of 50 it tries 25, 35, 45 and 50, then returns the last result even if it is
            // still too large.
            while (settings.LimitImageSize && data.Length > settings.ImageSizeLimit && compression < settings.MaxImageCompression)
            {
                compression = Math.Min(settings.MaxImageCompression, compression + CompressionStep);
                data = EncodeJpeg(image, compression);
            }
            return data;
        }

        private static byte[] EncodeJpeg(Image image, int compression)
        {
            // First throws if no JPEG encoder is installed.
            var encoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (var parameters = new EncoderParameters(1))
            using (var stream = new MemoryStream())
            {
                // Quality is the inverse of compression: compression 25 gives quality 75.
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(100 - compression));
                image.Save(stream, encoder, parameters);
                return stream.ToArray();
            }
        }
    }
}
