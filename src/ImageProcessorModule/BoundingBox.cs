/*
 * Finds the largest edge-based outline in an image and returns its bounding rectangle, or
 * Rectangle.Empty when that outline covers nearly the whole image. The colour overload converts to
 * grey, calls the grey overload, and then applies the area test. The grey overload shrinks large
 * images and runs blur, Canny edge detection and dilation before finding contours. The winning
 * rectangle is scaled back to the caller's pixel coordinates.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    public static class BoundingBox
    {
        /// <summary>
        /// A rectangle whose area ratio to the image reaches this fraction counts as the frame or
        /// background rather than an object.
        /// </summary>
        private const double ObjectAreaThreshold = 0.9;

        public static Rectangle FindObject(Image<Bgr, byte> image)
        {
            var grayImage = new Image<Gray, byte>(image.Size);
            grayImage.ConvertFrom(image);
            var usedRegion = FindObject(grayImage);
            grayImage.Dispose();
            // The grey copy is disposed before returning, so the rectangle is the only result kept
            // from it.
            return !ObjectIsFound(usedRegion, image.Size) ? Rectangle.Empty : usedRegion;
        }

        private static bool ObjectIsFound(Rectangle objectRect, Size imageSize)
        {
            // The 1.0 factor forces floating-point division, so a ratio of 0.92 rejects the
            // rectangle and 0.5 accepts it.
            return (1.0 * objectRect.Area() / imageSize.Area()) < ObjectAreaThreshold;
        }

        public static Rectangle FindObject(Image<Gray, byte> image)
        {
            //Fast scaling for large images
            var maxSizeforProcessing = new Size(4000, 3000);

            // The smaller of the two ratios keeps both sides within 4000x3000. For example,
            // 8000x6000 gives min(0.5, 0.5) = 0.5, while a 2000x1000 image gives 2.0 and is left
            // unscaled.
            var scaleFactor = Math.Min((1.0*maxSizeforProcessing.Width)/image.Cols, (1.0*maxSizeforProcessing.Height)/image.Rows);
            var resizedImage = scaleFactor < 1.0 ? image.Resize(scaleFactor, INTER.CV_INTER_LINEAR) : image;

            var pyramidImage = resizedImage.SmoothBlur(3, 3);
            var cannyImage = pyramidImage.Canny( new Gray(30), new Gray(90));
            var dilatedImage = cannyImage.Dilate(1);

            var contours = dilatedImage.FindContours(CHAIN_APPROX_METHOD.CV_CHAIN_APPROX_SIMPLE, RETR_TYPE.CV_RETR_TREE);

            var best = new Rectangle();
            {
                // Walks the top-level contour list through HNext and keeps the largest bounding
                // area, with ties keeping the earlier one. With no contours, best stays an empty
                // rectangle.
                while (contours != null)
                {
                    var rect = contours.BoundingRectangle;
                    if (rect.Width * rect.Height > best.Width * best.Height)
                        best = rect;
                    contours = contours.HNext;
                }
            }
            foreach (var temporaryImage in new[] { resizedImage, pyramidImage, cannyImage, dilatedImage })
            {
                // When no resize happened, resizedImage is the caller's image, and this check
                // keeps it from being disposed.
                if (temporaryImage != image)
                    temporaryImage.Dispose();
            }
            var rectangle = best;
            if (scaleFactor < 1.0)
            {
                // Undoes the shrink. With factor 0.5, a rectangle at (100,50) of size 200x100
                // becomes (200,100) of size 400x200.
                rectangle = new Rectangle((int)Math.Round(best.X / scaleFactor), (int)Math.Round(best.Y / scaleFactor),
                    (int)Math.Round(best.Width / scaleFactor), (int)Math.Round(best.Height / scaleFactor));
            }
            return rectangle;
        }
    }
}
