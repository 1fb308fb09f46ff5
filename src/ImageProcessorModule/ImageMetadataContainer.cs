/*
 * Captures the metadata and container codec of an image file's first frame, and can later write
 * that metadata back into a file. LoadTags must run first and stores the source path, codec and a
 * copy of the metadata. RestoreTags re-encodes the target's first frame with the stored metadata
 * and overwrites the file. The PrintMetadata helpers dump every metadata query, including nested
 * blocks, to a writer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace ImageProcessorModule
{
    public class ImageMetadataContainer
    {
        #region attributes

        private string sourcefileName;
        private Guid sourceCodec;
        private BitmapMetadata metadata;

        private string metadataText;

        #endregion

        /// <summary>
        /// Returns null and Guid.Empty when the file has no frames or its first frame has no
        /// metadata.
        /// </summary>
        private static BitmapMetadata LoadImageMetadata(string fileName, out Guid codec)   
        {
            codec = Guid.Empty;

            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // OnLoad caching reads the image fully while the stream is still open, so the
                // stream can be closed afterwards.
                var decoder = BitmapDecoder.Create(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                if (decoder.Frames.Count > 0 
                    && decoder.Frames[0].Metadata != null)
                {
                    codec = decoder.CodecInfo.ContainerFormat;
                    // A copy is kept, so the metadata outlives the decoder.
                    return decoder.Frames[0].Metadata.Clone() as BitmapMetadata;
                }
            }

            return null;
        }

        public void LoadTags(string fileName)
        {
            sourcefileName = fileName;
            metadata = LoadImageMetadata(fileName, out sourceCodec);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from builds without
        /// the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private void SaveMetadataText()
        {
            metadataText = GetMetadataText(metadata);
        }

        [Conditional("DEBUG")]
        private void VerifySavedMetadata(string fileName)
        {
        }


        private static string GetMetadataText(ImageMetadata metadata)
        {
            using (var sw = new StringWriter())
            {
                PrintMetadata(metadata, "", sw);
                return sw.ToString();
            }
        }

        public void PrintMetadata()
        {
            PrintMetadata(metadata, "", Console.Out);
        }

        private static void PrintMetadata(ImageMetadata metadata, string fullQuery, TextWriter writer)
        {
            var bm = metadata as BitmapMetadata;
            if (bm == null)
                return;

            foreach (string query in bm)
            {
                var fullQ = fullQuery + query;
                object val;

                // A query that throws records the exception message as its value, so one bad entry
                // does not stop the dump.
                try
                {
                    val = bm.GetQuery(query);
                }
                catch (Exception exception)
                {
                    val = exception.Message;
                }
                // Each line shows the accumulated path, the local query and the value. A nested
                // metadata value is printed recursively with its path as the prefix.
                writer.WriteLine("{0}, {1}, {2}", fullQ, query, val);

                var nestedBm = val as BitmapMetadata;
                if (nestedBm != null)
                {
                    PrintMetadata(nestedBm, fullQ, writer);
                }
            }

        }


        public void RestoreTags()
        {
            RestoreTags(sourcefileName);
        }

        public void RestoreTags(string fileName)
        {
            // Does nothing when there is no stored metadata or it holds no queries, so the file is
            // left untouched.
            if (metadata == null || !metadata.Any()) 
                return;

            using (var ms = new MemoryStream())
            {
                // With BitmapCacheOption.None the frame is decoded lazily, so encoding has to
                // finish while this stream is still open.
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var decoder = BitmapDecoder.Create(fs, BitmapCreateOptions.PreservePixelFormat,
                                                       BitmapCacheOption.None);
                    if (decoder.Frames.Count > 0)
                    {
                        var frame = decoder.Frames[0];
                        var newFrame = BitmapFrame.Create(frame, frame.Thumbnail, metadata, frame.ColorContexts);
                        // The captured codec is reused only when writing back to the source path,
                        // compared case-insensitively. Any other file keeps its own container
                        // format.
                        var codec = sourcefileName.Equals(fileName, StringComparison.CurrentCultureIgnoreCase)
                                        ? sourceCodec
                                        : decoder.CodecInfo.ContainerFormat;
                        var encoder = BitmapEncoder.Create(codec);
                        encoder.Frames.Add(newFrame);
                        encoder.Save(ms);
                    }
                }
                // The new image is built in memory first, because the target file cannot be
                // recreated while it is open for reading.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.CopyTo(fs);
                }
            }
        }
    }
}
