// Stand-in for AForge.NET's DirectShow device listing: each picture (*.jpg, *.png, *.bmp) in the folder named by INPHOTO_CAMERAS is a camera.
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>DirectShow's CLSID_VideoInputDeviceCategory; the only category listed here.</summary>
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    /// <summary>One camera: name = picture file name without extension, moniker = its full path.</summary>
    public class FilterInfo
    {
        internal FilterInfo(string path)
        {
            MonikerString = Path.GetFullPath(path);
            Name = Path.GetFileNameWithoutExtension(path);
        }

        public string Name { get; }
        public string MonikerString { get; }

        /// <summary>Checks that the camera is still there. There is no COM filter object, so this returns null;
        /// a missing picture file throws <see cref="FileNotFoundException"/> (an <see cref="IOException"/>).</summary>
        public static object CreateFilter(string filterMoniker)
        {
            if (!File.Exists(filterMoniker))
                throw new FileNotFoundException("Video device not found: " + filterMoniker, filterMoniker);
            return null;
        }
    }

    /// <summary>The cameras: the pictures in INPHOTO_CAMERAS, sorted by file name (none set or no folder: empty).</summary>
    public class FilterInfoCollection : CollectionBase
    {
        static readonly string[] Extensions = { ".jpg", ".png", ".bmp" };

        public FilterInfoCollection(Guid category)
        {
            var folder = Environment.GetEnvironmentVariable("INPHOTO_CAMERAS");
            if (category != FilterCategory.VideoInputDevice || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            var files = Directory.GetFiles(folder)
                .Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase);
            foreach (var file in files)
                InnerList.Add(new FilterInfo(file));
        }
    }
}
