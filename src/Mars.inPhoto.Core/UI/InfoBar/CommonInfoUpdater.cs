/*
 * Refreshes the status-bar items for shot size, preview size and preview scale from the preview
 * container's frame and live-view sizes. Update calls the three steps in order, and each step
 * recomputes the sizes it needs. When the controller reports no connected camera, every size is
 * Size.Empty. The item text is then formatted with an empty string, and the tooltips show the
 * no-camera message instead.
 */
namespace Mars.inPhoto.Core.UI.InfoBar
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Mars.Common.Logging;
    using Mars.Common.Tools;
    using Mars.inPhoto.Core.Properties;

    [ServiceMeta(RegisterSelf = true)]
    public class CommonInfoUpdater : IService
    {
        private readonly IInfoBarControls infoBar;
        private readonly IPreviewContainer preview;
        private readonly IApplicationController controller;

        public CommonInfoUpdater(IInfoBarControls infoBar, IPreviewContainer preview, IApplicationController controller)
        {
            this.infoBar = infoBar;
            this.preview = preview;
            this.controller = controller;
        }

        public void Update()
        {
            ShowShotSize();
            ShowPreviewSize();
            ShowPreviewScale();
        }

        private Size GetShotSize()
        {
            return controller.IsCameraConnected ? preview.PreviewFrameSize : Size.Empty;
        }

        private void ShowShotSize()
        {
            var shotSize = GetShotSize();
            ShowSizeInStatus(infoBar.ShotSizeStatus, shotSize, Resources.StatusBar_ShotSize, Resources.StatusBar_ShotSizeToolTip);
        }

        private Size GetPreviewSize()
        {
            // The preview size is the camera frame size stretched into the live-view area by
            // ResizingUtils.StretchTo. Without a camera it stays Size.Empty.
            return controller.IsCameraConnected ? ResizingUtils.StretchTo(preview.PreviewFrameSize, preview.LiveViewSize).Size : Size.Empty;
        }

        private void ShowPreviewSize()
        {
            // Errors while computing or showing the preview size are logged and swallowed, so
            // Update still goes on to ShowPreviewScale.
            try
            {
                var previewSize = GetPreviewSize();
                ShowSizeInStatus(infoBar.PreviewSizeStatus, previewSize, Resources.StatusBar_PreviewSize, Resources.StatusBar_PreviewSizeToolTip);
            }
            catch (Exception e)
            {
                var message = string.Format("Error in ShowPreviewSize(): {0}", e);
                Log.Error(message);
            }
        }

        private static void ShowSizeInStatus(ToolStripItem item, Size size, string itemText, string tooltipText)
        {
            var sizeString = SizeToUiString(size);
            item.Text = string.Format(itemText, sizeString);
            // An empty size string means no camera, so the tooltip falls back to the no-camera
            // text rather than a formatted size.
            item.ToolTipText = sizeString.IsNullOrEmpty() ? Resources.Status_NoCamera : string.Format(tooltipText, sizeString);
        }

        private static string SizeToUiString(Size size)
        {
            // Formats as width x height, for example 1920x1080. An empty size gives an empty
            // string, which ShowSizeInStatus tests for.
            return !size.IsEmpty ? string.Format("{0}x{1}", size.Width, size.Height) : string.Empty;
        }

        private void ShowPreviewScale()
        {
            // Turns the scale ratio into a whole percentage, for example 0.5 × 100 = 50, and 0.333
            // becomes 33 after rounding.
            var scale = (int)Math.Round(ResizingUtils.CalcScale(GetShotSize(), GetPreviewSize()) * 100);
            infoBar.PreviewScaleStatus.Text = string.Format(Resources.StatusBar_PreviewScale, scale);
            var tooltiptext = controller.IsCameraConnected ? string.Format(Resources.StatusBar_PreviewScaleToolTip, scale) : Resources.Status_NoCamera;
            infoBar.PreviewScaleStatus.ToolTipText = tooltiptext;
        }
    }
}
