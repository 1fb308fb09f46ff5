using System;
using System.Drawing;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>The capture commands of the main window.</summary>
    public interface ICaptureCommandsHandler
    {
        void CaptureToTwain();
        void CaptureToFile();
        void CaptureToClipboard();
    }

    public interface ICameraSelector
    {
        void SelectCamera();
    }

    /// <summary>The device's camera settings tool window.</summary>
    public interface ICameraSettingsUI
    {
        IObservable<bool> FormVisible { get; }
        void Show();
        void Close();
        void SetVisible(bool visible);
        void SetLocked(bool locked);
    }

    /// <summary>The separate window with the live view and the last captured image.</summary>
    public interface IPreviewWindow
    {
        /// <summary>
        /// PreviewWindow emits on every show and hide; subscribers get the current state at once.
        /// </summary>
        IObservable<bool> IsVisible { get; }
        void SetVisible(bool visible);
        /// <summary>
        /// Ignored while the window is hidden.
        /// </summary>
        void ShowImage(Bitmap image);
    }
}
