/*
 * Scales an image to fit given bounds while keeping its aspect ratio. The target size is computed
 * first and then applied with linear interpolation.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule.Properties;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    class ImageResizer
    {
        public Image<Bgr, byte> Resize(Image<Bgr, byte> image, Size bounds)
        {
            // Calculate size before resizing. Otherwise it will crop out.
            Size resultSize = CalcResultSize(image.Size, bounds);
            return image.Resize(resultSize.Width, resultSize.Height, Emgu.CV.CvEnum.INTER.CV_INTER_LINEAR);
        }

        /// <summary>
        /// Builds two candidates: one using the full bound width, one using the full bound height.
        /// It takes the first if FillsIn accepts it, snaps a one-pixel rounding shortfall up to the
        /// bound, and raises each side to at least 5. For example, a 1000x10 image in 100x100 gives
        /// a first candidate of 100x1, which ends as 100x5.
        /// </summary>
        private Size CalcResultSize(Size imageSize, Size bounds)
        {
            double imageRatio = (double)imageSize.Width / imageSize.Height;

            var horFirstVariant = new Size(bounds.Width, (int)Math.Round(bounds.Width / imageRatio));
            var horSecondVariant = new Size((int)Math.Round(bounds.Height * imageRatio), bounds.Height);

            Size size = ResizingUtils.FillsIn(horFirstVariant, bounds) ? horFirstVariant : horSecondVariant;

            if (size.Width == bounds.Width && size.Height + 1 == bounds.Height)
            {
                size.Height = bounds.Height;
            }
            if (size.Width + 1 == bounds.Width && size.Height == bounds.Height)
            {
                size.Width = bounds.Width;
            }
            size.Width = Math.Max(5, size.Width);
            size.Height = Math.Max(5, size.Height);

            return size;
        }
    }
}
