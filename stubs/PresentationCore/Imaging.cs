// Stand-in for WPF's PresentationCore imaging (System.Windows.Media.Imaging), which Mono lacks.
// WPF is not rebuilt: a decoded file carries no metadata here, so the tags are read as none and nothing is re-encoded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace System.Windows.Media
{
    /// <summary>
    /// Unlike WPF, BitmapDecoder ignores its stream and options and gives one frame whose Metadata,
    /// Thumbnail and ColorContexts are null. BitmapFrame.Create keeps none of its source's pixels.
    /// BitmapEncoder throws NotSupportedException on Create and Save, where WPF returns and writes
    /// an encoder for known containers.
    /// </summary>
    public abstract class ImageMetadata
    {
        public abstract ImageMetadata Clone();
    }

    public class ColorContext
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None = 0,
        PreservePixelFormat = 1
    }

    public enum BitmapCacheOption
    {
        Default = 0,
        OnDemand = 0,
        OnLoad = 1,
        None = 2
    }

    public class BitmapCodecInfo
    {
        public Guid ContainerFormat { get; internal set; }
    }

    public class BitmapSource
    {
    }

    public sealed class BitmapMetadata : ImageMetadata, IEnumerable<string>
    {
        private readonly Dictionary<string, object> queries = new Dictionary<string, object>();

        public object GetQuery(string query)
        {
            object value;
            return queries.TryGetValue(query, out value) ? value : null;
        }

        public override ImageMetadata Clone()
        {
            var clone = new BitmapMetadata();
            foreach (var query in queries)
            {
                clone.queries.Add(query.Key, query.Value);
            }
            return clone;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return queries.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class BitmapFrame : BitmapSource
    {
        public ImageMetadata Metadata { get; private set; }
        public BitmapSource Thumbnail { get; private set; }
        public ReadOnlyCollection<ColorContext> ColorContexts { get; private set; }

        public static BitmapFrame Create(BitmapSource source, BitmapSource thumbnail, BitmapMetadata metadata, ReadOnlyCollection<ColorContext> colorContexts)
        {
            return new BitmapFrame { Metadata = metadata, Thumbnail = thumbnail, ColorContexts = colorContexts };
        }
    }

    public class BitmapDecoder
    {
        private BitmapDecoder()
        {
            CodecInfo = new BitmapCodecInfo();
            Frames = new ReadOnlyCollection<BitmapFrame>(new[] { new BitmapFrame() });
        }

        public BitmapCodecInfo CodecInfo { get; private set; }
        public ReadOnlyCollection<BitmapFrame> Frames { get; private set; }

        /// <summary>One frame without metadata: the stand-in reads no tags.</summary>
        public static BitmapDecoder Create(Stream stream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            return new BitmapDecoder();
        }
    }

    public class BitmapEncoder
    {
        public IList<BitmapFrame> Frames { get; private set; }

        public static BitmapEncoder Create(Guid containerFormat)
        {
            throw new NotSupportedException("WPF imaging is not available: no image is re-encoded with its tags.");
        }

        public void Save(Stream stream)
        {
            throw new NotSupportedException("WPF imaging is not available: no image is re-encoded with its tags.");
        }
    }
}
