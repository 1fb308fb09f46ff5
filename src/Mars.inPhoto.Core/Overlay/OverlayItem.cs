/*
 * The base class for overlays. It holds a title, which ToString returns so that list boxes display
 * it, and a pen whose colour is the item's Color. Draw and the Color setter take the same lock, so
 * the pen colour cannot change while InternalDraw is using it. Subclasses implement only
 * InternalDraw, which always runs under that lock.
 */
namespace Mars.inPhoto.Core.Overlay
{
    using System.Drawing;

    /// <summary>
    /// Base class for all overlay items which can be drawn on top of the live feed.
    /// </summary>
    internal abstract class OverlayItem
    {
        protected OverlayItem(string title)
        {
            Title = title;
            // Each item starts light gray until Color is set.
            Pen = new Pen(Color.LightGray);
            LockObj = new object();
        }

        protected Pen Pen { get; private set; }

        private object LockObj { get; set; }

        public string Title { get; private set; }

        public Color Color
        {
            get { return Pen.Color; }
            set
            {
                lock (LockObj)
                {
                    Pen.Color = value;
                }
            }
        }

        public override string ToString()
        {
            return Title;
        }

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            lock (LockObj)
            {
                InternalDraw(graphics, bounds);
            }
        }

        protected abstract void InternalDraw(Graphics graphics, Rectangle bounds);

        /// <summary>
        /// Represents no overlay item at all.
        /// </summary>
        internal class None : OverlayItem
        {
            public None()
                : base(Properties.Resources.NoneOverlay)
            {
            }

            /// <summary>
            /// Draws nothing, so choosing None hides that overlay layer.
            /// </summary>
            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
            }
        }
    }
}
