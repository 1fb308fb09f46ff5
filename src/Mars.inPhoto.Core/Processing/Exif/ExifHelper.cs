using System.Drawing;
using ExifUtils;
using ExifUtils.Exif;
using ExifUtils.Exif.IO;

namespace Mars.inPhoto.Core.Processing.Exif
{
    /// <summary>
    /// Helper methods for working with EXIF
    /// </summary>
    public static class ExifHelper
    {
        /// <summary>
        /// Set image resolution in metadata.
        /// Use only the same value for X and Y - if not, link to stock camera JPG will be ignored and 
        /// X and Y might be set to inconsistent values
        /// </summary>
        /// <param name="image">Image to set Exif tags</param>
        /// <param name="resolution">Resolution to set</param>
        public static void SetImageResolution(Image image, int resolution)
        {
            // X and Y always receive the same value, as the summary requires; each is written as
            // its own tag.
            SetResolution(image, resolution, ExifTag.XResolution);
            SetResolution(image, resolution, ExifTag.YResolution);
            // Writing Inch as the unit makes the rational values read as dots per inch.
            SetResolutionUnit(image);
        }

        private static void SetResolution(Image image, int resolution, ExifTag tag)
        {
            // The value is stored as the fraction resolution/1; for example, 300 becomes 300/1.
            // The unsigned rational type cannot hold a negative resolution.
            var resolutionInDpi = new Rational<int>(resolution, 1);
            var exifProperty = new ExifProperty(tag, resolutionInDpi) { Type = ExifType.URational };
            ExifWriter.AddExifData(image, exifProperty);
        }

        private static void SetResolutionUnit(Image image)
        {
            var exifProperty = new ExifProperty(ExifTag.ResolutionUnit, TagValues.ExifTagResolutionUnit.Inch);
            ExifWriter.AddExifData(image, exifProperty);
        }

        public static void SetSoftware(Image image)
        {
            // The Software tag always holds the fixed ASCII text "inPhoto".
            var exifProperty = new ExifProperty(ExifTag.Software, "inPhoto") { Type = ExifType.Ascii };
            ExifWriter.AddExifData(image, exifProperty);    
        }
    }
}
