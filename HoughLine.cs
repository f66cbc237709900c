/*
 * Holds one detected line in normal form, with its angle in degrees and signed distance from the
 * image centre, plus its vote count and share of all votes, and converts it to two pixel end
 * points. CompareTo negates the Intensity comparison, so sorting puts the strongest line first.
 */
using System;
using System.Drawing;

namespace PzlPaint
{
    /// <summary>
    /// 存在検知ラインの情報を保持する
    /// </summary>
    public class HoughLine : IComparable
    {
        /// <summary>存在検知ラインの傾き(単位:度)</summary>
        public readonly double Theta;

        /// <summary>存在検知ラインの半径(単位:ピクセル)</summary>
        public readonly Int16 Radius;

        /// <summary>存在検知ラインの一致度数</summary>
        public readonly Int16 Intensity;

        /// <summary>ハフ特徴群中の一致率(Intensity / 総数)</summary>
        public readonly double RelativeIntensity;

        /// <summary>コンストラクタ。属性をセットする。</summary>
        public HoughLine(double theta, Int16 radius, Int16 intensity, double relativeIntensity)
        {
            this.Theta = theta;
            this.Radius = radius;
            this.Intensity = intensity;
            this.RelativeIntensity = relativeIntensity;
        }

        /// <summary>
        /// 一致度数比較デリゲート
        /// </summary>
        /// <param name="value">比較対象のレコード</param>
        /// <returns>一致度数の比較結果</returns>
        public int CompareTo(Object value)
        {
            return -this.Intensity.CompareTo(((HoughLine)value).Intensity);
        }

        /// <summary>ハフ特徴値による存在検知ラインの両端の座標を求める</summary>
        /// <param name="line">ハフ特徴値による存在検知ライン情報</param>
        /// <param name="width">幅(単位:ピクセル)</param>
        /// <param name="height">高さ(単位:ピクセル)</param>
        /// <param name="p1">直線の一端の座標が戻る</param>
        /// <param name="p2">直線のもう一端の座標が戻る</param>
        public static void GetLinePoint(HoughLine line, int width, int height, out Point p1, out Point p2)
        {
            int r = line.Radius;
            double theta = line.Theta;
            // A negative radius is made positive by turning the normal 180 degrees, which
            // describes the same line.
            if (r < 0)
            {
                // 180 <= theta <= 360 → 0 <= theta <= 180 方針
                theta += 180.0;
                r = -r;
            }
            // 指定された直線を画像に書き込む
            theta = (theta / 180.0) * Math.PI;  // ラジアンに変換

            int lw = width / 2;
            int lh = height / 2;

            double px = 0;
            double qx = 0;
            double py = 0;
            double qy = 0;
            // The test uses the unadjusted Theta. At 0 the line is vertical at x = Radius, with
            // end points on the top and bottom edges.
            if (line.Theta != 0.0)
            {
                px = -lw;
                qx = lw;

                // Solves x cos θ + y sin θ = r for y at the edges x = ±width/2, in centre
                // coordinates with y up.
                py = (-Math.Cos(theta) * px + r) / Math.Sin(theta);
                qy = (-Math.Cos(theta) * qx + r) / Math.Sin(theta);
            }
            else
            {
                px = line.Radius;
                qx = line.Radius;

                py = lh;
                qy = -lh;
            }
            // Shifts to top-left origin with y down: width 200, height 100, Theta 90 and Radius 10
            // give (0, 40) and (200, 40).
            p1 = new Point((int)px + lw, lh - (int)py);
            p2 = new Point((int)qx + lw, lh - (int)qy);
        }
    }
}
