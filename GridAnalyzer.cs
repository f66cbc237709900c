using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PzlPaint.Common.Properties;

namespace PzlPaint
{
    /// <summary>
    /// Finds the grid of a puzzle page (slope, lines, cells) and reads the numbers in its cells;
    /// NewScanForm and NewImageForm share it.
    /// </summary>
    public class GridAnalyzer
    {
        public Size SquareSize;
        public SizeF GridSize;
        public Bitmap ResImage;
        public int[,] Numbers;

        /// <summary>
        /// Analyses a bottom-up buffer as CreateImageBuffer and NewScanForm.GetPixelInfo give it.
        /// Returns true, an error message, or null when progress returns false.
        /// </summary>
        public object Analyze(PixelInfo pi, bool lineloose, bool recnum, ProgressHander progress, Action<string> settext)
        {
            int w = pi.width, h = pi.height;
            byte[] org, mask, nums;

            settext(Resources.str_DetectSlope);
            BitmapEx.RotateBuffer(pi, 0, out org, lineloose, out mask, false, out nums);
            List<HoughLine> lines = Hough.Transform(mask, w, h, 85, 95, 0.05, 0.9, progress);
            if (lines == null)
                return null;
            // The angle most of the strongest horizontal lines share is the page's slope.
            Score<double> slope = new Score<double>();
            foreach (HoughLine l in lines)
                slope.Append(l.Theta);

            settext(Resources.str_ReviseImage);
            BitmapEx.RotateBuffer(pi, (slope.TopData - 90) * Math.PI / 180, out org, lineloose, out mask, recnum, out nums);

            settext(Resources.str_DetectHorzLines);
            List<float> ys = FindLines(mask, nums, w, h, 90, progress);
            if (ys == null)
                return null;
            settext(Resources.str_DetectVertLines);
            List<float> xs = FindLines(mask, nums, w, h, 0, progress);
            if (xs == null)
                return null;

            settext(Resources.str_DetectSize);
            float x0, y0, gw, gh;
            int nx, ny;
            if (!FindGrid(xs, out x0, out nx, out gw) || !FindGrid(ys, out y0, out ny, out gh))
                return Resources.str_FailAnalyze;
            SquareSize = new Size(nx, ny);
            GridSize = new SizeF(gw, gh);

            settext(Resources.str_AdjustingImage);
            ResImage = Crop(pi, org, (int)x0, (int)y0, (int)(gw * nx) + 1, (int)(gh * ny) + 1);

            if (recnum)
            {
                NumcroReconize rec = new NumcroReconize(nums, new Size(w, h), new PointF(x0, y0), GridSize);
                Numbers = new int[nx, ny];
                progress(ProgressState.ResetProgress, ny);
                for (int y = 0; y < ny; y++)
                {
                    if (!progress(ProgressState.Progress, y))
                        return null;
                    for (int x = 0; x < nx; x++)
                        Numbers[x, y] = rec.ReconizeNumber(x, y);
                }
            }
            return true;
        }

        /// <summary>
        /// Positions in pixels (top-down, left to right) of the long lines at theta (90 for
        /// horizontal, 0 for vertical); the rows of a thick line count as one line at its centre.
        /// The lines, a pixel wider on each side, are cleared from nums, when given, so that
        /// NumcroReconize sees only what is inside the cells.
        /// </summary>
        private static List<float> FindLines(byte[] mask, byte[] nums, int w, int h, double theta, ProgressHander progress)
        {
            List<HoughLine> lines = Hough.Transform(mask, w, h, theta, theta, 1, 0.5, progress);
            if (lines == null)
                return null;
            List<int> rs = lines.ConvertAll(l => theta == 0 ? l.Radius + w / 2 : h / 2 - l.Radius);
            rs.Sort();
            List<float> pos = new List<float>();
            for (int i = 0, j; i < rs.Count; i = j)
            {
                for (j = i + 1; j < rs.Count && rs[j] == rs[j - 1] + 1; j++)
                {
                }
                pos.Add((rs[i] + rs[j - 1]) / 2f);
            }
            for (int i = 0; nums != null && i < rs.Count; i++)
            {
                for (int k = Math.Max(rs[i] - 1, 0); k <= rs[i] + 1 && k < (theta == 0 ? w : h); k++)
                {
                    for (int n = 0; n < (theta == 0 ? h : w); n++)
                        nums[theta == 0 ? n * w + k : k * w + n] = 0;
                }
            }
            return pos;
        }

        /// <summary>
        /// Takes the longest run of lines spaced a whole number of the commonest spacing apart:
        /// its first line, the cells it spans and the cell size. False when there is no run.
        /// </summary>
        private static bool FindGrid(List<float> pos, out float begin, out int count, out float size)
        {
            Score<int> gaps = new Score<int>();
            for (int i = 1; i < pos.Count; i++)
                gaps.Append((int)Math.Round(pos[i] - pos[i - 1]));
            int g = gaps.TopData;

            int first = 0, best = 0, bfirst = 0, blast = 0, n = 0;
            for (int i = 1; i < pos.Count && g > 1; i++)
            {
                double k = (pos[i] - pos[i - 1]) / g;
                int kn = (int)Math.Round(k);
                if (kn >= 1 && Math.Abs(k - kn) < 0.25)
                {
                    n += kn;
                }
                else
                {
                    first = i;
                    n = 0;
                }
                if (n > best)
                {
                    best = n;
                    bfirst = first;
                    blast = i;
                }
            }
            count = best;
            begin = best > 0 ? pos[bfirst] : 0;
            size = best > 0 ? (pos[blast] - begin) / best : 0;
            return best > 0;
        }

        /// <summary>
        /// Cuts the w x h area at (x, y) (top-down) out of the bottom-up buffer buf laid out as pi.
        /// </summary>
        private static unsafe Bitmap Crop(PixelInfo pi, byte[] buf, int x, int y, int w, int h)
        {
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int j = 0; j < h; j++)
            {
                byte* p = (byte*)bd.Scan0 + j * bd.Stride;
                int o = (pi.height - 1 - y - j) * pi.stride + x * pi.step;
                for (int i = 0; i < w; i++, o += pi.step)
                {
                    // One byte per pixel is grey; otherwise the first three are B, G, R.
                    for (int c = 0; c < 3; c++)
                        *p++ = buf[o + (pi.step == 1 ? 0 : c)];
                }
            }
            bmp.UnlockBits(bd);
            return bmp;
        }
    }
}
