/*
 * Lists the outcomes a processing step can report, including the face-not-found and frame-not-fit
 * failures.
 */
namespace ImageProcessorModule
{
    public enum ImageProcessorResult
    {
        Save,
        Skip,
        Cancel,
        FaceNotFound,
        FrameNotFit,
        CloseApp
    }
}
