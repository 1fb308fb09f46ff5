// Stand-in for the maker's Mars.Common library: resizing maths, drawing and control helpers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Tools
{
    public static class ResizingUtils
    {
        /// <summary>The scale that fits <paramref name="source"/> into <paramref name="target"/> keeping its proportions; 0 for an empty source.</summary>
        public static double CalcScale(Size source, Size target)
        {
            if (source.Width <= 0 || source.Height <= 0)
            {
                return 0;
            }
            return Math.Min((double)target.Width / source.Width, (double)target.Height / source.Height);
        }

        /// <summary>The source scaled to fit into the bounds, centred in them.</summary>
        public static Rectangle StretchTo(Size source, Size bounds)
        {
            var size = source.Scale(CalcScale(source, bounds));
            return new Rectangle((bounds.Width - size.Width) / 2, (bounds.Height - size.Height) / 2, size.Width, size.Height);
        }

        public static bool FillsIn(Size size, Size bounds)
        {
            return size.Width <= bounds.Width && size.Height <= bounds.Height;
        }
    }

    public static class DrawingUtils
    {
        /// <summary>A small cross at the centre of the bounds.</summary>
        public static void DrawSimpleCenter(Graphics graphics, Rectangle bounds, Pen pen)
        {
            var x = bounds.Left + bounds.Width / 2;
            var y = bounds.Top + bounds.Height / 2;
            var arm = Math.Max(3, Math.Min(bounds.Width, bounds.Height) / 20);
            graphics.DrawLine(pen, x - arm, y, x + arm, y);
            graphics.DrawLine(pen, x, y - arm, x, y + arm);
        }
    }

    public static class ControlUtils
    {
        public static void EnableControls(bool enable, params Control[] controls)
        {
            foreach (var control in controls)
            {
                control.Enabled = enable;
            }
        }
    }

    public static class OSVersionUtils
    {
        public static bool IsWin10
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 10; }
        }
    }
}
