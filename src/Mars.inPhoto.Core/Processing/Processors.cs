using System.Drawing;
using System.Drawing.Drawing2D;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processors;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Decides whether the rotation is applied to the kept full-size frame (Always) or only to
    /// copies and previews taken from it (OnDemand).
    /// </summary>
    public enum ProcessorMode
    {
        /// <summary>Applied to every full-size frame.</summary>
        Always,

        /// <summary>Applied to the preview, and to a full-size frame only when it is asked for.</summary>
        OnDemand
    }

    /// <summary>Turns frames by the <see cref="Rotation"/> setting.</summary>
    public class RotateProcessor
    {
        public ProcessorMode Mode { get; set; }
        public Rotation Rotation { get; set; }

        /// <summary>
        /// True only for quarter turns, where width and height trade places.
        /// </summary>
        public bool SwapsSides
        {
            get { return Rotation == Rotation.Right || Rotation == Rotation.Left; }
        }

        /// <summary>
        /// The size a frame of this size has once turned: 640x480 becomes 480x640 on a quarter
        /// turn, and is unchanged for None or UpsideDown.
        /// </summary>
        public Size Apply(Size size)
        {
            return SwapsSides ? new Size(size.Height, size.Width) : size;
        }

        /// <summary>Turns the frame in place.</summary>
        public Bitmap Process(Bitmap frame)
        {
            // None matches no case, so the frame comes back untouched.
            switch (Rotation)
            {
                case Rotation.Right:
                    frame.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case Rotation.UpsideDown:
                    frame.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case Rotation.Left:
                    frame.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
            return frame;
        }
    }

    /// <summary>Scales frames down or up to fit <see cref="TargetSize"/>.</summary>
    public class ResizingProcessor
    {
        public Size TargetSize { get; set; }

        /// <summary>A new bitmap of the frame fitted into the bounds (the frame's own size when the bounds are empty).</summary>
        public static Bitmap Fit(Bitmap frame, Size bounds)
        {
            // A zero or negative bound on either side means no scaling. StretchTo is only asked
            // when both bounds are positive.
            var size = bounds.Width <= 0 || bounds.Height <= 0 ? frame.Size : ResizingUtils.StretchTo(frame.Size, bounds).Size;
            // 32 bpp ARGB: libgdiplus corrupts its heap when it turns a 24 or 32 bpp RGB bitmap that was drawn on
            var result = new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.Bilinear;
                graphics.DrawImage(frame, 0, 0, result.Width, result.Height);
            }
            return result;
        }
    }

    /// <summary>A value that may be missing.</summary>
    public class LastResult<T> where T : class
    {
        /// <summary>
        /// Null is allowed; it is how "no frame yet" is told apart.
        /// </summary>
        public LastResult(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        /// <summary>
        /// True when built with null, as GetLastResult does before the first frame.
        /// </summary>
        public bool IsNothing
        {
            get { return Value == null; }
        }
    }
}
