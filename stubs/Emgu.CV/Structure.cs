// Stand-in for Emgu CV 2.x (Emgu.CV.Structure): the colour types and the detection result inPhoto uses.
using System.Drawing;

namespace Emgu.CV.Structure
{
    /// <summary>A colour type of an image: how many channels a pixel has.</summary>
    public interface IColor
    {
        int Dimension { get; }
    }

    /// <summary>Blue-green-red colour: three channels, stored in that order.</summary>
    public struct Bgr : IColor
    {
        public Bgr(double blue, double green, double red) { Blue = blue; Green = green; Red = red; }
        public double Blue { get; set; }
        public double Green { get; set; }
        public double Red { get; set; }
        public int Dimension => 3;
    }

    /// <summary>Grey level: one channel.</summary>
    public struct Gray : IColor
    {
        public Gray(double intensity) { Intensity = intensity; }
        public double Intensity { get; set; }
        public int Dimension => 1;
    }

    /// <summary>One detected object: its rectangle and how many raw hits were merged into it.</summary>
    public struct MCvAvgComp
    {
        public Rectangle rect;
        public int neighbors;
    }
}
