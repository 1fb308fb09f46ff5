// Stand-in for Emgu CV 2.x (Emgu.CV): the base of the "native" objects and the small types around them.
// There is no native code here: Ptr is a GCHandle to the object itself, which CvInvoke turns back into it.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Emgu.CV
{
    /// <summary>Base of Image, Matrix, ConvolutionKernelF and HaarCascade: an object that can be passed as an IntPtr.</summary>
    public abstract class UnmanagedObject : IDisposable
    {
        // A weak handle, made on first use: it names the object without keeping an undisposed one alive.
        private GCHandle handle;

        public IntPtr Ptr
        {
            get
            {
                if (!handle.IsAllocated) handle = GCHandle.Alloc(this, GCHandleType.Weak);
                return GCHandle.ToIntPtr(handle);
            }
        }

        public static implicit operator IntPtr(UnmanagedObject obj) => obj == null ? IntPtr.Zero : obj.Ptr;

        /// <summary>The object a Ptr stands for (what CvInvoke receives).</summary>
        internal static T FromPtr<T>(IntPtr ptr) where T : class
        {
            if (ptr == IntPtr.Zero) throw new ArgumentNullException(nameof(ptr));
            return GCHandle.FromIntPtr(ptr).Target as T
                ?? throw new ArgumentException("The pointer does not name a " + typeof(T).Name + ".");
        }

        /// <summary>Releases what the derived object holds (pinned pixels, bitmaps).</summary>
        protected virtual void ReleaseResources() { }

        public void Dispose()
        {
            ReleaseResources();
            if (handle.IsAllocated) handle.Free();
            GC.SuppressFinalize(this);
        }

        ~UnmanagedObject()
        {
            if (handle.IsAllocated) handle.Free();
        }
    }

    /// <summary>What an image box can show.</summary>
    public interface IImage : IDisposable
    {
        Size Size { get; }
        Bitmap Bitmap { get; }
    }

    /// <summary>A one-row matrix (inPhoto uses it as a 256-entry look-up table for cvLUT).</summary>
    public class Matrix<TDepth> : UnmanagedObject where TDepth : new()
    {
        internal readonly TDepth[] Values;

        public Matrix(TDepth[] data)
        {
            Values = (TDepth[])data.Clone();
        }
    }

    /// <summary>A float convolution kernel with its anchor, for cvFilter2D.</summary>
    public class ConvolutionKernelF : UnmanagedObject
    {
        internal readonly float[,] Values;

        public ConvolutionKernelF(float[,] kernel, Point center)
        {
            Values = (float[,])kernel.Clone();
            Center = center;
        }

        public Point Center { get; }
    }

    /// <summary>A top-level contour found by Image.FindContours: its bounding rectangle and the next one.</summary>
    public class Contour<T>
    {
        internal Contour(Rectangle boundingRectangle, Contour<T> next)
        {
            BoundingRectangle = boundingRectangle;
            HNext = next;
        }

        public Rectangle BoundingRectangle { get; }

        /// <summary>The next contour on the same level, null after the last.</summary>
        public Contour<T> HNext { get; }
    }
}
