/*
 * An overlay whose drawing is delegated entirely to DrawingUtils.DrawSimpleCenter, using the
 * item's pen inside the base class's lock.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay
{
    using Mars.Common.Tools;

    internal class SimpleCentreCrossHair : OverlayItem
    {
        public SimpleCentreCrossHair()
            : base(Properties.Resources.SimpleCentreCrossHair)
        {
        }

        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            DrawingUtils.DrawSimpleCenter(graphics, bounds, Pen);
        }
    }
}
