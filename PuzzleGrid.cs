/*
 * Holds the numbers placed on a puzzle grid and its margin. PuzzleGrid keeps one array of
 * SquareNumber objects covering the main area plus the margins. Callers address it either with
 * main-grid coordinates, where margin cells are negative or past Size, or with raw array indices
 * when shift is false. Changing Size or Margin rebuilds the array through UpdateGrid, which moves
 * kept cells so margin entries stay beside the same edge. maxplace tracks the widest number so
 * that CreateSquareNumberFont can size text to fit a cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// A cell's upper value a, its lower value b and its pencil color.
    /// </summary>
    public class SquareNumber
    {
        /// <summary>
        /// Marks a side as empty; SetNumber stores a cell as null when both sides hold this value.
        /// </summary>
        public const int NO_NUMBER = -32768;

        public int a, b;
        public PencilColor color;

        public SquareNumber(int _a, int _b, PencilColor pc)
        {
            Initialize(_a, _b,pc);
        }

        public SquareNumber(int _a, int _b)
        {
            Initialize(_a, _b, PencilColor.Black);
        }

        public void Initialize(int _a, int _b, PencilColor pc)
        {
            a = _a;
            b = _b;
            color = pc;
        }
    }
    public class PuzzleGrid
    {
        private SquareNumber[,] num_temp;
        private int maxplace;
        private NumberType numtype;

        private SizeF gridsize;

        private Padding margin;
        private Size size;

        private List<TraceImage> bgimages;

        public PuzzleGrid()
        {
            Initailize(new Size(10, 10), new Padding(0));
        }

        public PuzzleGrid(Size sz, Padding pd)
        {
            Initailize(sz, pd);
        }

        /// <summary>
        /// size and margin must be set before the array is created, because AllSize is computed
        /// from them. The default grid is 10 by 10, with no margin and 30-pixel cells.
        /// </summary>
        private void Initailize(Size sz, Padding pd)
        {
            numtype = NumberType.Full;
            gridsize = new SizeF(30.0f, 30.0f);

            bgimages = new List<TraceImage>();

            size = sz;
            margin = pd;

            maxplace = 1;

            num_temp = new SquareNumber[AllSize.Width, AllSize.Height];
        }

        public int MaxPlace { get { return maxplace; } }
        public NumberType NumberType
        {
            get { return numtype; }
            set { numtype = value; }
        }
        public SizeF GridSize
        {
            get { return gridsize; }
            set { gridsize = value; }
        }
        public Padding Margin
        {
            get { return margin; }
            // Setting Margin or Size goes through UpdateGrid, which relocates existing cells;
            // NumberType and GridSize are plain stores.
            set { UpdateGrid(size, value); }
        }
        public Size Size
        {
            get { return size; }
            set { UpdateGrid(value, margin); }
        }
        /// <summary>
        /// 数字の桁数を求めます。
        /// </summary>
        /// <param name="val">数字</param>
        /// <returns>桁数</returns>
        public static int GetPlace(int val)
        {
            // Counts decimal digits: 0 gives 1, 7 gives 1 and 123 gives 3.
            if (val == 0)
                return 1;
            int sign = (val < 0 ? 1 : 0);
            int cnt = 0;
            while (0 < val)
            {
                val /= 10;
                ++cnt;
            }
            return cnt + sign;
        }
        /// <summary>
        /// Copies each old cell into a new array of the new total size. Rows and columns keep their
        /// distance from the main grid's top and left edges. Those in the bottom or right margin
        /// are also shifted by the size change, so they stay beside the new bottom or right edge.
        /// Main-area cells past the new size are dropped, as are cells that land outside the new
        /// array.
        /// </summary>
        private void UpdateGrid(Size s,Padding m)
        {
            if (s.Equals(size) && m.Equals(margin))    // 等しいなら変えない
                return;
            SquareNumber[,] newnum = new SquareNumber[s.Width + m.Horizontal, s.Height + m.Vertical];

            if (num_temp != null)
            {
                int maxa = int.MinValue, maxb = int.MaxValue;
                int mx, my;
                // Example: 10 rows shrink to 8, with one margin row on each side. Old
                // bottom-margin row 11 moves to 11 - 0 - 2 = 9, the new bottom margin. Old main
                // rows 9 and 10 map to 9 and 10, reach 8 + 1 and are skipped.
                int heightdiff = size.Height - s.Height;
                for (int j = 0; j < size.Height + margin.Vertical; ++j)
                {
                    if (j < margin.Top)
                    {
                        my = j - (margin.Top - m.Top);
                    }
                    else if (j >= size.Height + margin.Top)
                    {
                        my = j - (margin.Top - m.Top) - heightdiff;
                    }
                    else
                    {
                        my = j - (margin.Top - m.Top);
                        if (my >= s.Height + m.Top)
                            continue;
                    }
                    if (my < 0)
                        continue;
                    if (my >= s.Height + m.Vertical)
                        break;

                    for (int i = 0; i < size.Width + margin.Horizontal; ++i)
                    {
                        if (num_temp[i, j] == null)
                            continue;
                        if (i < margin.Left)
                        {
                            mx = i - (margin.Left - m.Left);
                        }
                        else if (i >= size.Width + margin.Left)
                        {
                            mx = i - (margin.Left - m.Left) - (size.Width - s.Width);
                        }
                        else
                        {
                            mx = i - (margin.Left - m.Left);
                            if (mx >= s.Width + m.Left)
                                continue;
                        }
                        if (mx < 0)
                            continue;
                        if (mx >= s.Width + m.Horizontal)
                            break;

                        newnum[mx, my] = num_temp[i, j];
                        if (newnum[mx, my] != null)
                        {
                            maxa = Math.Max(maxa, newnum[mx, my].a);
                            maxb = Math.Min(maxb, newnum[mx, my].b);
                        }
                    }
                }
                // maxplace is recomputed from the cells that were kept, and is 1 when none were
                // kept.
                maxa = maxa != int.MinValue ? GetPlace(maxa) : 1;
                maxb = maxb != int.MaxValue ? GetPlace(maxb) : 1;
                maxplace = Math.Max(maxa, maxb);
            }
            num_temp = newnum;
            margin = m;
            size = s;
        }
        /// <summary>
        /// With shift true, x and y are main-grid coordinates and are offset by the left and top
        /// margin to get array indices. With shift false they are already indices and are converted
        /// back only for the IsOnGrid check. Positions outside the grid, including margin corners,
        /// are ignored. A null number, or one with both sides NO_NUMBER, clears the cell. maxplace
        /// only grows here, from the digit count of a.
        /// </summary>
        public void SetNumber(int x,int y,SquareNumber num,bool shift = true)
        {
            if (!IsOnGrid(shift ? x : x - margin.Left, shift ? y : y - margin.Top))
                return;

            int tx = x;
            int ty = y;
            if(shift){
                tx += margin.Left;
                ty += margin.Top;
            }

            if (num == null || num.a == SquareNumber.NO_NUMBER && num.b == SquareNumber.NO_NUMBER)
            {
                num_temp[tx, ty] = null;
                return;
            }

            int val = GetPlace(num.a);
            maxplace = Math.Max(maxplace, val);
            num_temp[tx, ty] = num;
        }
        /// <summary>
        /// 指定した座標の数字を取得します。
        /// </summary>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <returns>座標に対応した数字</returns>
        public SquareNumber GetNumber(int x, int y,bool shift)
        {
            if(shift)
                return GetNumber(x + margin.Left, y + margin.Top);
            return GetNumber(x, y);
        }
        /// <summary>
        /// Takes raw array indices; any position outside the array returns null, the same result as
        /// an empty cell.
        /// </summary>
        public SquareNumber GetNumber(int x, int y)
        {
            // VALID
            if (x < 0 || y < 0 || x >= num_temp.GetLength(0)
                || y >= num_temp.GetLength(1))
            {
                // INVALID
                return null;
            }

            return num_temp[x, y];
        }
        public void ResetNumber()
        {
            // Empties every cell but leaves maxplace as it was.
            Array.Clear(num_temp, 0, num_temp.Length);
        }

        public List<TraceImage> TraceImages { get { return bgimages; } }
        /// <summary>
        /// Disposes each trace image, so images added to TraceImages belong to the grid from then
        /// on.
        /// </summary>
        public void ResetTraceImages()
        {
            foreach (TraceImage img in bgimages)
                img.image.Dispose();
            bgimages.Clear();
        }
        
        public Size AllSize
        {
            get { return new Size(size.Width + margin.Horizontal, size.Height + margin.Vertical); }
        }

        /// <summary>
        /// Takes main-grid coordinates. Margin cells count only in the strips beside the main grid,
        /// not in the corners where two margins meet. With a 10 by 10 grid and a margin of 1, (-1,
        /// 5) and (10, 5) are on the grid, while (-1, -1) and (10, 10) are not.
        /// </summary>
        public bool IsOnGrid(int x, int y)        // 1*1マスの中にいるか
        {
            if (x < -Margin.Left || y < -Margin.Top)
                return false;
            if (x >= Size.Width + Margin.Right || y >= Size.Height + Margin.Bottom)
                return false;
            if (x < 0)
            {
                if (y < 0 || y >= AllSize.Height - Margin.Vertical)
                    return false;
            }
            if (x >= AllSize.Width - Margin.Horizontal)
            {
                if (y < 0 || y >= AllSize.Height - Margin.Vertical)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// True only inside the main area, 0 to Size - 1 on both axes, so every margin cell is
        /// excluded.
        /// </summary>
        public bool IsOnMainGrid(Point gpos)
        {
            if (gpos.X < 0 || gpos.Y < 0
                || gpos.X >= Size.Width || gpos.Y >= Size.Height)
                return false;
            return true;
        }
        public Font CreateSquareNumberFont(Graphics g)
        {
            // Passing maxplace makes the widest number placed so far fit the cell width.
            return GridTool.CreateSquareNumberFont(g, gridsize.Width, gridsize.Height, maxplace);
        }
    }

    /// <summary>
    /// A background image together with the position it is drawn at.
    /// </summary>
    public class TraceImage
    {
        public Point pos;
        public Image image;
        public TraceImage(Image img, Point pos)
        {
            image = img;
            this.pos = pos;
        }
    }
}
