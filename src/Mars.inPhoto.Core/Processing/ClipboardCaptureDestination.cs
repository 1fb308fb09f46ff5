using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>Puts the image on the clipboard.</summary>
    [ServiceKey(Service = typeof(ICaptureDestination), Key = CaptureDestinationKind.Clipboard)]
    public class ClipboardCaptureDestination : ICaptureDestination, IService
    {
        public CaptureResult Deliver(string imageFilePath)
        {
            // The using block releases the file, which the caller may then delete.
            using (var image = Image.FromFile(imageFilePath))
            {
                // the clipboard keeps its own copy, not tied to the file
                Clipboard.SetImage(new Bitmap(image));
            }
            // Never Failed: a clipboard error surfaces as an exception instead.
            return CaptureResult.Success;
        }
    }
}
