namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Methods for easier working with <see cref="CaptureResult"/>
    /// </summary>
    public static class CaptureResultExtensions
    {
        /// <summary>
        /// Check, if capture is successful
        /// </summary>
        /// <param name="result">Capture result</param>
        /// <returns>True if capture is successful</returns>
        public static bool IsSuccessful(this CaptureResult result)
        {
            // Every CaptureResult value other than Success counts as unsuccessful.
            return result == CaptureResult.Success;
        }
    }
}
