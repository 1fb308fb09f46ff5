using Autofac.Features.Indexed;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class CoreMainFormPresenterBase
    {
        public IIndex<CaptureDestinationKind, ICaptureDestination> CaptureDestinations { get; set; }

        /// <summary>A TWAIN source is connected and waits for an image.</summary>
        protected bool IsTwainMode
        {
            get { return false; }
        }

        public void CaptureToTwain()
        {
            Capture(CaptureDestinationKind.Twain);
        }

        public void CaptureToFile()
        {
            Capture(CaptureDestinationKind.File);
        }

        public void CaptureToClipboard()
        {
            Capture(CaptureDestinationKind.Clipboard);
        }

        protected void CaptureInCurrentMode()
        {
            if (IsTwainMode)
            {
                CaptureToTwain();
            }
            else
            {
                CaptureToFile();
            }
        }

        private void Capture(CaptureDestinationKind kind)
        {
            if (IsCaptureEnabled)
            {
                CaptureImage(CaptureDestinations[kind]);
            }
        }

        protected void OnCaptureCompleted(CaptureResult result)
        {
            OnCaptureAfter();
            if (result == CaptureResult.CloseApp)
            {
                CloseMainForm();
            }
        }
    }
}
