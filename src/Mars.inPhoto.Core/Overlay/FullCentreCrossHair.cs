/*
 * Draws a crosshair as four lines, each running from one edge of the bounds toward the centre. A
 * square gap of CrossHairSize pixels is left around the centre point.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay
{
    internal class FullCentreCrossHair : OverlayItem
    {
        private const float CrossHairSize = 15;

        public FullCentreCrossHair()
            : base(Properties.Resources.FullCentreCrossHair)
        {
        }

        /// <summary>
        /// For bounds 0,0,100,100 the centre is 50 and the gap spans 42.5 to 57.5. The horizontal
        /// segments are therefore 0 to 42.5 and 57.5 to 100.
        /// </summary>
        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            var centreX = bounds.Left + (bounds.Width / 2f);
            var leftEnd = centreX - CrossHairSize / 2;
            var rightStart = centreX + CrossHairSize / 2;

            var centreY = bounds.Top + (bounds.Height / 2f);
            var topEnd = centreY - CrossHairSize / 2;
            var bottomStart = centreY + CrossHairSize / 2;

            graphics.DrawLine(Pen, bounds.Left, centreY, leftEnd, centreY);
            graphics.DrawLine(Pen, rightStart, centreY, bounds.Right, centreY);
            graphics.DrawLine(Pen, centreX, bounds.Top, centreX, topEnd);
            graphics.DrawLine(Pen, centreX, bottomStart, centreX, bounds.Bottom);
        }   
    }
}
