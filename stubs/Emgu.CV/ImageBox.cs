// Stand-in for Emgu CV 2.x (Emgu.CV.UI): ImageBox, a PictureBox that shows an IImage.
using System.Drawing;
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    public class ImageBox : PictureBox
    {
        public enum FunctionalModeOption { Minimum, RightClickMenu, PanAndZoom, Everything }

        private IImage image;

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
