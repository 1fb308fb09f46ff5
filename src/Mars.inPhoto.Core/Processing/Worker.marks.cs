/*
 * Draws the live-view marks: a face rectangle found on a scaled-down copy of the preview and eased
 * from frame to frame, and zebra colours over pixels outside the exposure range. Process calls
 * DetectFace outside syncRoot, then MarkFace and MarkExposure under it. ApplyFaceDetectionSettings
 * changes the face flags under the same lock and resets the tracked rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    public partial class Worker
    {
        public void ApplyFaceDetectionSettings()
        {
            var settings = Settings.Default;
            // Under syncRoot, so a frame being marked sees either the old or the new settings,
            // never a mix.
            Synchronize(() =>
            {
                // Face detection also needs image processing to be on, and tracking needs
                // detection.
                FaceDetection = settings.EnableImageProcessing && settings.EnableFaceDetection;
                FaceTracking = FaceDetection && settings.EnableFaceTracking;
                // Speed is at least 1 pixel per frame, so a tracked rectangle keeps moving toward
                // the detection.
                FaceTrackingSpeed = Math.Max(1, settings.FaceTrackingSpeed);
                trackedFace = Rectangle.Empty;
            });
        }

        private void MarkFace(Bitmap preview, Rectangle face)
        {
            // Without tracking, with nothing tracked yet, or with no face found, the drawn
            // rectangle jumps straight to the detection, which clears it when no face was found.
            if (!FaceTracking || trackedFace.IsEmpty || face.IsEmpty)
            {
                trackedFace = face;
            }
            else
            {
                trackedFace = Track(trackedFace, face, FaceTrackingSpeed);
            }
            if (trackedFace.IsEmpty)
            {
                return;
            }
            using (var graphics = Graphics.FromImage(preview))
            using (var pen = new Pen(Color.LimeGreen, 2))
            {
                graphics.DrawRectangle(pen, trackedFace);
            }
        }

        private Rectangle DetectFace(Bitmap preview)
        {
            // The scale is at most 1, so small previews are not enlarged: a 1280-wide preview
            // gives 300/1280 = 0.234 and is searched at 300 wide, while a 200-wide one stays 200.
            var scale = Math.Min(1.0, (double)DetectionWidth / preview.Width);
            using (var small = ResizingProcessor.Fit(preview, new Size((int)(preview.Width * scale), (int)(preview.Height * scale))))
            using (var image = new Image<Bgr, byte>(small))
            {
                var face = faceDetector.GetObjectRectangle(image);
                // The detector's rectangle is in the small image's coordinates, so it is mapped
                // back to the preview's size; an empty one is returned as is.
                return face.IsEmpty ? face : ImageProcessor.TranslateRectangle(small.Size, preview.Size, face);
            }
        }

        /// <summary>Moves each side of the drawn rectangle toward the detected one by at most <paramref name="speed"/> pixels.</summary>
        public static Rectangle Track(Rectangle current, Rectangle target, int speed)
        {
            // Each side moves by the difference clamped to between -speed and speed: with speed 5,
            // a Left of 100 heading for 112 becomes 105, and one heading for 103 becomes 103.
            Func<int, int, int> step = (from, to) => from + Math.Max(-speed, Math.Min(speed, to - from));
            return Rectangle.FromLTRB(step(current.Left, target.Left), step(current.Top, target.Top), step(current.Right, target.Right), step(current.Bottom, target.Bottom));
        }

        /// <summary>Paints the pixels darker than the minimum lightness and brighter than the maximum one in the zebra colours.</summary>
        public static void MarkExposure(Bitmap image, Settings settings)
        {
            // Locking as 24 bpp RGB gives 3 bytes per pixel in blue, green, red order whatever the
            // bitmap's own format; GDI+ converts the bytes back on UnlockBits.
            var data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            try
            {
                var bytes = new byte[data.Stride * data.Height];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                var under = settings.ZebraUnderExpositionColor;
                var over = settings.ZebraOverExpositionColor;
                for (var y = 0; y < data.Height; y++)
                {
                    // Only Width*3 bytes of each row are pixels; the rest of the stride is padding
                    // and is skipped.
                    for (var i = y * data.Stride; i < y * data.Stride + data.Width * 3; i += 3)
                    {
                        int b = bytes[i], g = bytes[i + 1], r = bytes[i + 2];
                        // HSL lightness from 0 to 255, the mean of the largest and smallest
                        // channel: r=200, g=100, b=50 gives (200+50)/2 = 125.
                        var lightness = (Math.Max(r, Math.Max(g, b)) + Math.Min(r, Math.Min(g, b))) / 2;
                        // Pixels exactly at the minimum or the maximum lightness are left
                        // unmarked.
                        var mark = lightness < settings.ZebraMinLightness ? under : lightness > settings.ZebraMaxLightness ? over : Color.Empty;
                        if (!mark.IsEmpty)
                        {
                            bytes[i] = mark.B;
                            bytes[i + 1] = mark.G;
                            bytes[i + 2] = mark.R;
                        }
                    }
                }
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
            }
            finally
            {
                image.UnlockBits(data);
            }
        }
    }
}
