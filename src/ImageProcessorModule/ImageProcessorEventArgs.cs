/*
 * Event data carrying an ImageProcessor, which InstantProcessImage's handler reads in order to
 * call SaveSettings.
 */
using System;

namespace ImageProcessorModule
{
    public class ImageProcessorEventArgs: EventArgs
    {
        public ImageProcessor ImageProcessor { get; private set; }

        public ImageProcessorEventArgs(ImageProcessor imageProcessor)
        {
            ImageProcessor = imageProcessor;
        }
    }
}
