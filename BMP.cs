/*
 * Reads pixels from a System.Drawing Bitmap in several formats and turns them into a packed 8-bit
 * gray or 24-bit BGR buffer plus a two-level mask. It can also rotate such a buffer with bilinear
 * sampling and write a byte mask out as an 8-bit BMP file. A BitmapEx instance caches a bitmap's
 * size, format and palette; LockBits must run before GetColor or GetGrayScale read the bits, and
 * UnlockBits releases them. CreateImageBuffer drives that cycle and returns a PixelInfo describing
 * its buffer, which RotateBuffer takes as input. Both builders flip rows vertically in their masks
 * and set the mask cut-off relative to the darkest sample found.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PzlPaint
{
    /// <summary>
    /// BMPファイルヘッダを表す構造体です。
    /// </summary>
    public struct BITMAPINFOHEADER
    {
        /// <summary>
        /// ヘッダサイズ
        /// </summary>
        public uint biSize;
        /// <summary>
        /// 画像の幅
        /// </summary>
        public int biWidth;
        /// <summary>
        /// 画像の高さ
        /// </summary>
        public int biHeight;
        /// <summary>
        /// プレーン数(常に1)
        /// </summary>
        public ushort biPlanes;
        /// <summary>
        /// 色ビット数
        /// </summary>
        public ushort biBitCount;
        /// <summary>
        /// 圧縮形式(0:無圧縮 1,2:RLE)
        /// </summary>
        public uint biCompression;
        /// <summary>
        /// イメージデータのサイズ(バイト数)
        /// </summary>
        public uint biSizeImage;
        /// <summary>
        /// 横方向解像度(pel/m)
        /// </summary>
        public int biXPelsPerMeter;
        /// <summary>
        /// 縦方向解像度(pel/m)
        /// </summary>
        public int biYPelsPerMeter;
        /// <summary>
        /// 使用色数(0の時はすべて使用)
        /// </summary>
        public uint biClrUsed;
        /// <summary>
        /// 重要色数(0の時もすべて重要)
        /// </summary>
        public uint biClrImportant;

        /// <summary>
        /// サイズ情報を構造体のサイズを用いて初期化します。
        /// </summary>
        public void Init()
        {
            // Marshal.SizeOf sums the sequential fields, 4+4+4+2+2+4+4+4+4+4+4 = 40 bytes, the
            // same as BitmapInfoHeaderSize; the two ushort fields sit together, so no padding is
            // added.
            biSize = (uint)Marshal.SizeOf(this);
        }
    }

    /// <summary>
    /// 希少？高速アクセスをサポートしているpng/bmp/tiff/jpeg形式ファイル 
    /// </summary>
    public class BitmapEx
    {
        /// <summary>
        /// BMPファイルヘッダのサイズ
        /// </summary>
        public const int BitmapFileHeaderSize = 14;

        /// <summary>
        /// BMP情報ヘッダのサイズ
        /// </summary>
        public const int BitmapInfoHeaderSize = 40;

        /// <summary>
        /// Wrapped bitmap. The constructor caches the fields below it from this bitmap, while
        /// bmdata, row and bits are set by LockBits and are only meaningful until UnlockBits.
        /// </summary>
        Bitmap bmp;

        int width;
        int height;
        PixelFormat pf;
        BitmapData bmdata;
        Color[] palette;
        int row;
        unsafe byte* bits;

        /// <summary>
        /// Bitmapクラス指定コンストラクタ 
        /// </summary>
        public BitmapEx(Bitmap bmp)
        {
            this.bmp = bmp;
            this.width = bmp.Width;
            this.height = bmp.Height;
            this.pf = bmp.PixelFormat;
            // GetColor indexes these palette entries for the 1-, 4- and 8-bit indexed formats.
            palette = bmp.Palette.Entries;
        }

        /// <summary>
        /// ビットマップデータにロックをかけ、データ・ポインタを設定します。 
        /// </summary>
        public unsafe void LockBits()
        {
            // 画像をロックする
            bmdata = bmp.LockBits(new Rectangle(0, 0, width, height),
              ImageLockMode.ReadOnly, bmp.PixelFormat);

            // ポインタを初期位置に進める
            bits = (byte*)bmdata.Scan0;
            // Rows are stepped by the stride, not by width times bytes per pixel, because scan
            // lines are padded. The lock keeps the bitmap's own PixelFormat, so GetColor decodes
            // the native byte layout.
            row = bmdata.Stride;
        }

        /// <summary>
        /// ビットマップデータのロックを解除します。
        /// </summary>
        public void UnlockBits()
        {
            // ロック解除
            bmp.UnlockBits(bmdata);
        }

        /// <summary>
        /// (x, y)の輝度値を取得します。
        /// </summary>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        private unsafe byte Get1bitPalette(int x, int y)
        {
            // Eight pixels per byte with the leftmost in the high bit. For x = 10 this reads byte
            // 1 of the row, shifts it right by 7 - 2 = 5 and keeps one bit; subtraction binds
            // tighter than >>, and >> tighter than &.
            return (byte)(bits[y * row + (x >> 3)] >> 7 - x % 8 & 1);
        }

        /// <summary>
        /// (x, y)の輝度値を取得します。
        /// </summary>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        private unsafe byte Get4bitPalette(int x, int y)
        {
            // Two pixels per byte: even x takes the high nibble ((~x & 1) << 2 = 4) and odd x the
            // low one (shift 0), so x = 3 reads byte 1 and keeps its low four bits.
            return (byte)(bits[y * row + (x >> 1)] >> ((~x & 1) << 2) & 0xF);
        }

        /// <summary>
        /// (x, y)の輝度値を取得します。
        /// </summary>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        private unsafe byte Get8bitPalette(int x, int y)
        {
            // One palette index per byte, so x is the byte offset within row y.
            return bits[y * row + x];
        }

        /// <summary>
        /// α合成演算を行います。
        /// </summary>
        private byte GetAlphaBlend(int a, int v)
        {
            // Composites the channel over a white background: a = 0 gives 255, a = 255 leaves v,
            // and a = 128 with v = 0 gives 0 + 255 - 128 = 127.
            v = v * a / 255 + 255 - a;

            // Clamping keeps the result within a byte should a or v fall outside 0..255.
            if (v > 255)
            {
                v = 255;
            }
            else if (v < 0)
            {
                v = 0;
            }

            return (byte)v;
        }

        /// <summary>
        /// (x, y) の画素の 8 ビット　濃淡値を取得します。
        /// </summary>
        public byte GetGrayScale(int x, int y)
        {
            // CreateImageBuffer calls it only when palette entry k is the gray 255 - k, so the
            // index is turned back into that gray.
            return (byte)(0xff - Get8bitPalette(x, y));
        }

        /// <summary>
        /// (x, y)のピクセル情報を取得します
        /// </summary>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        public unsafe Color GetColor(int x, int y)
        {
            // 座標値の補正
            if (x < 0)
            {
                x = 0;
            }
            else if (x >= width)
            {
                x = width - 1;
            }

            // Like x above, y is clamped, so out-of-range coordinates read the nearest edge pixel;
            // y = -3 reads row 0 and y = height reads row height - 1.
            if (y < 0)
            {
                y = 0;
            }
            else if (y >= height)
            {
                y = height - 1;
            }

            Color color;

            // Indexed formats look their index up in the cached palette, and the others build an
            // opaque color from the locked bytes. Any other format, such as 16-bit RGB565, reaches
            // the default case and throws.
            switch (pf)
            {
                case PixelFormat.Format1bppIndexed:
                    color = palette[Get1bitPalette(x, y)];
                    break;
                case PixelFormat.Format4bppIndexed:
                    color = palette[Get4bitPalette(x, y)];
                    break;
                case PixelFormat.Format8bppIndexed:
                    color = palette[Get8bitPalette(x, y)];
                    break;
                case PixelFormat.Format16bppRgb555:
                    {
                        // row is in bytes, so halving it indexes 16-bit words. Each channel is 5
                        // bits wide and is scaled from 0..31 to 0..255.
                        uint v = ((ushort*)bits)[y * row / 2 + x];
                        color = Color.FromArgb(
                          (byte)((v >> 10 & 0x1f) * 255 / 31),
                          (byte)((v >> 5 & 0x1f) * 255 / 31),
                          (byte)((v & 0x1f) * 255 / 31));
                    }
                    break;
                case PixelFormat.Format24bppRgb:
                    {
                        // 24-bit pixels are stored blue, green, red in memory, so p + 2 is red.
                        int p = y * row + x * 3;
                        color = Color.FromArgb(bits[p + 2], bits[p + 1], bits[p]);
                    }
                    break;
                case PixelFormat.Format32bppRgb:
                    {
                        // row >> 2 turns the byte stride into a count of 32-bit words. Read
                        // little-endian, the word is 0xAARRGGBB, and its top byte is ignored for
                        // this format.
                        uint v = ((uint*)bits)[y * (row >> 2) + x];
                        color = Color.FromArgb((byte)(v >> 16 & 0xff), (byte)(v >> 8 & 0xff), (byte)(v & 0xff));
                    }
                    break;
                case PixelFormat.Format32bppArgb:
                    {
                        uint v = ((uint*)bits)[y * (row >> 2) + x];
                        // Alpha is the top byte. Each channel is blended over white and the result
                        // is opaque, so a fully transparent pixel comes out white.
                        int a = (int)(v >> 24 & 0xff);
                        color = Color.FromArgb(
                          GetAlphaBlend(a, (int)(v >> 16 & 0xff)),
                          GetAlphaBlend(a, (int)(v >> 8 & 0xff)),
                          GetAlphaBlend(a, (int)(v & 0xff)));
                    }
                    break;
                default:
                    throw new System.Exception();
            }

            return color;
        }

        /// <summary>
        /// 画像バッファを確保し、8 ビット　濃淡画像か、24 ビット　カラー画像かに応じて、表現形式に応じたバッファ変数にイメージ情報を書き込む。
        /// </summary>
        public static PixelInfo CreateImageBuffer(Bitmap bmp, out byte[] binbuf, ProgressHander progress = null)
        {
            // Samples every pixel once under a single lock. If the progress callback returns
            // false, it unlocks the bits and returns null, and binbuf is left only partly filled.
            int height = bmp.Height;
            int width = bmp.Width;

            bool pal8 = false;
            if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                pal8 = true;

                // pal8 holds only for an 8-bit indexed bitmap whose palette is an inverted gray
                // ramp, entry k being gray 255 - k (entry 0 white, entry 255 black). Any other
                // palette falls back to the 24-bit path.
                for (int i = 255; i >= 0; --i)
                {
                    Color c = bmp.Palette.Entries[255 - i];
                    if (c.R != i || c.G != i || c.B != i)
                    {
                        pal8 = false;
                        break;
                    }
                }
            }

            PixelInfo pi = new PixelInfo();

            int offset = 0;
            // pal8 gives one byte per pixel and an 8-bit PixelInfo; otherwise each pixel takes
            // three bytes B, G, R. Rows are packed with no padding, so stride is width * inc, e.g.
            // 30 for width 10.
            int inc = pal8 ? 1 : 3;
            int stride = width * inc;
            pi.width = width;
            pi.height = height;
            pi.offset = offset;
            pi.palette = pal8 ? 8 : 24;
            pi.step = inc;
            pi.stride = stride;

            byte minvalue = 0xff;
            // binbuf first holds one value per pixel, the gray value or the smallest of R, G and
            // B, until the second pass turns it into the mask.
            binbuf = new byte[height * width];
            BitmapEx bitmapEx = new BitmapEx(bmp);
            byte[] orgbuf = new byte[height * stride];
            pi.buf = orgbuf;

            if (progress != null)
            {
                // プログレスメーター開始
                progress(ProgressState.ResetProgress, height);
            }

            bitmapEx.LockBits();
            for (int y = 0; y < height; ++y)
            {
                // Buffer row y is filled from image row height - y - 1, so row 0 of both buffers
                // is the bottom of the picture.
                int y1 = height - y - 1;
                if (progress != null && !progress(ProgressState.Progress, y))
                {
                    // プログレスメーター終了
                    bitmapEx.UnlockBits();
                    return null;
                }

                for (int x = 0; x < width; ++x)
                {
                    byte vm;
                    if (pal8)
                    {
                        // 指定座標のグレイ　スケール輝度値を取得
                        vm = bitmapEx.GetGrayScale(x, y1);
                        // In the 8-bit case stride equals width, so y * width addresses the same
                        // row.
                        orgbuf[y * width + x] = vm;
                    }
                    else
                    {
                        // 指定座標のカラー情報を取得
                        Color color = bitmapEx.GetColor(x, y1);
                        int o = y * stride + x * inc;
                        orgbuf[o + 0] = color.B;
                        orgbuf[o + 1] = color.G;
                        orgbuf[o + 2] = color.R;
                        // The darkest channel stands for the pixel, so a pure red pixel (255, 0,
                        // 0) counts as fully dark.
                        vm = System.Math.Min(color.R, System.Math.Min(color.G, color.B));
                    }
                    binbuf[y * width + x] = vm;
                    // minvalue ends as the smallest value seen anywhere, which is the darkest
                    // pixel.
                    minvalue = System.Math.Min(minvalue, vm);
                }
            }
            bitmapEx.UnlockBits();

            // The cut-off is three quarters of 255 plus minvalue: minvalue 0 gives 765 / 4 = 191,
            // and minvalue 40 gives 885 / 4 = 221.
            minvalue = (byte)((0xff + minvalue) * 3 / 4);
            int z = 0;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Pixels darker than the cut-off become 0xff and the rest 0, so the mask marks
                    // dark content with 0xff.
                    binbuf[z] = (binbuf[z] < minvalue) ? (byte)0xff : (byte)0;
                    ++z;
                }
            }

            return pi;
        }

        // row = (((w) * (depth) + 31) & ~31) >> 3
        public static int GetRowBytes(int w, int depth)
        {
            // + binds tighter than >>, so the bit count is rounded up to a multiple of 32 and
            // converted to bytes: w = 10 and depth = 8 give (80 + 31) >> 5 = 3 words, and << 2
            // makes 12 bytes.
            return w * depth + 31 >> 5 << 2;
        }

        // unsafe処理で最適化を行っている
        public static unsafe void Output(byte[] buf, int w, int h, string path)
        {
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format8bppIndexed);

            ColorPalette p = bmp.Palette;
            // Index i is gray i except index 1, which is red, so mask bytes 0 and 0xff come out
            // black and white and any byte 1 comes out red.
            for (int i = 0; i < 256; ++i)
            {
                p.Entries[i] = Color.FromArgb(i, i, i);
                if (i == 1)
                {
                    p.Entries[i] = Color.Red;
                }
            }
            bmp.Palette = p;

            // row is the 4-byte-aligned line width for 8 bits per pixel. buf itself is packed at w
            // bytes per row and must hold at least w * h bytes.
            int row = GetRowBytes(w, 8);

            BitmapData bmdata = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            byte* p0 = (byte*)bmdata.Scan0;

            int z = 0;
            for (int i = 0; i < h; ++i)
            {
                // Buffer row i is copied into scan line i, and the padding bytes at the end of
                // each line are not written.
                p0 = (byte*)bmdata.Scan0 + i * row;
                for (int j = 0; j < w; ++j)
                {
                    *(p0 + j) = buf[z++];
                }
            }

            bmp.UnlockBits(bmdata);

            // Dispose runs even when Save throws, so the bitmap is released on a failed write.
            try
            {
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            finally
            {
                bmp.Dispose();
            }
        }

        // 非高速化　かつ　微調整版
        public static void RotateBuffer(PixelInfo pi, double rt, out byte[] orgbuf, bool lineloose, out byte[] binbuf1, bool recnum, out byte[] binbuf2)
        {
            // Rotates pi by rt radians about its centre in 16.16 fixed point. Destination (x, y)
            // samples the source at fx = (x - w/2)cos - (y - h/2)sin + w/2 and fy = (x - w/2)sin +
            // (y - h/2)cos + h/2. rowx and rowy carry the y terms and grow by ndx = -sin and ndy =
            // cos per row.
            int rowx = 0;
            int rowy = 0;
            int dx = (int)(System.Math.Cos(rt) * 0x10000);
            int dy = (int)(System.Math.Sin(rt) * 0x10000);
            int ndx = (int)(System.Math.Cos(rt + 90 * System.Math.PI / 180) * 0x10000);
            int ndy = (int)(System.Math.Sin(rt + 90 * System.Math.PI / 180) * 0x10000);
            // offx and offy fold the centring into one constant each, subtracted per pixel; rt = 0
            // makes both 0, so fx = x * 0x10000.
            int offx = (int)((pi.width / 2.0 * (System.Math.Cos(rt) - 1) - System.Math.Sin(rt) * (pi.height / 2.0)) * 0x10000);
            int offy = (int)((pi.height / 2.0 * (System.Math.Cos(rt) - 1) + System.Math.Sin(rt) * (pi.width / 2.0)) * 0x10000);
            byte minvalue = 0xff;

            // to accumulates weighted channel sums for one pixel and is cleared before each pixel.
            int[] to = new int[pi.step];

            orgbuf = new byte[pi.stride * pi.height];
            binbuf1 = new byte[pi.width * pi.height];

            for (int y = 0; y < pi.height; ++y)
            {
                for (int x = 0; x < pi.width; ++x)
                {
                    int fx = rowx + x * dx - offx;
                    int fy = rowy + x * dy - offy;
                    // a and b are the top 8 bits of the fractional parts, 0..255. The arithmetic
                    // shifts floor negative coordinates, so fx = -0x8000 gives fx1 = -1 and a =
                    // 128.
                    int a = (fx >> 8) & 0xff;
                    int b = (fy >> 8) & 0xff;

                    // Weights for (fx1, fy1), (fx1+1, fy1), (fx1, fy1+1) and (fx1+1, fy1+1).
                    // Truncation makes them sum to a little under 255, e.g. a = b = 128 gives 63 +
                    // 63 + 63 + 64 = 253.
                    int[] o = new int[4]{
            (255 - a) * (255 - b) / 255,
                a     * (255 - b) / 255,
            (255 - a) *       b  / 255,
                a     *       b  / 255
          };

                    int fx1 = fx >> 16;
                    int fy1 = fy >> 16;
                    System.Array.Clear(to, 0, pi.step);
                    for (int dy1 = 0; dy1 < 2; ++dy1)
                    {
                        for (int dx1 = 0; dx1 < 2; ++dx1)
                        {
                            int fx2 = fx1 + dx1;
                            int fy2 = fy1 + dy1;
                            // Neighbours outside the source count as 255 in every channel, so
                            // areas rotated in from outside the picture become white.
                            if (fx2 < 0 || fx2 >= pi.width || fy2 < 0 || fy2 >= pi.height)
                            {
                                for (int c = 0; c < pi.step; ++c)
                                {
                                    to[c] += o[dy1 * 2 + dx1] * 255;
                                }
                            }
                            else
                            {
                                for (int c = 0; c < pi.step; ++c)
                                {
                                    // Reads the source through the PixelInfo layout: offset, then
                                    // stride per row and step per pixel, plus the channel.
                                    to[c] += o[dy1 * 2 + dx1] * pi.buf[pi.offset + fy2 * pi.stride + fx2 * pi.step + c];
                                }
                            }
                        }
                    }
                    byte u = 0xff;
                    for (int c = 0; c < pi.step; ++c)
                    {
                        // Dividing by 255 undoes the weight scale. u keeps the darkest channel of
                        // the pixel, as CreateImageBuffer does for its mask.
                        byte vm = (byte)(to[c] / 255);
                        orgbuf[y * pi.stride + x * pi.step + c] = vm;
                        u = System.Math.Min(u, vm);
                        minvalue = System.Math.Min(minvalue, u);
                    }
                    // The mask is flipped relative to orgbuf: destination row y goes to mask row
                    // height - y - 1.
                    binbuf1[(pi.height - y - 1) * pi.width + x] = u;
                }
                rowx += ndx;
                rowy += ndy;
            }

            // lineloose raises the cut-off from 80 to 98 percent of the way from the darkest
            // sample to 255, so more faint pixels become foreground.
            int s = lineloose ? 98 : 80;
            if (recnum)
            {
                binbuf2 = new byte[binbuf1.Length];
            }
            else
            {
                binbuf2 = null;
            }

            // With minvalue 0 and s = 80, p1 = 204 and l = 102; with minvalue 100, p1 = 155 * 80 /
            // 100 + 100 = 224 and l = 162.
            byte p1 = (byte)((0xff - minvalue) * s / 100 + minvalue);
            byte l = (byte)((0xff - minvalue) * 40 / 100 + minvalue);
            // binbuf1 gets 0xff where a sample is darker than p1. binbuf2 exists only when recnum
            // is set and uses the stricter 40 percent cut-off l, so it keeps only the darkest
            // pixels.
            for (int i = 0; i < binbuf1.Length; ++i)
            {
                byte value = binbuf1[i];
                binbuf1[i] = (value < p1) ? (byte)0xff : (byte)0;
                if (recnum)
                {
                    binbuf2[i] = (value < l) ? (byte)0xff : (byte)0;
                }
            }
        }
    }
}
