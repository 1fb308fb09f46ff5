namespace Mars.inPhoto.Core.Processing
{
    /// <summary>How a capture ended.</summary>
    public enum CaptureResult
    {
        /// <summary>The image reached its destination.</summary>
        Success,

        /// <summary>The processing window skipped the image: nothing was saved.</summary>
        Skipped,

        /// <summary>The user went back to the live view: nothing was saved.</summary>
        Cancelled,

        /// <summary>The processing window closed the program: nothing was saved.</summary>
        CloseApp,

        /// <summary>The destination could not take the image.</summary>
        Failed
    }

    /// <summary>Where a captured (and processed) image goes.</summary>
    public interface ICaptureDestination
    {
        /// <summary>Delivers the image file; the file is the caller's and may be deleted afterwards.</summary>
        CaptureResult Deliver(string imageFilePath);
    }
}
