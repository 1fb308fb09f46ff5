/*
 * An overlay that draws evenly spaced vertical and horizontal lines across the bounds. A count of
 * zero or less skips that direction entirely.
 */
namespace Mars.inPhoto.Core.Overlay
{
    using System.Drawing;

    internal class Grid : OverlayItem
    {
        private readonly int verticalLineCount;
        private readonly int horizontalLineCount;

        /// <summary>
        /// The counts are interior lines, not cells, so 2 lines make 3 bands.
        /// </summary>
        public Grid(string title, int vertLines, int horzLines)
            : base(title)
        {
            verticalLineCount = vertLines;
            horizontalLineCount = horzLines;
        }

        protected override void InternalDraw(Graphics graphics, Rectangle bounds)
        {
            if (verticalLineCount > 0)
            {
                // Vertical lines
                float vertSpacing = (float)bounds.Width / (verticalLineCount + 1);
                float vertStart = bounds.Left + vertSpacing;
                for (int vertLine = 0; vertLine < verticalLineCount; ++vertLine)
                {
                    // Bottom lies one past the last pixel row, so the line ends at Bottom - 1 to
                    // stay inside the rectangle.
                    graphics.DrawLine(Pen, vertStart, bounds.Top, vertStart, bounds.Bottom -1);
                    vertStart += vertSpacing;
                }
            }

            if (horizontalLineCount > 0)
            {
                // Horizontal lines
                float horizSpacing = (float)bounds.Height / (horizontalLineCount + 1);
                float horizStart = bounds.Top + horizSpacing;
                for (int horzLine = 0; horzLine < horizontalLineCount; ++horzLine)
                {
                    graphics.DrawLine(Pen, bounds.Left, horizStart, bounds.Right - 1, horizStart);
                    horizStart += horizSpacing;
                }
            }
        }
    }
}
