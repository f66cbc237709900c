/*
 * Describes a packed image buffer in which channel c of pixel (x, y) sits at buf[offset + y *
 * stride + x * step + c]; CreateImageBuffer fills it and RotateBuffer reads it.
 */
namespace PzlPaint
{
    public class PixelInfo
    {
        // 24/8ビット深度いずれかのイメージデータが格納されるバッファ
        public byte[] buf;

        // 座標(0,0)の、24/8ビット深度バッファ上の位置
        public int offset;

        // イメージデータが 8 / 24 ビット深度かを表す
        public int palette;

        // 24 ビットイメージデータにおける、イメージ行幅
        public int stride;

        // 24 : 3, 8 : 1 という感じ。
        public int step;

        public int width;

        public int height;

        public PixelInfo()
        {
        }
    }
}
