using System.Drawing.Imaging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>The file formats the DestinationFormat setting chooses from, by index.</summary>
    public static class ImageFormatConverter
    {
        public class ImageFormatInfo
        {
            public ImageFormatInfo(string title, string extension, ImageFormat format)
            {
                Title = title;
                // Includes the dot, since the name is joined straight to it.
                Extension = extension;
                Format = format;
            }

            public string Title { get; private set; }

            /// <summary>The file extension with its dot; null keeps the captured file's own.</summary>
            public string Extension { get; private set; }

            /// <summary>Null keeps the captured file's own format.</summary>
            public ImageFormat Format { get; private set; }

            /// <summary>The format has a quality (compression) setting.</summary>
            public bool IsCompressed
            {
                // Only JPEG has a quality here, so only JPEG gets compression and the size limit.
                get { return Equals(Format, ImageFormat.Jpeg); }
            }

            public override string ToString()
            {
                return Title;
            }
        }

        /// <summary>
        /// The index is the saved DestinationFormat value, so keep the order. Entry 0 keeps the
        /// captured file's own format and extension.
        /// </summary>
        public static readonly ImageFormatInfo[] Infos =
        {
            new ImageFormatInfo(Resources.DestFormats_As_is, null, null),
            new ImageFormatInfo("BMP", ".bmp", ImageFormat.Bmp),
            new ImageFormatInfo("JPEG", ".jpg", ImageFormat.Jpeg),
            new ImageFormatInfo("PNG", ".png", ImageFormat.Png),
            new ImageFormatInfo("TIFF", ".tif", ImageFormat.Tiff)
        };
    }
}
