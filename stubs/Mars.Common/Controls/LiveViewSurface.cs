// Stand-in for the maker's Mars.Common library: the surface that shows the live view frames with an overlay on top.
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;

namespace Mars.Common.Controls
{
    public delegate void DrawOverlay(Graphics graphics, Rectangle bounds);

    public interface IHasOverlay
    {
        void SetOverlay(DrawOverlay overlay);
    }

    public class LiveViewSurface : Control, IHasOverlay
    {
        private Bitmap image;
        private DrawOverlay overlay;

        public LiveViewSurface()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>When set, the surface takes the size of each image shown.</summary>
        public bool IsAutoresizable { get; set; }

        public Bitmap Image
        {
            get { return image; }
            set
            {
                image = value;
                if (IsAutoresizable && value != null)
                {
                    Size = value.Size;
                }
                Invalidate();
            }
        }

        public void SetOverlay(DrawOverlay overlay)
        {
            this.overlay = overlay;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var current = image;
            if (current == null)
            {
                return;
            }
            // the frame's owner releases it under the same lock, never while it is painted
            lock (current)
            {
                try
                {
                    var bounds = ResizingUtils.StretchTo(current.Size, ClientSize);
                    e.Graphics.DrawImage(current, bounds);
                    if (overlay != null)
                    {
                        overlay(e.Graphics, bounds);
                    }
                }
                catch (ArgumentException)
                {
                    // the frame was released while it waited to be painted: the next one follows
                }
            }
        }
    }
}
