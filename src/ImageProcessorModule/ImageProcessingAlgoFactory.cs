/*
 * Picks the image-processing algorithm named in the settings from a fixed set built once per
 * process. The face algorithm is always included, and the object algorithm is added only in
 * capture mode.
 */
using System.Collections.Generic;
using System.Linq;
using Mars.Common;

namespace ImageProcessorModule
{
    class ImageProcessingAlgoFactory
    {
        static readonly IImageProcessingAlgorithm defaultAlgorithm = new IDImageProcessing();

        static readonly IImageProcessingAlgorithm[] knownAlgorithms;

        static ImageProcessingAlgoFactory()
        {
            var algorithms = new List<IImageProcessingAlgorithm> {new IDImageProcessing()};
            // ObjectImageProcessing can be chosen only when AppInfo.IsCapture is true at type
            // initialisation.
            if (AppInfo.IsCapture)
            {
                algorithms.Add(new ObjectImageProcessing());
            }
            knownAlgorithms = algorithms.ToArray();
        }

        public static IImageProcessingAlgorithm Create()
        {
            var imageProcessing = knownAlgorithms.FirstOrDefault(e => e.Name == Properties.Settings.Default.ImageProcessingType);
            // An unknown or unavailable name falls back to a separate shared IDImageProcessing
            // instance.
            return imageProcessing ?? defaultAlgorithm;
        }
    }
}
