using System;
using System.Collections.Generic;

namespace PzlPaint
{
    /// <summary>
    /// Hough transform of a mask (0xff marks ink, rows top-down) into HoughLine values, in the
    /// coordinates of HoughLine.GetLinePoint: origin at the centre, y up, x cos + y sin = radius.
    /// </summary>
    public static class Hough
    {
        /// <summary>
        /// Every ink pixel votes for the lines through it at the angles theta0 to theta1 (degrees,
        /// step dtheta). Returns the lines with at least ratio times the strongest line's votes,
        /// strongest first, or null when progress returns false.
        /// </summary>
        public static List<HoughLine> Transform(byte[] mask, int width, int height, double theta0, double theta1, double dtheta, double ratio, ProgressHander progress)
        {
            int nt = (int)Math.Round((theta1 - theta0) / dtheta) + 1;
            int rmax = (int)Math.Sqrt(width * width + height * height) / 2 + 1;
            int[,] acc = new int[nt, rmax * 2 + 1];
            double[] cs = new double[nt], sn = new double[nt];
            for (int t = 0; t < nt; t++)
            {
                double rad = (theta0 + t * dtheta) * Math.PI / 180;
                cs[t] = Math.Cos(rad);
                sn[t] = Math.Sin(rad);
            }

            int total = 0;
            progress(ProgressState.ResetProgress, height);
            for (int y = 0; y < height; y++)
            {
                if (!progress(ProgressState.Progress, y))
                    return null;
                int yc = height / 2 - y;
                for (int x = 0; x < width; x++)
                {
                    if (mask[y * width + x] == 0)
                        continue;
                    total++;
                    int xc = x - width / 2;
                    for (int t = 0; t < nt; t++)
                        acc[t, (int)Math.Round(xc * cs[t] + yc * sn[t]) + rmax]++;
                }
            }

            int max = 0;
            foreach (int v in acc)
                max = Math.Max(max, v);
            List<HoughLine> lines = new List<HoughLine>();
            for (int t = 0; t < nt; t++)
            {
                for (int r = 0; r <= rmax * 2; r++)
                {
                    int v = acc[t, r];
                    if (v > 0 && v >= max * ratio)
                        lines.Add(new HoughLine(theta0 + t * dtheta, (short)(r - rmax), (short)v, (double)v / total));
                }
            }
            lines.Sort();
            return lines;
        }
    }
}
