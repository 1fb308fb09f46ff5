// Stand-in for Emgu CV 2.x (Emgu.CV): Image<TColor, TDepth>, a managed image over Data[row, col, channel].
// Pixel work is implemented for byte depth (the only depth inPhoto uses); other depths only hold data.
// Unlike Emgu, a BGR image stores a fourth, unused channel: Mono's libgdiplus shares pixel memory with a
// Bitmap only in 32 bpp (a 24 bpp Bitmap made over a buffer is a copy that cannot even be drawn on).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    /// <summary>What CvInvoke needs of any byte image: its pixels inside the region of interest.</summary>
    internal interface IByteImage
    {
        int Channels { get; }
        Size Size { get; }
        byte[] GetPixels();
        void SetPixels(byte[] pixels);
    }

    /// <summary>Pins an array for as long as the image or a Bitmap sharing its memory is alive.</summary>
    internal sealed class PinnedArray
    {
        private GCHandle handle;
        public PinnedArray(Array array) { handle = GCHandle.Alloc(array, GCHandleType.Pinned); }
        public IntPtr Address => handle.AddrOfPinnedObject();
        public void Free() { if (handle.IsAllocated) handle.Free(); }
        ~PinnedArray() { Free(); }
        // Keeps the pinned pixels of a shared Bitmap reachable while the Bitmap is.
        public static readonly ConditionalWeakTable<Bitmap, PinnedArray> Owners = new ConditionalWeakTable<Bitmap, PinnedArray>();
    }

    public class Image<TColor, TDepth> : UnmanagedObject, IImage, IByteImage
        where TColor : struct, IColor
        where TDepth : new()
    {
        private static readonly int channels = default(TColor).Dimension;
        private static readonly int stored = channels == 3 ? 4 : channels; // channels kept per pixel in Data
        private readonly TDepth[,,] data;
        private readonly int width, height;
        private Rectangle roi;
        private Bitmap bitmap;
        private PinnedArray pinned;

        public Image(Size size) : this(size.Width, size.Height) { }

        private Image(int width, int height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("An image needs a positive size.");
            this.width = width;
            this.height = height;
            // Columns padded so that every row, and so a Bitmap's stride, is 4-byte aligned.
            data = new TDepth[height, stored % 4 == 0 ? width : (width + 3) & ~3, stored];
            // The unused channel is the Bitmap's X byte: 255, as libgdiplus reads it as alpha when copying.
            if (stored != channels && data is byte[,,] bytes)
            {
                var row = new byte[width * stored];
                for (int i = channels; i < row.Length; i += stored) row[i] = 255;
                for (int y = 0; y < height; y++) Buffer.BlockCopy(row, 0, bytes, y * row.Length, row.Length);
            }
        }

        public Image(Bitmap bmp) : this(bmp.Width, bmp.Height)
        {
            var rect = new Rectangle(0, 0, width, height);
            var locked = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var bgr = new byte[width * height * 3];
                for (int y = 0; y < height; y++)
                    Marshal.Copy(locked.Scan0 + y * locked.Stride, bgr, y * width * 3, width * 3);
                SetPixels(ImageOps.ConvertChannels(bgr, width * height, 3, channels));
            }
            finally { bmp.UnlockBits(locked); }
        }

        /// <summary>The pixels, [row, column, channel] (BGR: 0 blue, 1 green, 2 red, 3 unused); columns past Width are padding.</summary>
        public TDepth[,,] Data => data;

        /// <summary>The region of interest; while set, Size, Copy, Bitmap and the operations work on it.</summary>
        public Rectangle ROI
        {
            get => roi.IsEmpty ? new Rectangle(0, 0, width, height) : roi;
            set => roi = value.IsEmpty ? Rectangle.Empty : Rectangle.Intersect(value, new Rectangle(0, 0, width, height));
        }

        public Size Size => ROI.Size;
        public int Width => Size.Width;
        public int Height => Size.Height;
        public int Rows => Height;
        public int Cols => Width;
        int IByteImage.Channels => channels;

        private byte[,,] Bytes => data as byte[,,] ?? throw new NotSupportedException("Only byte images are supported.");

        /// <summary>The pixels of the region of interest, packed row after row (without the unused channel).</summary>
        internal byte[] GetPixels() => CopyPixels(null);

        /// <summary>Writes packed pixels (of the region's size) into the region of interest.</summary>
        internal void SetPixels(byte[] p) => CopyPixels(p);

        private byte[] CopyPixels(byte[] write)
        {
            var r = ROI;
            var bytes = Bytes;
            int packed = r.Width * channels, stride = data.GetLength(1) * stored;
            var p = write ?? new byte[packed * r.Height];
            var row = stored == channels ? null : new byte[r.Width * stored];
            for (int y = 0; y < r.Height; y++)
            {
                int at = (r.Y + y) * stride + r.X * stored;
                if (row == null)
                {
                    if (write == null) Buffer.BlockCopy(bytes, at, p, y * packed, packed);
                    else Buffer.BlockCopy(p, y * packed, bytes, at, packed);
                    continue;
                }
                Buffer.BlockCopy(bytes, at, row, 0, row.Length);
                for (int x = 0, i = y * packed, j = 0; x < r.Width; x++, j += stored - channels)
                    for (int c = 0; c < channels; c++, i++, j++)
                        if (write == null) p[i] = row[j]; else row[j] = p[i];
                if (write != null) Buffer.BlockCopy(row, 0, bytes, at, row.Length);
            }
            return p;
        }

        byte[] IByteImage.GetPixels() => GetPixels();
        void IByteImage.SetPixels(byte[] p) => SetPixels(p);

        private static Image<TColor, TDepth> FromPixels(byte[] p, int w, int h)
        {
            var img = new Image<TColor, TDepth>(w, h);
            img.SetPixels(p);
            return img;
        }

        /// <summary>A new image holding a copy of the region of interest.</summary>
        public Image<TColor, TDepth> Copy()
        {
            var r = ROI;
            var copy = new Image<TColor, TDepth>(r.Width, r.Height);
            int stride = data.GetLength(1) * stored, copyStride = copy.data.GetLength(1) * stored;
            for (int y = 0; y < r.Height; y++)
                Array.Copy(data, (r.Y + y) * stride + r.X * stored, copy.data, y * copyStride, r.Width * stored);
            return copy;
        }

        /// <summary>A new image holding a copy of all the pixels and the same region of interest.</summary>
        public Image<TColor, TDepth> Clone()
        {
            var clone = new Image<TColor, TDepth>(width, height);
            Array.Copy(data, clone.data, data.Length);
            clone.roi = roi;
            return clone;
        }

        /// <summary>A new image of another colour type (BGR to grey by luminance, grey to BGR by copying).</summary>
        public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>()
            where TOtherColor : struct, IColor
            where TOtherDepth : new()
        {
            var result = new Image<TOtherColor, TOtherDepth>(Size);
            result.ConvertFrom(this);
            return result;
        }

        /// <summary>Fills this image (its region of interest) from a source of the same size, converting the colour.</summary>
        public void ConvertFrom<TSrcColor, TSrcDepth>(Image<TSrcColor, TSrcDepth> srcImage)
            where TSrcColor : struct, IColor
            where TSrcDepth : new()
        {
            if (srcImage.Size != Size) throw new ArgumentException("ConvertFrom needs a source of the same size.");
            IByteImage src = srcImage;
            SetPixels(ImageOps.ConvertChannels(src.GetPixels(), Width * Height, src.Channels, channels));
        }

        public Image<TColor, TDepth> Resize(double scale, INTER interpolationType) =>
            Resize(Math.Max(1, (int)(Width * scale)), Math.Max(1, (int)(Height * scale)), interpolationType);

        /// <summary>Bilinear resize of the region of interest (every interpolation type is done as linear).</summary>
        public Image<TColor, TDepth> Resize(int width, int height, INTER interpolationType) =>
            FromPixels(ImageOps.Resize(GetPixels(), Width, Height, channels, width, height), width, height);

        /// <summary>Box blur of width x height.</summary>
        public Image<TColor, TDepth> SmoothBlur(int width, int height) =>
            FromPixels(ImageOps.BoxBlur(GetPixels(), Width, Height, channels, width, height), Width, Height);

        /// <summary>Canny edges (255 on edges, 0 elsewhere) of the grey level of this image.</summary>
        public Image<Gray, TDepth> Canny(TColor thresh, TColor threshLinking)
        {
            var grey = ImageOps.ConvertChannels(GetPixels(), Width * Height, channels, 1);
            var edges = ImageOps.Canny(grey, Width, Height, FirstValue(thresh), FirstValue(threshLinking));
            var result = new Image<Gray, TDepth>(Size);
            result.SetPixels(edges);
            return result;
        }

        private static double FirstValue(TColor c) => c is Gray g ? g.Intensity : c is Bgr b ? b.Blue : 0;

        /// <summary>Dilation with a 3x3 square, repeated iterations times.</summary>
        public Image<TColor, TDepth> Dilate(int iterations) =>
            FromPixels(ImageOps.Dilate(GetPixels(), Width, Height, channels, iterations), Width, Height);

        /// <summary>
        /// The outer boundaries of the top-level nonzero regions (of the first channel), chained by HNext;
        /// null when there is none. Only bounding rectangles are kept, so the method and type change nothing.
        /// </summary>
        public Contour<Point> FindContours(CHAIN_APPROX_METHOD method, RETR_TYPE type)
        {
            var grey = GetPixels();
            if (channels > 1) grey = ImageOps.ConvertChannels(grey, Width * Height, channels, 1);
            var rects = ImageOps.TopLevelRegions(grey, Width, Height);
            Contour<Point> first = null;
            var offset = ROI.Location;
            for (int i = rects.Count - 1; i >= 0; i--)
            {
                var r = rects[i];
                r.Offset(offset);
                first = new Contour<Point>(r, first);
            }
            return first;
        }

        /// <summary>
        /// Viola-Jones detection on the grey level of the region of interest. As Emgu returns one result per channel,
        /// the result holds the same detections once for every channel.
        /// </summary>
        public MCvAvgComp[][] DetectHaarCascade(HaarCascade haarObj, double scaleFactor, int minNeighbors, HAAR_DETECTION_TYPE flag, Size minSize)
        {
            var grey = ImageOps.ConvertChannels(GetPixels(), Width * Height, channels, 1);
            var found = haarObj.Detect(grey, Width, Height, scaleFactor, minNeighbors, flag, minSize);
            var result = new MCvAvgComp[channels][];
            for (int c = 0; c < channels; c++) result[c] = (MCvAvgComp[])found.Clone();
            return result;
        }

        /// <summary>
        /// A Bitmap over the image's own pixel memory (32 bpp RGB for BGR, 8 bpp grey palette for grey): drawing on it
        /// changes Data and the other way round. With a region of interest set, a Bitmap of a copy of the region.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (!roi.IsEmpty) return Copy().Bitmap;
                if (bitmap != null) return bitmap;
                if (channels != 1 && channels != 3) throw new NotSupportedException("Bitmap needs a grey or BGR image.");
                var bytes = Bytes;
                pinned = new PinnedArray(bytes);
                var format = channels == 3 ? PixelFormat.Format32bppRgb : PixelFormat.Format8bppIndexed;
                bitmap = new Bitmap(width, height, bytes.GetLength(1) * stored, format, pinned.Address);
                if (channels == 1)
                {
                    var palette = bitmap.Palette;
                    for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
                    bitmap.Palette = palette;
                }
                PinnedArray.Owners.Add(bitmap, pinned);
                return bitmap;
            }
        }

        protected override void ReleaseResources()
        {
            bitmap?.Dispose();
            bitmap = null;
            pinned?.Free();
            pinned = null;
        }
    }
}
