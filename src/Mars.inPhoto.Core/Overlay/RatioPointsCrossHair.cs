/*
 * Draws five small plus-shaped crosses, each CrossHairSize pixels across. Four sit where the lines
 * dividing the bounds into thirds meet, and one sits at the centre.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay
{
    internal class RatioPointsCrossHair : OverlayItem
    {
        private const float CrossHairSize = 15;

        public RatioPointsCrossHair()
            : base(Properties.Resources.RatioPointsCrossHair)
        {
        }

        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            // For bounds 0,0,300,150 the crosses fall at x = 100, 200 and 150 (centre), and at y =
            // 50, 100 and 75 (centre).
            var leftRatioX = bounds.Left + (bounds.Width / 3f);
            var rightRatioX = bounds.Right - (bounds.Width /3f);
            var centreX = bounds.Left + (bounds.Width / 2f);

            var topRatioY = bounds.Top + (bounds.Height / 3f);
            var bottomRatioY = bounds.Bottom - (bounds.Height / 3f);
            var centreY = bounds.Top + (bounds.Height / 2f);

            DrawCross(graphics, leftRatioX, topRatioY);
            DrawCross(graphics, rightRatioX, topRatioY);
            DrawCross(graphics, leftRatioX, bottomRatioY);
            DrawCross(graphics, rightRatioX, bottomRatioY);
            DrawCross(graphics, centreX, centreY);
        }

        /// <summary>
        /// Each cross is one horizontal and one vertical segment, 15 pixels long and centred on the
        /// point. At (100,50), for example, the horizontal segment runs from 92.5 to 107.5.
        /// </summary>
        private void DrawCross(Graphics graphics, float centerX, float centerY)
        {
            float leftEnd = centerX - CrossHairSize / 2;
            float rightStart = centerX + CrossHairSize / 2;

            float topEnd = centerY - CrossHairSize / 2;
            float bottomStart = centerY + CrossHairSize / 2;

            graphics.DrawLine(Pen, leftEnd, centerY, rightStart, centerY);
            graphics.DrawLine(Pen, centerX, topEnd, centerX, bottomStart);
        }
    }
}
