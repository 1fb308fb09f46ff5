// Stand-in for the ExifUtils library: writes the EXIF properties inPhoto sets onto a System.Drawing image.
// Host limit: Mono's libgdiplus keeps property items only on images decoded from a file and does not write them into saved JPEGs.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Text;

namespace ExifUtils
{
    public struct Rational<T> where T : IConvertible
    {
        public Rational(T numerator, T denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public T Numerator { get; private set; }
        public T Denominator { get; private set; }
    }
}

namespace ExifUtils.Exif
{
    public enum ExifTag
    {
        XResolution = 0x011A,
        YResolution = 0x011B,
        ResolutionUnit = 0x0128,
        Software = 0x0131
    }

    public enum ExifType
    {
        Unknown = 0,
        Byte = 1,
        Ascii = 2,
        UInt16 = 3,
        UInt32 = 4,
        URational = 5
    }

    public static class TagValues
    {
        public enum ExifTagResolutionUnit : ushort
        {
            Unknown = 1,
            Inch = 2,
            Centimeter = 3
        }
    }

    public class ExifProperty
    {
        public ExifProperty(ExifTag tag, object value)
        {
            Tag = tag;
            Value = value;
            Type = value is Enum ? ExifType.UInt16 : value is string ? ExifType.Ascii : ExifType.Unknown;
        }

        public ExifTag Tag { get; private set; }
        public object Value { get; private set; }
        public ExifType Type { get; set; }
    }
}

namespace ExifUtils.Exif.IO
{
    public static class ExifWriter
    {
        public static void AddExifData(Image image, ExifProperty property)
        {
            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
            item.Id = (int)property.Tag;
            item.Type = (short)property.Type;
            item.Value = Encode(property);
            item.Len = item.Value.Length;
            image.SetPropertyItem(item);
        }

        private static byte[] Encode(ExifProperty property)
        {
            switch (property.Type)
            {
                case ExifType.Ascii:
                    return Encoding.ASCII.GetBytes(property.Value + "\0");
                case ExifType.UInt16:
                    return BitConverter.GetBytes(Convert.ToUInt16(property.Value));
                case ExifType.UInt32:
                    return BitConverter.GetBytes(Convert.ToUInt32(property.Value));
                case ExifType.URational:
                    var rational = (Rational<int>)property.Value;
                    var bytes = new byte[8];
                    BitConverter.GetBytes((uint)rational.Numerator).CopyTo(bytes, 0);
                    BitConverter.GetBytes((uint)rational.Denominator).CopyTo(bytes, 4);
                    return bytes;
                default:
                    throw new NotSupportedException("EXIF type " + property.Type);
            }
        }
    }
}
