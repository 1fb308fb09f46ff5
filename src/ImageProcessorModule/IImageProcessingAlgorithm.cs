/*
 * Defines the contract for an algorithm that finds an object's bounding rectangle in an Emgu CV
 * BGR byte image.
 */
using Emgu.CV;
using Emgu.CV.Structure;

namespace ImageProcessorModule
{
    public interface IImageProcessingAlgorithm
    {
        string Name { get; }
        string Title { get; }
        string ObjectName { get; }
        System.Drawing.Bitmap TestImage { get; }

        void ResetSettings();
        System.Drawing.Rectangle GetObjectRectangle(Image<Bgr, byte> image);
    }
}
