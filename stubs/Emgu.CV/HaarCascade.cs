// Stand-in for Emgu CV 2.x (Emgu.CV): HaarCascade, reading OpenCV's cascade XML (the current
// "opencv-cascade-classifier" format, BOOST stages of HAAR features), and the Viola-Jones detector behind
// Image.DetectHaarCascade, written in plain C#.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    /// <summary>
    /// The constructor parses the cascade XML into a managed Model of stages, trees and rectangle
    /// features. The Model is shared through a static cache keyed by full path and reloaded when
    /// the file's write time changes. Detect builds integral images of a grey buffer, scales the
    /// features for each window size, sends the windows through Passes and merges the hits in
    /// Group. No native cascade is held, unlike Emgu CV, whose HaarCascade wraps an OpenCV cascade
    /// pointer.
    /// </summary>
    public class HaarCascade : UnmanagedObject
    {
        private sealed class Tree
        {
            public int[] Feature, Left, Right; // Left/Right: > 0 next node, <= 0 minus the leaf index
            public float[] Threshold, Leaves;
        }

        private sealed class Stage
        {
            public float Threshold;
            public Tree[] Trees;
        }

        private sealed class Model
        {
            public int Width, Height;
            public Stage[] Stages;
            public float[][] Features; // per feature, rectangles as x, y, w, h, weight
        }

        // IDObjectFinder makes a new HaarCascade for every detection: parse each file once.
        private static readonly Dictionary<string, Tuple<DateTime, Model>> Cache = new Dictionary<string, Tuple<DateTime, Model>>();
        private readonly Model model;

        public HaarCascade(string fileName)
        {
            var path = Path.GetFullPath(fileName);
            if (!File.Exists(path)) throw new FileNotFoundException("Haar cascade file not found.", path);
            var stamp = File.GetLastWriteTimeUtc(path);
            lock (Cache)
            {
                if (!Cache.TryGetValue(path, out var entry) || entry.Item1 != stamp)
                    Cache[path] = entry = Tuple.Create(stamp, Load(path));
                model = entry.Item2;
            }
        }

        private static float[] Numbers(XElement e) =>
            e.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();

        private static Model Load(string path)
        {
            var cascade = XDocument.Load(path).Root?.Elements()
                .FirstOrDefault(e => (string)e.Attribute("type_id") == "opencv-cascade-classifier");
            // Only the newer cascade layout is read. Files of the older type_id
            // opencv-haar-classifier, which OpenCV's C API loads, throw NotSupportedException
            // here.
            if (cascade == null || (string)cascade.Element("stageType") != "BOOST" || (string)cascade.Element("featureType") != "HAAR")
                throw new NotSupportedException("Only OpenCV's current Haar cascade format (BOOST, HAAR) can be read: " + path);
            var model = new Model { Width = (int)cascade.Element("width"), Height = (int)cascade.Element("height") };
            model.Stages = cascade.Element("stages").Elements("_").Select(s => new Stage
            {
                Threshold = float.Parse(s.Element("stageThreshold").Value.Trim(), CultureInfo.InvariantCulture),
                Trees = s.Element("weakClassifiers").Elements("_").Select(c =>
                {
                    var n = Numbers(c.Element("internalNodes"));
                    int count = n.Length / 4;
                    var t = new Tree { Feature = new int[count], Left = new int[count], Right = new int[count], Threshold = new float[count], Leaves = Numbers(c.Element("leafValues")) };
                    for (int i = 0; i < count; i++)
                    {
                        t.Left[i] = (int)n[4 * i]; t.Right[i] = (int)n[4 * i + 1];
                        t.Feature[i] = (int)n[4 * i + 2]; t.Threshold[i] = n[4 * i + 3];
                    }
                    return t;
                }).ToArray()
            }).ToArray();
            model.Features = cascade.Element("features").Elements("_").Select(f =>
            {
                // OpenCV evaluates tilted Haar features, while this reader throws for any feature
                // marked tilted.
                if ((int?)f.Element("tilted") == 1) throw new NotSupportedException("Tilted Haar features are not supported.");
                return f.Element("rects").Elements("_").SelectMany(Numbers).ToArray();
            }).ToArray();
            return model;
        }

        /// <summary>Sliding-window detection on a grey buffer, then grouping of the raw hits.</summary>
        internal MCvAvgComp[] Detect(byte[] g, int w, int h, double scaleFactor, int minNeighbors, HAAR_DETECTION_TYPE flag, Size minSize)
        {
            if (scaleFactor <= 1) throw new ArgumentException("The scale factor must be above 1.");
            int stride = w + 1;
            // Integral images: sums wrap around in int, but differences over one window stay exact.
            var sum = new int[stride * (h + 1)];
            var sq = new long[stride * (h + 1)];
            int[] edges = null;
            for (int y = 0; y < h; y++)
            {
                int rowSum = 0; long rowSq = 0;
                for (int x = 0; x < w; x++)
                {
                    int v = g[y * w + x];
                    rowSum += v; rowSq += v * v;
                    sum[(y + 1) * stride + x + 1] = sum[y * stride + x + 1] + rowSum;
                    sq[(y + 1) * stride + x + 1] = sq[y * stride + x + 1] + rowSq;
                }
            }
            if ((flag & HAAR_DETECTION_TYPE.DO_CANNY_PRUNING) != 0)
            {
                // Windows with almost no edges (flat areas) are skipped.
                var e = ImageOps.Canny(g, w, h, 0, 50);
                edges = new int[stride * (h + 1)];
                for (int y = 0; y < h; y++)
                    for (int x = 0, row = 0; x < w; x++)
                    {
                        row += e[y * w + x] != 0 ? 1 : 0;
                        edges[(y + 1) * stride + x + 1] = edges[y * stride + x + 1] + row;
                    }
            }

            var hits = new List<Rectangle>();
            int nf = model.Features.Length;
            var offsets = new int[nf][];
            var weights = new double[nf][];
            for (double s = 1; ; s *= scaleFactor)
            {
                int winW = (int)Math.Round(model.Width * s), winH = (int)Math.Round(model.Height * s);
                if (winW > w || winH > h) break;
                if (winW < minSize.Width || winH < minSize.Height) continue;
                // Features and the normalising rectangle (the window less a one-pixel frame) at this scale.
                for (int f = 0; f < nf; f++) Scale(model.Features[f], s, stride, out offsets[f], out weights[f]);
                int nx = (int)Math.Round(s), nw = (int)Math.Round((model.Width - 1) * s) - nx, nh = (int)Math.Round((model.Height - 1) * s) - nx;
                int n0 = nx * stride + nx, n1 = n0 + nw, n2 = n0 + nh * stride, n3 = n2 + nw;
                double area = nw * nh;
                int step = Math.Max(1, (int)Math.Round(s > 2 ? s : 2 * s));
                for (int y = 0; y + winH <= h; y += step)
                    for (int x = 0; x + winW <= w; x += step)
                    {
                        int p = y * stride + x;
                        if (edges != null && (edges[p + n3] - edges[p + n1] - edges[p + n2] + edges[p + n0]) * 200 < area) continue;
                        double total = (uint)(sum[p + n3] - sum[p + n1] - sum[p + n2] + sum[p + n0]);
                        double norm = area * (sq[p + n3] - sq[p + n1] - sq[p + n2] + sq[p + n0]) - total * total;
                        norm = norm > 0 ? Math.Sqrt(norm) : 1; // = area * standard deviation
                        if (Passes(sum, p, norm, offsets, weights)) hits.Add(new Rectangle(x, y, winW, winH));
                    }
            }
            return Group(hits, minNeighbors);
        }

        // Integral-image offsets (4 per rectangle) and weights of a feature scaled by s. The first rectangle's
        // weight is recomputed so the weighted areas still cancel after rounding, as the unscaled ones do.
        private static void Scale(float[] r, double s, int stride, out int[] off, out double[] wt)
        {
            int n = r.Length / 5;
            off = new int[4 * n];
            wt = new double[n];
            double rest = 0, area0 = 0;
            for (int i = 0; i < n; i++)
            {
                // Edges are scaled (not sizes), so a rectangle never leaves the scaled window.
                int x = (int)Math.Round(r[5 * i] * s), y = (int)Math.Round(r[5 * i + 1] * s);
                int rw = (int)Math.Round((r[5 * i] + r[5 * i + 2]) * s) - x, rh = (int)Math.Round((r[5 * i + 1] + r[5 * i + 3]) * s) - y;
                off[4 * i] = y * stride + x;
                off[4 * i + 1] = y * stride + x + rw;
                off[4 * i + 2] = (y + rh) * stride + x;
                off[4 * i + 3] = (y + rh) * stride + x + rw;
                wt[i] = r[5 * i + 4];
                if (i == 0) area0 = rw * rh; else rest += wt[i] * rw * rh;
            }
            if (n > 1 && area0 > 0) wt[0] = -rest / area0;
        }

        private bool Passes(int[] sum, int p, double norm, int[][] offsets, double[][] weights)
        {
            foreach (var stage in model.Stages)
            {
                double score = 0;
                foreach (var tree in stage.Trees)
                {
                    int node = 0;
                    while (true)
                    {
                        int f = tree.Feature[node];
                        int[] o = offsets[f];
                        double[] wt = weights[f];
                        double value = 0;
                        for (int i = 0, k = 0; i < wt.Length; i++, k += 4)
                            value += wt[i] * (sum[p + o[k + 3]] - sum[p + o[k + 1]] - sum[p + o[k + 2]] + sum[p + o[k]]);
                        int next = value < tree.Threshold[node] * norm ? tree.Left[node] : tree.Right[node];
                        if (next > 0) { node = next; continue; }
                        score += tree.Leaves[-next];
                        break;
                    }
                }
                if (score < stage.Threshold) return false;
            }
            return true;
        }

        // Two hits are alike when every side lies within 20 % of their (smaller) size of the other's.
        private static bool Alike(Rectangle a, Rectangle b)
        {
            double d = 0.2 * (Math.Min(a.Width, b.Width) + Math.Min(a.Height, b.Height)) * 0.5;
            return Math.Abs(a.X - b.X) <= d && Math.Abs(a.Y - b.Y) <= d &&
                   Math.Abs(a.Right - b.Right) <= d && Math.Abs(a.Bottom - b.Bottom) <= d;
        }

        /// <summary>
        /// Merges alike hits (transitively) into their average. As OpenCV's grouping with minNeighbors as the group
        /// threshold, a group needs more than max(minNeighbors, 1) hits; minNeighbors 0 returns the raw hits.
        /// A group lying inside a group with more hits (and at least 3) is dropped.
        /// </summary>
        private static MCvAvgComp[] Group(List<Rectangle> hits, int minNeighbors)
        {
            if (minNeighbors <= 0) return hits.Select(r => new MCvAvgComp { rect = r, neighbors = 1 }).ToArray();
            var parent = Enumerable.Range(0, hits.Count).ToArray();
            int Root(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
            for (int i = 0; i < hits.Count; i++)
                for (int j = i + 1; j < hits.Count; j++)
                    if (Alike(hits[i], hits[j])) parent[Root(i)] = Root(j);
            var groups = hits.Select((r, i) => (r, root: Root(i))).GroupBy(t => t.root)
                .Where(grp => grp.Count() > minNeighbors)
                .Select(grp =>
                {
                    int n = grp.Count();
                    return new MCvAvgComp
                    {
                        neighbors = n,
                        rect = new Rectangle((int)Math.Round(grp.Average(t => t.r.X)), (int)Math.Round(grp.Average(t => t.r.Y)),
                            (int)Math.Round(grp.Average(t => t.r.Width)), (int)Math.Round(grp.Average(t => t.r.Height)))
                    };
                }).ToList();
            return groups.Where(a => !groups.Any(b =>
            {
                if (b.neighbors <= Math.Max(3, a.neighbors)) return false;
                int dx = (int)Math.Round(b.rect.Width * 0.2), dy = (int)Math.Round(b.rect.Height * 0.2);
                return a.rect.X >= b.rect.X - dx && a.rect.Y >= b.rect.Y - dy &&
                       a.rect.Right <= b.rect.Right + dx && a.rect.Bottom <= b.rect.Bottom + dy;
            })).ToArray();
        }
    }
}
