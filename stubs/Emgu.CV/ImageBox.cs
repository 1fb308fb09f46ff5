// Stand-in for Emgu CV 2.x (Emgu.CV.UI): ImageBox, a PictureBox that shows an IImage.
using System.Drawing;
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        public enum FunctionalModeOption { Minimum, RightClickMenu, PanAndZoom, Everything }

        private IImage image;

        // A focusable box (as Emgu's): a click gives it the focus, and the arrow keys reach the form's key handlers.
        public ImageBox()
        {
            SetStyle(ControlStyles.Selectable, true);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>Only stored: the box offers no menu, panning or zooming in any mode.</summary>
        public FunctionalModeOption FunctionalMode { get; set; } = FunctionalModeOption.Everything;

        /// <summary>
        /// The image shown. The box displays a copy of its bitmap, so the caller may change or dispose the image
        /// right after setting it; null clears the picture.
        /// </summary>
        public new IImage Image
        {
            get => image;
            set
            {
                image = value;
                var old = base.Image;
                base.Image = value == null ? null : new Bitmap(value.Bitmap);
                old?.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var old = base.Image;
                base.Image = null;
                old?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
