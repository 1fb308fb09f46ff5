/*
 * Describes the general-object processing algorithm. Its name is a constant, while its title,
 * object label, test image and description come from Resources. ResetSettings writes crop defaults
 * into Settings.Default without saving them. GetObjectRectangle delegates detection to
 * BoundingBox.FindObject.
 */
using System.Drawing;

using Emgu.CV;
using Emgu.CV.Structure;
using ImageProcessorModule.Properties;

namespace ImageProcessorModule
{
    public class ObjectImageProcessing : IImageProcessingAlgorithm
    {
        public const string AlgorithmName = "ObjectImageProcessing";

        public string Name
        {
            get
            {
                return AlgorithmName;
            }
        }

        public string Title
        {
            get
            {
                return Resources.ObjectImageProcessing_Title;
            }
        }

        public string ObjectName
        {
            get
            {
                return Resources.ObjectName_Object;
            }
        }

        public Bitmap TestImage
        {
            get
            {
                return Resources.ObjectFindTestImage;
            }
        }

        /// <summary>
        /// Sets a 1:1 ratio, offsets of 50 and zoom 80. These differ from the designer defaults of
        /// 3:4, vertical offset 40 and zoom 40, so resetting does not restore those defaults.
        /// </summary>
        public void ResetSettings()
        {
            Settings.Default.WidthRatio = 1;
            Settings.Default.HeightRatio = 1;

            Settings.Default.HorizontalOffsetV2 = 50;
            Settings.Default.VerticalOffsetV2 = 50;

            Settings.Default.ZoomV2 = 80;
        }

        public Rectangle GetObjectRectangle(Image<Bgr, byte> image)
        {
            return BoundingBox.FindObject(image);
        }

        public override string ToString()
        {
            return Resources.ObjectImageProcessing_Description;
        }
    }
}
