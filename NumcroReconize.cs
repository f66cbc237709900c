/*
 * Reads a number printed in one cell of a gridded board image stored one byte per pixel.
 * ReconizeNumber places the cell using the board origin and cell size given to the constructor,
 * trims grid lines found near the cell's edges, and flood-fills the remaining 255 pixels into
 * blobs near the top of the cell. Each blob is split into one to three digit slices by its aspect
 * ratio. Each slice is thinned, cropped, resampled to a 22×22 grid, blurred and matched against
 * the ten resource templates. The digits are ordered by their left edge and joined into one
 * decimal value, or -1 comes back when nothing is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PzlPaint.Common.Properties;

namespace PzlPaint
{
    public class NumcroReconize
    {
        /// <summary>
        /// Ten templates of 488 bytes each: 484 (sedge × sedge) weights, then a 32-bit length at
        /// offset 484 that Compare uses. Entry i is returned as digit i.
        /// </summary>
        static byte[] nvec = Resources.dic_number;
        const int sedge = 22;

        /// <summary>
        /// Indexed as y * imgsz.Width + x, one byte per pixel.
        /// </summary>
        private byte[] buf;         // 처리할 buffer

        private PointF spt;         // 판의 시작점
        private SizeF gsize;        // 격자무늬 크기
        /// <summary>
        /// Truncated cell size; every cell-local buffer below is gw × gh with stride gw.
        /// </summary>
        private int gw, gh;         // 정수형 변화시킨 격자무늬 크기 
        private Size imgsz;         // image 크기

        public NumcroReconize(byte[] imgbuf, Size imgsz, PointF shift, SizeF gridsize)
        {
            this.buf = imgbuf;
            this.spt = shift;
            this.gsize = gridsize;
            this.gw = (int)this.gsize.Width;
            this.gh = (int)this.gsize.Height;
            this.imgsz = imgsz;
        }

        /// <summary>
        /// Truncates the cell origin before adding the offset, unlike GetSquareDepth. It has no
        /// bounds check, so the point must lie inside the image.
        /// </summary>
        private byte GetImgDepth(int gx, int gy, int x, int y)
        {
            int yy = (int)(spt.Y + gsize.Height * gy) + y;
            int xx = (int)(spt.X + gsize.Width * gx) + x;

            return buf[yy * imgsz.Width + xx];
        }

        /// <summary>
        /// Truncates once, after the float sum. Points outside the image read as 0, so edge scans
        /// and neighbour tests treat them as empty.
        /// </summary>
        private byte GetSquareDepth(int px, int py, int x, int y)
        {
            int rx = (int)(this.spt.X + this.gsize.Width * px + x);
            int ry = (int)(this.spt.Y + this.gsize.Height * py + y);

            if (rx < 0 || ry < 0 || rx >= imgsz.Width || ry >= imgsz.Height)
                return 0;

            return buf[ry * imgsz.Width + rx];
        }

        /// <summary>
        /// Breadth-first 4-connected flood fill over the gw × gh buffer gbuf: a neighbour joins
        /// when gbuf holds 255 and tbuf is not yet 255, and each joined pixel widens rc. The seed
        /// is marked only when a neighbour reaches back to it, so an isolated seed marks nothing.
        /// tbuf must start empty, since the last pass erases from gbuf every pixel marked in tbuf;
        /// that erasure keeps ReconizeNumber's scan from filling the same blob twice.
        /// </summary>
        private void Fill(int x, int y, byte[] gbuf, byte[] tbuf, ref RECT rc)
        {
            int[] mx = new int[] { -1, +1, 0, 0 };
            int[] my = new int[] { 0, 0, -1, +1 };
            Queue<Point> q = new Queue<Point>();

            q.Enqueue(new Point(x, y));

            while (q.Count > 0)
            {
                Point p = q.Dequeue();
                for (int k = 0; k < 4; k++)
                {
                    int kx = p.X + mx[k], ky = p.Y + my[k];
                    if (kx < 0 || kx >= gw)
                        continue;
                    if (ky < 0 || ky >= gh)
                        continue;

                    int nidx = ky * gw + kx;
                    if (tbuf[nidx] == 255)
                        continue;
                    if (gbuf[nidx] != 255)
                        continue;

                    tbuf[nidx] = 255;
                    rc.left = Math.Min(rc.left, kx);
                    rc.right = Math.Max(rc.right, kx);
                    rc.top = Math.Min(rc.top, ky);
                    rc.bottom = Math.Max(rc.bottom, ky);

                    q.Enqueue(new Point(kx, ky));
                }
            }

            for (int i = 0; i < gh; i++)
            {
                for (int j = 0; j < gw; j++)
                {
                    int idx = i * gw + j;
                    if(tbuf[idx] == 255)
                        gbuf[idx] = 0;                        
                }
            }
        }

        /// <summary>
        /// px and py are the cell's column and row. Returns -1 when an edge band is all grid line
        /// or when no slice matches a template.
        /// </summary>
        public int ReconizeNumber(int px, int py)
        {
            // Each edge is searched only within a quarter of the cell, and a line counts as grid
            // line when more than three quarters of its pixels are 255; gw = gh = 40 gives a
            // 10-line band and a 30-pixel limit. The values -1 and gw/gh mean no line was found on
            // that side.
            int mmx = gw / 4;
            int mmy = gh / 4;
            int minx = -1, miny = -1, maxx = gw, maxy = gh;
            int limyw = gw * 3 / 4;
            int limxh = gh * 3 / 4;

            for (int r = 0; r < 4; r++)
            {
                int x0, x1, step;
                // r = 0 and 1 scan rows inward from the top and bottom, and r = 2 and 3 scan
                // columns inward from the left and right; x1 is the exclusive stop.
                switch (r)
                {
                    case 0:
                        x0 = 0;
                        x1 = mmy;
                        step = 1;
                        break;
                    case 1:
                        x0 = gh - 1;
                        x1 = gh - 1 - mmy;
                        step = -1;
                        break;
                    case 2:
                        x0 = 0;
                        x1 = mmx;
                        step = 1;
                        break;
                    case 3:
                        x0 = gw - 1;
                        x1 = gw - 1 - mmx;
                        step = -1;
                        break;
                    default:
                        continue;
                }

                // The last qualifying line wins: with rows 0 and 1 over the limit and row 2 under
                // it, miny is 1 and the scan stops at row 2. If the band ends while still on grid
                // line, the cell is rejected.
                bool flag = false;

                for (int y = x0; y != x1; y += step)
                {
                    int cnt = 0;
                    bool hor = ((r == 0) || (r == 1));
                    int tcnt = hor ? this.gw : this.gh;

                    for (int x = 0; x < tcnt; x++)
                    {
                        if ((hor && (GetSquareDepth(px, py, x, y) == 255)) || ((!hor) && (GetSquareDepth(px, py, y, x) == 255)))
                            cnt++;
                    }

                    if ((hor && (cnt > limyw)) || ((!hor) && (cnt > limxh)))
                    {
                        switch (r)
                        {
                            case 0: miny = y;  break;
                            case 1: maxy = y; break;
                            case 2: minx = y;  break;
                            case 3: maxx = y; break;
                        }

                        flag = true;
                    }
                    else if (flag)
                    {
                        flag = false;
                        break;
                    }
                }

                if (flag)
                    return -1;
            }

            // Inside the trimmed interior, ttt keeps only the 255 pixels that have a nonzero
            // neighbour above or below and a nonzero neighbour left or right. This drops lone dots
            // and one-pixel strokes that run in one direction.
            byte[] ttt = new byte[gw * gh];
            for (int y = miny + 1; y < maxy - 1; y++)
            {
                for (int x = minx + 1; x < maxx - 1; x++)
                {
                    byte p = GetSquareDepth(px, py, x, y);
                    if (p != 255)
                        continue;

                    byte p1 = GetSquareDepth(px, py, x, y - 1);
                    byte p2 = GetSquareDepth(px, py, x, y + 1);
                    if (p1 != 0 || p2 != 0)
                    {
                        byte p3 = GetSquareDepth(px, py, x - 1, y);
                        byte p4 = GetSquareDepth(px, py, x + 1, y);
                        if (p3 != 0 || p4 != 0)
                        {
                            ttt[y * gw + x] = 255;
                        }
                    }
                }
            }


            List<RecNum> lstrc = new List<RecNum>();

            // A blob must exceed gthr (a twentieth of the smaller side, at least 1) in both width
            // and height, start at or above gh/6 and end above gh/2; gh = 48 allows top ≤ 8 and an
            // exclusive bottom < 24.
            int gthr = Math.Min(gw / 20, gh / 20);
            if (gthr == 0)
                gthr = 1;
            int gth_h = gh / 6, gth_v = gh / 2;
            // This local hides the image field buf. Below, buf holds fill marks, while
            // GetSquareDepth still reads the image.
            byte[] buf = new byte[ttt.Length];

            for (int yy = 0; yy < gh; yy++)
            {
                for (int xx = 0; xx < gw; xx++)
                {
                    int index = yy * gw + xx;

                    if (ttt[index] != 255)
                        continue;

                    Array.Clear(buf, 0, buf.Length);

                    RECT rc = new RECT();
                    rc.left = rc.right = xx;
                    rc.top = rc.bottom = yy;

                    // 검은점 하나를 선택해서 해당되는 영역을 반환해줌
                    Fill(xx, yy, ttt, buf, ref rc);
                    // Fill leaves rc inclusive; these steps make right and bottom exclusive.
                    rc.right++;
                    rc.bottom++;

                    int w = rc.right - rc.left;
                    int h = rc.bottom - rc.top;
                    int ncnt, nw, nh, tee, tthr;

                    // 너무 작으면 처리가 안됨
                    if ((w <= gthr) || (h <= gthr))
                        continue;

                    // 상단위치가 너무 밑에 있으면 제외
                    if (rc.top > gth_h) continue;
                    // 하단 위치가 너무 아래에 있으면 제외
                    if (rc.bottom >= gth_v) continue;

                    // One digit is narrower than 15/16 of h, and each further digit adds 3/4 of h.
                    // For h = 16: w < 15 is one digit, w < 27 two, w < 39 three, and wider blobs
                    // are dropped.
                    tthr = h * 15 / 16;
                    tee = h * 3 / 4;
                    if (w < tthr)
                        ncnt = 1;
                    else if (w < tthr + tee)
                        ncnt = 2;
                    else if (w < tthr + tee * 2)
                        ncnt = 3;
                    else
                        continue;

                    byte[][] bbs = new byte[ncnt][];
                    // 2개 이상으로 분리될 때, 분리한다.
                    tthr = w / ncnt;
                    // Every slice keeps the full-cell layout with stride gw, and Thinning cuts out
                    // its window itself; a single digit passes the fill buffer as it is.
                    if (ncnt == 1)
                    {
                        bbs[0] = buf;
                        nw = gw;
                    }
                    else
                    {
                        nw = gw;
                        // Slice s copies a tthr-wide run of columns starting at rc.left + s*tthr,
                        // at the same indexes. The w % ncnt rightmost columns fall in no slice, so
                        // w = 25 gives two 12-column slices.
                        for (int s = 0; s < ncnt; s++)
                        {
                            bbs[s] = new byte[buf.Length];

                            for (int j = 0; j < h; j++)
                            {
                                int from = (rc.top + j) * gw + rc.left + s * tthr;
                                Array.Copy(buf, from, bbs[s], from, tthr);
                            }
                        }
                    }

                    // Thinning returns null when the window runs past the buffer, and that slice
                    // is skipped.
                    for (int k = 0; k < bbs.Length; k++)
                    {
                        RECT nrc = rc;
                        nrc.left = rc.left + tthr * k;
                        nrc.right = nrc.left + tthr;
                        byte[] tbs = Thinning(bbs[k], nw, nrc);

                        if (tbs == null)
                            continue;

                        // This is the same slice width as before; tbs is tthr × h.
                        tthr = nrc.right - nrc.left;

                        Rectangle rbs = GetRange(tbs, tthr, h);

                        RecNormalize(ref tbs, tthr, h, rbs);

                        // Blur returns the squared length of the blurred grid, which is the vlen
                        // that Compare divides by.
                        int pix = Blur(ref tbs);
                        int num = Compare(tbs, pix);
                        if (num < 0)
                            continue;

                        lstrc.Add(new RecNum { left = nrc.left, num = num });
                    }
                }
            }

            if (lstrc.Count == 0)
            {
                return -1;
            }

            int total = 0;

            // RecNum serves as its own comparer; digits 1 at left 5 and 3 at left 20 fold into 13.
            lstrc.Sort(new RecNum());

            foreach (RecNum pn in lstrc)
            {
                total = total * 10 + pn.num;
            }
            return total;
        }

        /// <summary>
        /// Scores the 22×22 vector against each template as a dot product over
        /// sqrt(vlen)·sqrt(prelen), a cosine-style score when both are squared lengths, and returns
        /// the best index. Only a score strictly above the best so far wins, so with no score above
        /// 0 the result is -1.
        /// </summary>
        public int Compare(byte[] vector, int vlen)
        {
            if (null == vector)
                return -1;
            double mm = 0;
            int nmaxnum = -1;
            for (int i = 0; i < 10; i++)
            {
                int cnt = i * 488;
                int prelen = BitConverter.ToInt32(nvec, cnt + 484);

                double tot = 0;
                for (int l = 0; l < sedge; l++)
                {
                    for (int c = 0; c < sedge; c++)
                    {
                        int ix = l * sedge + c;
                        tot += (vector[ix] * nvec[cnt + ix]);
                    }
                }

                double num = tot / (Math.Sqrt(vlen) * Math.Sqrt(prelen));
                if (num > mm)
                {
                    mm = num;
                    nmaxnum = i;
                }
            }

            return nmaxnum;
        }

        /// <summary>
        /// Bilinear interpolation, with c1 and c3 the top-left and top-right samples and c2 and c4
        /// the bottom ones. It blends across x, then across y, adds 0.5 to round and clamps to
        /// 0..255. For c1 = 0, c3 = 255, c2 = c4 = 0, xr = 0.5 and yr = 0 the result is 128.
        /// </summary>
        private byte LinarPol(double c1, double c2, double c3, double c4, double xr, double yr)
        {
            double y1 = c1 * (1 - xr) + c3 * xr;
            double y2 = c2 * (1 - xr) + c4 * xr;
            double y = y1 * (1 - yr) + y2 * yr + 0.5;

            if (y < 0)
                y = 0;
            else if (y > 255)
                y = 255;

            return (byte)y;
        }

        /// <summary>
        /// Out-of-range reads give 0, so RecNormalize may sample one past the far edges.
        /// </summary>
        private int GetColor(byte[] buf, int bw, int bh, int x, int y)
        {
            if (x < 0 || x >= bw || y < 0 || y >= bh)
                return 0;

            return buf[y * bw + x];
        }

        /// <summary>
        /// Resamples the rc region of a bw × bh buffer onto the inner 18×18 of a new 22×22 grid
        /// with a 2-pixel border of 0. Each sample is inverted, so the skeleton's 0 pixels come out
        /// bright, and the result replaces buf.
        /// </summary>
        private void RecNormalize(ref byte[] buf, int bw, int bh, Rectangle rc)
        {
            byte[] buf1 = new byte[sedge * sedge];

            for (int y = 2; y < sedge - 2; y++)
            {
                for (int x = 2; x < sedge - 2; x++)
                {
                    // For rc.Width = 9 and x = 11 this gives rc.Left + 4.5, halfway between two
                    // source pixels.
                    double xx = (x - 2) * (rc.Width) / (double)(sedge - 4) + rc.Left;
                    double yy = (y - 2) * (rc.Height) / (double)(sedge - 4) + rc.Top;

                    int nx = (int)xx;
                    int ny = (int)yy;

                    // A box from GetRange can start left of or above the buffer; those samples
                    // stay 0.
                    if (nx < 0 || ny < 0)
                        continue;

                    double xr = xx - nx;
                    double yr = yy - ny;

                    int c1 = GetColor(buf, bw, bh, nx, ny);
                    int c2 = GetColor(buf, bw, bh, nx, ny + 1);
                    int c3 = GetColor(buf, bw, bh, nx + 1, ny);
                    int c4 = GetColor(buf, bw, bh, nx + 1, ny + 1);

                    buf1[y * sedge + x] = (byte)(255 - LinarPol(c1, c2, c3, c4, xr, yr));
                }
            }

            buf = buf1;
        }

        /// <summary>
        /// Only the centre 3×3 of coef is applied (m and n run from -1 to 1); the sum is divided by
        /// 159 and truncated, and off-grid neighbours count as 0. A uniform 255 area becomes 255 *
        /// 99 / 159 = 158. Returns the sum of squared outputs, which is at most 484 × 255², about
        /// 31.5 million.
        /// </summary>
        private int Blur(ref byte[] buf)
        {
            int[,] coef = new int[5, 5] {
                                { 2,  4,  5,  4, 2},                          
	                            { 4,  9, 12,  9, 4},
                                { 5, 12, 15, 12, 5},
                                { 4,  9, 12,  9, 4},
                                { 2,  4,  5,  4, 2}};

            byte[] buf1 = new byte[sedge * sedge];

            for (int i = 0; i < sedge; i++)
            {
                for (int j = 0; j < sedge; j++)
                {
                    int tot = 0;

                    for (int m = -1; m <= 1; m++)
                    {
                        for (int n = -1; n <= 1; n++)
                        {
                            int cnt;
                            int nx = j + n, ny = i + m;
                            if (nx >= 0 && nx < sedge && ny >= 0 && ny < sedge)
                            {
                                cnt = buf[ny * sedge + nx];
                            }
                            else
                                cnt = 0;
                            tot += cnt * coef[n + 2, m + 2];
                        }
                    }
                    buf1[i * sedge + j] = (byte)(tot / 159);
                }
            }
            int pix = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                pix += buf1[i] * buf1[i];
            }

            buf = buf1;
            return pix;
        }

        /// <summary>
        /// Returns 1 for anything but 255, so in Thinning's buffer 0 is stroke and 255 is
        /// background.
        /// </summary>
        private int GetBit(byte[] imgval, int x, int y, int w)
        {
            return (imgval[y * w + x] == 255) ? 0 : 1;
        }

        /// <summary>
        /// vals[2..9] hold the neighbours clockwise from north: 2 N, 3 NE, 4 E, 5 SE, 6 S, 7 SW, 8
        /// W, 9 NW. Off-buffer neighbours stay 0, and so do vals[0] and vals[1].
        /// </summary>
        private int[] GetNeighbors(byte[] imgval, int x, int y, int w, int h)
        {
            int[] vals = new int[10];

            Array.Clear(vals, 0, 10);

            if ((y - 1) >= 0)
            {
                vals[2] = GetBit(imgval, x, y - 1, w);

                if ((x + 1) < w) vals[3] = GetBit(imgval, x + 1, y - 1, w);
                if ((x - 1) >= 0) vals[9] = GetBit(imgval, x - 1, y - 1, w);
            }

            if ((y + 1) < h)
            {
                vals[6] = GetBit(imgval, x, y + 1, w);

                if ((x + 1) < w) vals[5] = GetBit(imgval, x + 1, y + 1, w);
                if ((x - 1) >= 0) vals[7] = GetBit(imgval, x - 1, y + 1, w);
            }

            if ((x + 1) < w) vals[4] = GetBit(imgval, x + 1, y, w);
            if ((x - 1) >= 0) vals[8] = GetBit(imgval, x - 1, y, w);

            return vals;
        }

        /// <summary>
        /// Copies the rc window of p, with the given row stride, into a w × h array inverted so
        /// that 255 strokes become 0. It then thins that array to a one-pixel skeleton with the two
        /// alternating sub-iterations of Zhang–Suen thinning. Returns 0 on the skeleton and 255
        /// elsewhere, or null when the window runs past p.
        /// </summary>
        private byte[] Thinning(byte[] p, int stride, RECT rc)
        {
            int n = p.Length;
            int x, y;
            int i, j, ni;
            int w = rc.right - rc.left, h = rc.bottom - rc.top;
            byte[] ps = new byte[w * h];
            byte[] ps2 = new byte[w * h];

            // 원본이미지 추출
            for (y = 0; y < h; y++)
            {
                for (x = 0; x < w; x++)
                {
                    ni = (rc.top + y) * stride + (rc.left + x);
                    if (ni >= n)
                        return null;

                    ps[y * w + x] = (byte)(255 - p[ni]);
                }
            }

            // Repeats until no pixel is removed. Each sub-iteration decides from ps and writes ps2
            // before copying back, so removals within one pass do not change its other tests.
            bool finish = true;

            while (finish)
            {
                finish = false;

                for (y = 0; y < h; y++)
                {
                    for (x = 0; x < w; x++)
                    {
                        i = y * w + x;
                        if (ps[i] == 0)
                        {
                            int[] neighbor = GetNeighbors(ps, x, y, w, h);
                            // cc counts background-to-stroke steps around the ring 2→…→9→2, and
                            // cnt counts stroke neighbours. Removal needs cc = 1 and 2 to 6
                            // neighbours, which keeps line ends and connectivity.
                            int cc = 0;
                            for (j = 2; j < 9; j++)
                            {
                                if (neighbor[j] == 0 && neighbor[j + 1] == 1)
                                    cc++;
                            }
                            if (neighbor[9] == 0 && neighbor[2] == 1)
                                cc++;

                            int cnt = neighbor[2] + neighbor[3] + neighbor[4] +
                                      neighbor[5] + neighbor[6] + neighbor[7] +
                                      neighbor[8] + neighbor[9];
                            // The first sub-iteration peels south-east boundary points; the
                            // second, using N·E·W and N·S·W, peels north-west ones.
                            int mul = neighbor[2] * neighbor[4] * neighbor[6];
                            int mul1 = neighbor[4] * neighbor[6] * neighbor[8];

                            if (cc == 1 &&
                                (cnt >= 2 && cnt <= 6) &&
                                mul == 0 && mul1 == 0)
                            {
                                ps2[i] = 255;
                                finish = true;
                            }
                            else
                            {
                                ps2[i] = 0;
                            }
                        }
                        else
                        {
                            ps2[i] = 255;
                        }
                    }
                }

                Array.Copy(ps2, ps, ps2.Length);

                for (y = 0; y < h; y++)
                {
                    for (x = 0; x < w; x++)
                    {
                        i = y * w + x;
                        if (ps[i] == 0)
                        {
                            int[] neighbor = GetNeighbors(ps, x, y, w, h);
                            int cc = 0;
                            for (j = 2; j < 9; j++)
                            {
                                if (neighbor[j] == 0 && neighbor[j + 1] == 1)
                                    cc++;
                            }
                            if (neighbor[9] == 0 && neighbor[2] == 1)
                                cc++;

                            int cnt = neighbor[2] + neighbor[3] + neighbor[4] +
                                      neighbor[5] + neighbor[6] + neighbor[7] +
                                      neighbor[8] + neighbor[9];
                            int mul = neighbor[2] * neighbor[4] * neighbor[8];
                            int mul1 = neighbor[2] * neighbor[6] * neighbor[8];

                            if (cc == 1 &&
                                (cnt >= 2 && cnt <= 6) &&
                                mul == 0 && mul1 == 0)
                            {
                                ps2[i] = 255;
                                finish = true;
                            }
                            else
                            {
                                ps2[i] = 0;
                            }
                        }
                        else
                        {
                            ps2[i] = 255;
                        }
                    }
                }

                Array.Copy(ps2, ps, ps2.Length);
            }

            return ps;
        }

        /// <summary>
        /// Finds the bounding box of pixels below 128. Top and bottom are sought together, row by
        /// row from both ends, with each row checked from both sides; left and right are found the
        /// same way by columns. The bounds stay -1 and width/height when nothing is found.
        /// </summary>
        private Rectangle GetRange(byte[] buf, int width, int height)
        {
            byte v;
            int x2 = width / 2 + 1, y2 = height / 2 + 1;
            int top = -1, bottom = height, left = -1, right = width;

            for (int y = 0; y < height; y++)
            {
                int y1 = height - 1 - y;

                for (int x = 0; x < x2; x++)
                {
                    if (top == -1)
                    {
                        v = buf[y * width + x];
                        if (v < 128)
                        {
                            top = y;
                        }
                        else
                        {
                            v = buf[y * width + (width - 1 - x)];
                            if (v < 128)
                            {
                                top = y;
                            }
                        }
                    }

                    if (bottom == height)
                    {
                        v = buf[y1 * width + x];
                        if (v < 128)
                        {
                            bottom = y1;
                        }
                        else
                        {
                            v = buf[y1 * width + (width - 1 - x)];
                            if (v < 128)
                            {
                                bottom = y1;
                            }
                        }
                    }
                }

                if (top != -1 && bottom != height)
                {
                    break;
                }
            }

            for (int x = 0; x < width; x++)
            {
                int x1 = width - 1 - x;

                for (int y = 0; y < y2; y++)
                {
                    if (left == -1)
                    {
                        v = buf[y * width + x];
                        if (v < 128)
                        {
                            left = x;
                        }
                        else
                        {
                            v = buf[(height - 1 - y) * width + x];
                            if (v < 128)
                            {
                                left = x;
                            }
                        }
                    }

                    if (right == width)
                    {
                        v = buf[y * width + x1];
                        if (v < 128)
                        {
                            right = x1;
                        }
                        else
                        {
                            v = buf[(height - 1 - y) * width + x1];
                            if (v < 128)
                            {
                                right = x1;
                            }
                        }
                    }
                }

                if (left != -1 && right != width)
                {
                    break;
                }
            }

            // Bounds are inclusive, hence the +1. A box no wider than half its height is widened
            // to half its height, ending at right, and a flat box is heightened the same way. A 2
            // × 16 stroke becomes 8 wide with X = right - 8, so a thin digit is not stretched
            // across the grid.
            Rectangle rc = new Rectangle(left, top, right - left + 1, bottom - top + 1);

            if (rc.Width <= rc.Height / 2)
            {
                rc.Width = rc.Height / 2;
                rc.X = right - rc.Width;
            }
            else if (rc.Height <= rc.Width / 2)
            {
                rc.Height = rc.Width / 2;
                rc.Y = bottom - rc.Height;
            }

            if (rc.Right == width)
                rc.Width -= 1;
            if (rc.Bottom == height)
                rc.Height -= 1;

            return rc;
        }

        /// <summary>
        /// Pairs a digit with its slice's left column and sorts ascending by that column. left lies
        /// within 0..gw, so the subtraction cannot overflow.
        /// </summary>
        private class RecNum : IComparer<RecNum>
        {
            public int left;
            public int num;

            public int Compare(RecNum x, RecNum y)
            {
                return x.left - y.left;
            }
        }
    }
}
