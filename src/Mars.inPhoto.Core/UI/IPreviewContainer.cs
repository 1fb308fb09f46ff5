/*
 * Exposes two sizes: one for preview frames and one for live view.
 */
namespace Mars.inPhoto.Core.UI
{
    using System.Drawing;

    public interface IPreviewContainer
    {
        Size PreviewFrameSize { get; }
        Size LiveViewSize { get; }
    }
}
