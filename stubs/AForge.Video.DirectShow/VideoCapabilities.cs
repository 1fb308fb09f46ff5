// Stand-in for AForge.NET's VideoCapabilities (one frame format a camera offers), plus the FindBy lookup inPhoto's Camera calls.
using System.Drawing;
using System.Linq;

namespace AForge.Video.DirectShow
{
    /// <summary>A frame format, compared by value.</summary>
    public class VideoCapabilities
    {
        internal VideoCapabilities(Size frameSize, int frameRate, int bitCount)
        {
            FrameSize = frameSize;
            AverageFrameRate = frameRate;
            MaximumFrameRate = frameRate;
            BitCount = bitCount;
        }

        public Size FrameSize { get; }
        public int AverageFrameRate { get; }
        public int MaximumFrameRate { get; }
        public int BitCount { get; }

        public override bool Equals(object obj) =>
            obj is VideoCapabilities other && FrameSize == other.FrameSize && AverageFrameRate == other.AverageFrameRate
            && MaximumFrameRate == other.MaximumFrameRate && BitCount == other.BitCount;

        public override int GetHashCode() => (FrameSize.GetHashCode() * 31 + AverageFrameRate) * 31 + BitCount;

        public static bool operator ==(VideoCapabilities a, VideoCapabilities b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(VideoCapabilities a, VideoCapabilities b) => !(a == b);
    }

    public static class VideoCapabilitiesExtensions
    {
        /// <summary>The capability with that frame size, or null.</summary>
        public static VideoCapabilities FindBy(this VideoCapabilities[] capabilities, Size frameSize) =>
            capabilities?.FirstOrDefault(c => c.FrameSize == frameSize);
    }
}
