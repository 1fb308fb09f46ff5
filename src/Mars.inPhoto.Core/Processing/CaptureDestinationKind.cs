namespace Mars.inPhoto.Core.Processing
{
    /// <summary>The key a capture destination is registered under.</summary>
    public enum CaptureDestinationKind
    {
        /// <summary>
        /// Destination classes name their member in ServiceKey.
        /// </summary>
        File,
        Clipboard,
        Twain
    }
}
