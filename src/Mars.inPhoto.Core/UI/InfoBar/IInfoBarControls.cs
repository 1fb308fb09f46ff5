/*
 * Exposes four tool strip items showing the status of shot size, preview size, preview scale and
 * battery level.
 */
namespace Mars.inPhoto.Core.UI.InfoBar
{
    using System.Windows.Forms;

    public interface IInfoBarControls
    {
        ToolStripItem ShotSizeStatus { get; }
        ToolStripItem PreviewSizeStatus { get; }
        ToolStripItem PreviewScaleStatus { get; }
        ToolStripItem BatteryLevelStatus { get; }
    }
}
