// Stand-in for Emgu CV 2.x (Emgu.CV): the two CvInvoke calls inPhoto makes, done in managed code.
// The IntPtr arguments are the Ptr handles of Image, Matrix and ConvolutionKernelF objects.
using System;
using System.Drawing;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        /// <summary>dst = lut[src] for every channel of every pixel in the regions of interest; src may be dst.</summary>
        public static void cvLUT(IntPtr src, IntPtr dst, IntPtr lut)
        {
            var source = UnmanagedObject.FromPtr<IByteImage>(src);
            var target = UnmanagedObject.FromPtr<IByteImage>(dst);
            var table = UnmanagedObject.FromPtr<Matrix<byte>>(lut).Values;
            if (table.Length != 256) throw new ArgumentException("The look-up table needs 256 entries.");
            Check(source, target);
            var p = source.GetPixels();
            for (int i = 0; i < p.Length; i++) p[i] = table[p[i]];
            target.SetPixels(p);
        }

        /// <summary>Convolution (correlation, as OpenCV) with a float kernel, border replicated; src may be dst.</summary>
        public static void cvFilter2D(IntPtr src, IntPtr dst, IntPtr kernel, Point anchor)
        {
            var source = UnmanagedObject.FromPtr<IByteImage>(src);
            var target = UnmanagedObject.FromPtr<IByteImage>(dst);
            var k = UnmanagedObject.FromPtr<ConvolutionKernelF>(kernel).Values;
            Check(source, target);
            var size = source.Size;
            target.SetPixels(ImageOps.Filter(source.GetPixels(), size.Width, size.Height, source.Channels, k, anchor));
        }

        private static void Check(IByteImage src, IByteImage dst)
        {
            if (src.Size != dst.Size || src.Channels != dst.Channels)
                throw new ArgumentException("Source and destination differ in size or channels.");
        }
    }
}
