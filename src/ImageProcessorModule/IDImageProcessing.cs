/*
 * Plugs the face-based object finder into the IImageProcessingAlgorithm contract. It supplies the
 * name, title, object label and test image from resources, and resets its own framing settings.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;

namespace ImageProcessorModule
{
    public class IDImageProcessing : IImageProcessingAlgorithm
    {
        /// <summary>
        /// The factory compares this name with the ImageProcessingType setting to choose an
        /// algorithm.
        /// </summary>
        public const string AlgorithmName = "IDImageProcessing";

        public string Name { get { return AlgorithmName; } }

        public string Title { get { return Properties.Resources.IDImageProcessing_Title; } }

        public string ObjectName { get { return Properties.Resources.ObjectName_Face; } }

        public Bitmap TestImage { get { return Properties.Resources.IDTestImage; } }

        public void ResetSettings()
        {
            // Writes default crop ratio, offsets and zoom into the in-memory settings object. This
            // method does not save them.
            Properties.Settings.Default.WidthRatio = 3;
            Properties.Settings.Default.HeightRatio = 4;
            Properties.Settings.Default.HorizontalOffsetV2 = 50;
            Properties.Settings.Default.VerticalOffsetV2 = 40;
            Properties.Settings.Default.ZoomV2 = 40;
        }

        public Rectangle GetObjectRectangle(Image<Bgr, byte> image)
        {
            return IDObjectFinder.GetObjectRectangle(image);
        }

        public override string ToString()
        {
            return Properties.Resources.IDImageProcessing_Description;
        }
    }
}
