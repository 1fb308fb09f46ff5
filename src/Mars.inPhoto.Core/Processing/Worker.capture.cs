/*
 * Runs a captured file through the optional image processing step before it is delivered. When
 * EnableImageProcessing is on, the processor's window mode comes from the settings, and a Skip,
 * Cancel or CloseApp result each end the capture with the matching CaptureResult instead of
 * delivering. Any other processor result, or processing being off, hands the same path on to the
 * destination.
 */
using ImageProcessorModule;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    public partial class Worker
    {
        /// <summary>
        /// Processes a captured image file as the options say, then hands it to the destination.
        /// </summary>
        public CaptureResult ProcessCaptured(string imageFilePath, ICaptureDestination destination)
        {
            if (Settings.Default.EnableImageProcessing)
            {
                var mode = (ImageProcessorMode)Settings.Default.ProcessingWindowMode;
                switch (ImageProcessor.InstantProcessImage(imageFilePath, null, mode, true))
                {
                    case ImageProcessorResult.Skip:
                        return CaptureResult.Skipped;
                    case ImageProcessorResult.Cancel:
                        return CaptureResult.Cancelled;
                    case ImageProcessorResult.CloseApp:
                        return CaptureResult.CloseApp;
                }
            }
            return destination.Deliver(imageFilePath);
        }
    }
}
