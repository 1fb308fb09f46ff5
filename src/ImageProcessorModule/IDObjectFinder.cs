/*
 * Locates a face with a Haar cascade and returns one rectangle. First it picks the topmost
 * detection. Then, if other detections lie inside it, it descends into the innermost one. An empty
 * detection list yields Rectangle.Empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace ImageProcessorModule
{
    internal static class IDObjectFinder
    {
        private static readonly FaceDetectorConfiguration configuration = new FaceDetectorConfiguration();

        public static Rectangle GetObjectRectangle(Image<Bgr, byte> image)
        {
            var all = FindFaces(image);
            return GetFaceRectangle(all.ToArray());
        }

        private static List<Rectangle> FindFaces(Image<Bgr, byte> image)
        {
            // When the configuration gives no cascade path, the file FaceDetectData.xml in the
            // application base directory is used. The cascade is loaded and disposed on every
            // call.
            var xmlFilePath = configuration.XmlFilePath ?? Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "FaceDetectData.xml");

            // The minimum face size is a fraction of the shorter image side. For example, a
            // 600x800 image with MinSize 0.1 gives 60x60.
            var minSize = (int)(Math.Min(image.Height, image.Width)*configuration.MinSize);
            var faceDetect = new HaarCascade(xmlFilePath);

            var objectsFound = image.DetectHaarCascade(faceDetect, configuration.ScaleFactor, configuration.MinNeighbors, HAAR_DETECTION_TYPE.DO_CANNY_PRUNING, new Size(minSize, minSize));
            faceDetect.Dispose();
            var result = new List<Rectangle>();
            if (objectsFound.Length > 0)
            {
                // Only the first entry of the detection result array is read.
                result.AddRange(objectsFound[0].Select(f => f.rect));
            }
            return result;
        }

        private static Rectangle GetFaceRectangle(Rectangle[] rectangles)
        {
            if (rectangles.Length == 0)
            {
                return Rectangle.Empty;
            }
            // Chooses the rectangle with the smallest Y, so the highest detection wins, and ties
            // keep the earlier one.
            var main = rectangles[0];
            foreach (var rectangle in rectangles)
            {
                if (rectangle.Y < main.Y)
                {
                    main = rectangle;
                }
            }
            return GetDeepestRectangle(rectangles, main);
        }

        /// <summary>
        /// Recurses into any rectangle fully contained in the current one. The loop keeps going
        /// after a recursion, so the last contained rectangle in array order decides the result.
        /// Equal rectangles are skipped, which keeps a rectangle from recursing into itself.
        /// </summary>
        private static Rectangle GetDeepestRectangle(Rectangle[] rects, Rectangle rectangle)
        {
            var deepestRectangle = rectangle;
            foreach (var item in rects)
            {
                if (item == rectangle)
                    continue;

                if (rectangle.Contains(item))
                {
                    deepestRectangle = GetDeepestRectangle(rects, item);
                }
            }
            return deepestRectangle;
        }


    }
}
