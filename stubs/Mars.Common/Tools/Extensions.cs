// Stand-in for the maker's Mars.Common library: small extensions of strings and geometry.
using System;
using System.Drawing;

namespace Mars.Common.Tools
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }

    public static class GeometryExtensions
    {
        public static Size Scale(this Size size, double scale)
        {
            return new Size((int)Math.Round(size.Width * scale), (int)Math.Round(size.Height * scale));
        }

        public static long Area(this Rectangle rectangle)
        {
            return (long)rectangle.Width * rectangle.Height;
        }

        public static long Area(this Size size)
        {
            return (long)size.Width * size.Height;
        }
    }
}
