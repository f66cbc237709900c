/*
 * Static helpers that turn puzzle data into drawing and display text. FromPencilColor and
 * PencilColorName map the same palette enum to a drawing color and to a localized label.
 * DrawPuzzleChar paints one cell symbol into a rectangle: it draws a few box-drawing and geometric
 * characters as shapes and any other character as centered, rotatable text. CreateSquareNumberFont
 * sizes a font from a cell and a digit count. NumberToTypeStr builds the upper and lower label
 * strings of a numbered cell for each numbering style, using ConvertToLetter and ConvertToKansuzi
 * for letter and kanji forms.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PzlPaint
{
    public class GridTool
    {
        /// <summary>
        /// Divisor from cell height to stroke width for the line shapes in DrawPuzzleChar; a
        /// 30-pixel-high cell gets a 2-pixel pen.
        /// </summary>
        public const float LINERATE = 15.0f;
        /// <summary>
        /// Each enum member maps to a named system color or to explicit RGB components, and an
        /// unlisted value falls back to black. Transparent stays a real transparent color, so
        /// drawing with it paints nothing. Keep these cases in step with PencilColorName when the
        /// enum grows.
        /// </summary>
        static public Color FromPencilColor(PencilColor c)
        {
            switch (c)
            {
                case PencilColor.Black:
                    return Color.Black;
                case PencilColor.Yellow:
                    return Color.Yellow;
                case PencilColor.YellowGreen:
                    return Color.YellowGreen;
                case PencilColor.Green:
                    return Color.Green;
                case PencilColor.LightBlue:
                    return Color.LightBlue;
                case PencilColor.Blue:
                    return Color.Blue;
                case PencilColor.Purple:
                    return Color.Purple;
                case PencilColor.Pink:
                    return Color.Pink;
                case PencilColor.Red:
                    return Color.Red;
                case PencilColor.Orange:
                    return Color.Orange;
                case PencilColor.PaleOrange:
                    // Colors with no matching named system color are built from explicit red,
                    // green and blue components with full opacity.
                    return Color.FromArgb(0xFF, 0xE6, 0xCE);
                case PencilColor.Brown:
                    return Color.Brown;
                case PencilColor.BrightYellow:
                    return Color.FromArgb(0xF8, 0xB5, 0x00);
                case PencilColor.Ocher:
                    return Color.FromArgb(0xC3, 0x91, 0x43);
                case PencilColor.DarkGreen:
                    return Color.DarkGreen;
                case PencilColor.UltraMarine:
                    return Color.FromArgb(0x46, 0x5D, 0xAA);
                case PencilColor.Violet:
                    return Color.Violet;
                case PencilColor.Burgundy:
                    return Color.FromArgb(0xDA, 0x50, 0x8F);
                case PencilColor.Vermillion:
                    return Color.FromArgb(0xEF, 0x45, 0x4A);
                case PencilColor.DarkBrown:
                    return Color.FromArgb(0x5C, 0x40, 0x33);
                case PencilColor.Gray:
                    return Color.Gray;
                case PencilColor.Silver:
                    return Color.Silver;
                case PencilColor.Gold:
                    return Color.Gold;
                case PencilColor.Transparent:
                    return Color.Transparent;
                default:
                    return Color.Black;
            }
        }
        /// <summary>
        /// Returns the localized label from the resource table for the same members that
        /// FromPencilColor handles. Transparent gets the delete label rather than a color name. An
        /// unlisted value falls back to the black label, the same fallback FromPencilColor uses.
        /// </summary>
        static public string PencilColorName(PencilColor c)
        {
            switch (c)
            {
                case PencilColor.Black:
                    return Properties.Resources.PenColor_Black;
                case PencilColor.Yellow:
                    return Properties.Resources.PenColor_Yellow;
                case PencilColor.YellowGreen:
                    return Properties.Resources.PenColor_YellowGreen;
                case PencilColor.Green:
                    return Properties.Resources.PenColor_Green;
                case PencilColor.LightBlue:
                    return Properties.Resources.PenColor_LightBlue;
                case PencilColor.Blue:
                    return Properties.Resources.PenColor_Blue;
                case PencilColor.Purple:
                    return Properties.Resources.PenColor_Purple;
                case PencilColor.Pink:
                    return Properties.Resources.PenColor_Pink;
                case PencilColor.Red:
                    return Properties.Resources.PenColor_Red;
                case PencilColor.Orange:
                    return Properties.Resources.PenColor_Orange;
                case PencilColor.PaleOrange:
                    return Properties.Resources.PenColor_PaleOrange;
                case PencilColor.Brown:
                    return Properties.Resources.PenColor_Brown;
                case PencilColor.BrightYellow:
                    return Properties.Resources.PenColor_BrightYellow;
                case PencilColor.Ocher:
                    return Properties.Resources.PenColor_Ocher;
                case PencilColor.DarkGreen:
                    return Properties.Resources.PenColor_DarkGreen;
                case PencilColor.UltraMarine:
                    return Properties.Resources.PenColor_UltraMarine;
                case PencilColor.Violet:
                    return Properties.Resources.PenColor_Violet;
                case PencilColor.Burgundy:
                    return Properties.Resources.PenColor_Burgundy;
                case PencilColor.Vermillion:
                    return Properties.Resources.PenColor_Vermillion;
                case PencilColor.DarkBrown:
                    return Properties.Resources.PenColor_DarkBrown;
                case PencilColor.Gray:
                    return Properties.Resources.PenColor_Gray;
                case PencilColor.Silver:
                    return Properties.Resources.PenColor_Silver;
                case PencilColor.Gold:
                    return Properties.Resources.PenColor_Gold;
                case PencilColor.Transparent:
                    return Properties.Resources.PenColor_Delete;
                default:
                    return Properties.Resources.PenColor_Black;
            }
        }
        /// <summary>
        /// Draws one cell glyph into rc in the given color. rotate is used as a quarter-turn count,
        /// with its integer value times 90 degrees. The null character draws nothing, so empty
        /// cells can be passed in without a check.
        /// </summary>
        static public void DrawPuzzleChar(Graphics g,Font font,Color color,RectangleF rc,char c,CharRotate rotate)
        {
            if (c == '\0')
                return;
            if (c == '■')
            {
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillRectangle(brush, rc);
            }
            else if (c == '╳')
            {
                // Both diagonals end one pixel in from the right and bottom edges, which keeps the
                // strokes inside rc.
                using (Pen pen = new Pen(color, rc.Height / LINERATE))
                {
                    g.DrawLine(pen, rc.Left, rc.Top, rc.Right - 1.0f, rc.Bottom - 1.0f);
                    g.DrawLine(pen, rc.Left, rc.Bottom - 1.0f, rc.Right - 1.0f, rc.Top);
                }
            }
            else if (c == '╱' || c == '╲')
            {
                // '╲' is '╱' turned a quarter: R0 or R180 becomes R90, and R90 or R270 becomes R0.
                // The single branch below then picks the diagonal, so '╲' at R0 draws the top-left
                // to bottom-right line.
                if (c == '╲')
                {
                    if (rotate == CharRotate.R0 || rotate == CharRotate.R180)
                        rotate = CharRotate.R90;
                    else
                        rotate = CharRotate.R0;
                }
                using (Pen pen = new Pen(color, rc.Height / LINERATE))
                {
                    // A half turn maps a diagonal onto itself, so even quarter-turns draw
                    // bottom-left to top-right and odd ones draw the other diagonal.
                    if (rotate == CharRotate.R0 || rotate == CharRotate.R180)
                        g.DrawLine(pen, rc.Left, rc.Bottom - 1.0f, rc.Right - 1.0f, rc.Top);
                    else
                        g.DrawLine(pen, rc.Left, rc.Top, rc.Right - 1.0f, rc.Bottom - 1.0f);
                }
            }
            else if (c == '◢' || c == '◣' || c == '◤' || c == '◥')
            {
                // All four triangles are reduced to '◢' turned by an extra offset. A result of 360
                // or more is wrapped into 0–359.
                int deg = (int)rotate * 90;
                if (c == '◣')
                    deg += 90;
                else if (c == '◤')
                    deg += 180;
                else if (c == '◥')
                    deg += 270;
                // The largest sum is 270 + 270 = 540, so one subtraction is enough. For example,
                // '◥' at R270 gives 540 - 360 = 180, the top-left triangle.
                if (deg >= 360)
                    deg -= 360;

                PointF[] pts = new PointF[3];

                // At 0 the bottom-right half ('◢') is filled, and each further 90 degrees moves
                // the right angle clockwise: 90 puts it bottom-left, 180 top-left, and the
                // remaining case (270) top-right.
                if (deg == 0)
                {
                    pts[0] = new PointF(rc.Left, rc.Bottom);
                    pts[1] = new PointF(rc.Right, rc.Top);
                    pts[2] = new PointF(rc.Right, rc.Bottom);
                }
                else if (deg == 90)
                {
                    pts[0] = new PointF(rc.Left, rc.Bottom);
                    pts[1] = new PointF(rc.Left, rc.Top);
                    pts[2] = new PointF(rc.Right, rc.Bottom);
                }
                else if (deg == 180)
                {
                    pts[0] = new PointF(rc.Left, rc.Bottom);
                    pts[1] = new PointF(rc.Left, rc.Top);
                    pts[2] = new PointF(rc.Right, rc.Top);
                }
                else
                {
                    pts[0] = new PointF(rc.Left, rc.Top);
                    pts[1] = new PointF(rc.Right, rc.Top);
                    pts[2] = new PointF(rc.Right, rc.Bottom);
                }
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillPolygon(brush, pts);
            }
            else if (c == '◖' || c == '◗')
            {
                float cx, cy;
                // '◗' is '◖' turned half way, so its rotation is advanced by two quarters before
                // the shared code below.
                if (c == '◗')
                {
                    switch (rotate)
                    {
                        case CharRotate.R0:
                            rotate = CharRotate.R180;
                            break;
                        case CharRotate.R90:
                            rotate = CharRotate.R270;
                            break;
                        case CharRotate.R180:
                            rotate = CharRotate.R0;
                            break;
                        case CharRotate.R270:
                            rotate = CharRotate.R90;
                            break;
                    }
                }
                // FillPie takes the bounding box of a full ellipse the size of rc. (cx, cy)
                // offsets that box by half a cell so the chosen half lands inside rc. At R0 the
                // box starts at rc.X + W/2, and the start angle -270 equals 90 degrees. The
                // 180-degree sweep therefore covers the ellipse's left half, which spans rc.X +
                // W/2 to rc.Right, with the flat side on the right edge.
                if (rotate == CharRotate.R90)    // 右　下
                {
                    cx = rc.X;
                    cy = rc.Y + rc.Height / 2.0f;
                }
                else if (rotate == CharRotate.R180)    // 左　下
                {
                    cx = rc.X - rc.Width / 2.0f;
                    cy = rc.Y;
                }
                else if (rotate == CharRotate.R270)    // 左　上
                {
                    cx = rc.X;
                    cy = rc.Y - rc.Height / 2.0f;
                }
                else                        // 右　上
                {
                    cx = rc.X + rc.Width / 2.0f;
                    cy = rc.Y;
                }
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillPie(brush, cx, cy, rc.Width, rc.Height, (int)rotate * 90 - 270.0f, 180.0f);
            }
            else                // 文字
            {
                // Any other character is drawn as text centered in rc.
                string str = c.ToString();

                SizeF cflsize = g.MeasureString(str, font);
                // Height-to-width ratio of the rendered glyph. A glyph taller than it is wide gets
                // a ratio above 1 and is stretched horizontally by it below; one measuring 20 wide
                // and 30 tall is widened 1.5 times.
                float cflrate = cflsize.Height / cflsize.Width;

                // The transform moves the cell center to the origin, stretches, rotates by the
                // quarter turns, then moves back onto rc one pixel lower. Scaling and rotation
                // therefore pivot on the cell center, and the string drawn into a rectangle at the
                // origin lands over rc.
                Matrix ma = new Matrix();
                ma.Translate(-rc.Width / 2.0f,-rc.Height / 2.0f,MatrixOrder.Append);
                if (cflrate > 1.0f)
                    ma.Scale(cflrate, 1.0f, MatrixOrder.Append);
                if (rotate != CharRotate.R0)
                    ma.Rotate((int)rotate * 90.0f,MatrixOrder.Append);
                ma.Translate(rc.Width / 2.0f + rc.X, rc.Height / 2.0f + rc.Y + 1.0f, MatrixOrder.Append);
                // This replaces g's transform, and ResetTransform below leaves g at identity, so a
                // transform the caller set before this call is not restored.
                g.Transform = ma;
                using (SolidBrush brush = new SolidBrush(color))
                {
                    StringFormat sf = StringFormat.GenericDefault;
                    // Centering on both axes keeps the glyph on the pivot point that the rotation
                    // uses.
                    sf.Alignment = sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(str, font, brush, new RectangleF(0.0f, 0.0f, rc.Width, rc.Height), sf);
                }
                g.ResetTransform();
                ma.Dispose();
            }
        }

        /// <summary>
        /// マス目数字用フォントを生成します。
        /// </summary>
        /// <param name="g">Graphicsオブジェクト</param>
        /// <param name="width">マスの幅</param>
        /// <param name="height">マスの高さ</param>
        /// <returns>作成されたフォント</returns>
        static public Font CreateSquareNumberFont(Graphics g,float width,float height,int place)
        {
            // Measures a string of place zeros at a 100-pixel reference size, then scales the
            // height so that this string fills the cell width, capped at the cell height. Example:
            // if "00" measures 120 by 130 at 100 pixels in a 30 by 30 cell, rate is 0.25 and the
            // height 32.5 is capped to 30. The caller owns and must dispose the returned font.
            Font font = new Font(Program.BasicFontName, 100.0f, GraphicsUnit.Pixel);

            SizeF fntsize = g.MeasureString(new string('0', place), font);

            // The reference font is only needed for measuring, so it is released before the sized
            // font is created.
            font.Dispose();

            float rate = width / fntsize.Width;
            float font_height = fntsize.Height * rate;
            if (font_height > height)
                font_height = height;

            return new Font(Program.BasicFontName, font_height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Bijective base-26 lettering: 1 is A, 26 is Z, 27 is AA. wide selects full-width letters
        /// and upper selects the case. Zero or negative input yields an empty string.
        /// </summary>
        static public string ConvertToLetter(int number,bool upper,bool wide)
        {
            char baseChar;
            if (wide)
                baseChar = upper ? 'Ａ' : 'ａ';
            else
                baseChar = upper ? 'A' : 'a';
            string str = "";
            // Decrementing before taking each digit leaves the alphabet with no zero digit.
            // Tracing 27: the first pass takes 26 % 26 = 0 for A and leaves 26 / 26 = 1; the
            // second pass takes 0 for A and leaves 0, giving AA.
            for (; number > 0; number /= 26)
                str = (char)((--number) % 26 + baseChar) + str;
            return str;
        }
        /// <summary>
        /// Writes values from 0 to 9999 in kanji numerals. A place whose digit is 1 shows only its
        /// unit, a 0 place shows nothing, and the ones digit appears only when it is non-zero. For
        /// 1234, thousands 1 gives 千, hundreds 2 gives 二百, tens 3 gives 三十 and ones 4 gives 四,
        /// producing 千二百三十四. Zero returns an empty string, and 10 returns 十.
        /// </summary>
        static public string ConvertToKansuzi(int number)
        {
            string returnText = string.Empty;
            string numbers = "〇一二三四五六七八九";
            int tousan = number / 1000;
            int hyakutousan = number / 100 % 10;
            int juutousan = number / 10 % 10;
            int hitousan = number % 10;
            if (tousan >= 2)
                returnText = numbers[tousan] + "千";
            else if (tousan == 1)
                returnText += "千";

            if (hyakutousan >= 2)
                returnText += numbers[hyakutousan] + "百";
            else if (hyakutousan == 1)
                returnText += "百";

            if (juutousan >= 2)
                returnText += numbers[juutousan] + "十";
            else if (juutousan == 1)
                returnText += "十";

            if (hitousan >= 1)
                returnText += numbers[hitousan];

            return returnText;
        }
        /// <summary>
        /// Puts a newline between every pair of characters so a label reads top to bottom; "ab"
        /// becomes "a", newline, "b". cnt adds the length of the newlines already inserted, so
        /// index i + cnt stays just after the i-th original character. Empty input is returned
        /// unchanged.
        /// </summary>
        static public string ConvertVertical(string str)
        {
            int cnt = 0;
            int len = str.Length;
            if (len < 1)
                return str;
            for (int i = 1; i < len; ++i)
            {
                str = str.Insert(i + cnt,Environment.NewLine);
                cnt += Environment.NewLine.Length;
            }
            return str;
        }
        /// <summary>
        /// Builds the upper and lower label strings of a cell. Both start as the decimal form of a
        /// and b, or empty for NO_NUMBER, and each numbering style then hides or rewrites them. pg
        /// and gpos are used only by the board styles, where gpos is a main-grid position and
        /// margin cells lie outside 0 to Size.
        /// </summary>
        static public void NumberToTypeStr(PuzzleGrid pg,Point gpos,SquareNumber sn, NumberType type, out string top, out string bottom)
        {
            if (sn.a != SquareNumber.NO_NUMBER)
                top = sn.a.ToString();
            else
                top = string.Empty;
            if (sn.b != SquareNumber.NO_NUMBER)
                bottom = sn.b.ToString();
            else
                bottom = string.Empty;

            // Crossword styles hide upper numbers of zero or less and show b as a letter: -2 gives
            // "b" and 28 gives "AB".
            if (type == NumberType.Crossword || type == NumberType.Numcro)
            {
                if (sn.a <= 0)
                    top = string.Empty;
                if (sn.b < 0 && sn.b != SquareNumber.NO_NUMBER)
                    bottom = ConvertToLetter(-sn.b,false,false);
                else if (sn.b > 0)
                    bottom = ConvertToLetter(sn.b, true, false);
            }
            else if (type == NumberType.Kenken)
            {
                // A zero clue is hidden. Otherwise b counts up from 1 through the four operators,
                // so b = 3 appends × and b = 5 wraps back to ＋.
                if (sn.a == 0)
                    top = string.Empty;
                else if (sn.b > 0)
                    top += "＋－×÷"[(sn.b - 1) % 4];
            }
            else if (type == NumberType.Arrow)
            {
                // b selects a direction: 1 is ←, 2 is ↑, 3 is →, 4 is ↓, and the cycle repeats
                // after that.
                if (sn.b > 0)
                    bottom = "←↑→↓"[(sn.b - 1) % 4].ToString();
            }
            else if (type == NumberType.Kakkuro)
            {
                // A zero on either side is hidden rather than shown as 0.
                if (sn.a == 0)
                    top = string.Empty;
                if (sn.b == 0)
                    bottom = string.Empty;
            }
            else if (type == NumberType.Shogi || type == NumberType.Chess)
            {
                // Only margin cells get board labels. Shogi's left or right margins take kanji
                // numerals, chess's top or bottom margins take wide letters.
                if (!pg.IsOnMainGrid(gpos))
                {
                    if (pg.NumberType == NumberType.Shogi && ((gpos.X < 0)
                            || gpos.X >= pg.Size.Width))
                    {
                        // For example, a = 12 gives 十二.
                        top = ConvertToKansuzi(sn.a);
                    }
                    else if (pg.NumberType == NumberType.Chess && ((gpos.Y < 0)
                            || gpos.Y >= pg.Size.Height))
                    {
                        // Chess letters: 3 gives the full-width Ｃ and -3 gives the lowercase ｃ.
                        if (sn.a < 0)
                            top = ConvertToLetter(-sn.a, false, true);
                        else
                            top = ConvertToLetter(sn.a, true, true);
                    }
                }
            }
         }
    }
}
