/*
 * Builds the editor's custom mouse cursors once, in the static constructor, which runs before any
 * property is first read. The system cursor size selects 24- or 32-pixel source images. Each
 * cursor is drawn onto a transparent bitmap twice the image size, with the requested hotspot at
 * the bitmap's center, and turned into an icon-based Cursor. The pen-family cursors also get a
 * small badge image that marks the tool mode.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PzlPaint
{
    public class PuzzleCursor
    {
        public static Cursor Pan { get { return cur_pan; } }
        public static Cursor Pen { get { return cur_pen; } }
        public static Cursor Keyboard { get { return cur_key; } }
        public static Cursor Dictionary { get { return cur_dic; } }
        public static Cursor Number { get { return cur_number; } }
        public static Cursor Line { get { return cur_line; } }
        public static Cursor Fill { get { return cur_fill; } }
        public static Cursor PenSpuit { get { return cur_pen_spuit; } }
        public static Cursor NumSpuit { get { return cur_num_spuit; } }
        public static Cursor PenErase { get { return cur_pen_erase; } }
        public static Cursor NumErase { get { return cur_num_erase; } }
        public static Cursor Image { get { return cur_image; } }
        public static Cursor Text { get { return cur_text; } }

        static Cursor cur_pan = null;
        static Cursor cur_pen = null;
        static Cursor cur_key = null;
        static Cursor cur_dic = null;
        static Cursor cur_fill = null;
        static Cursor cur_line = null;
        static Cursor cur_number = null;

        static Cursor cur_pen_spuit = null;
        static Cursor cur_num_spuit = null;

        static Cursor cur_pen_erase = null;
        static Cursor cur_num_erase = null;

        static Cursor cur_image = null;
        static Cursor cur_text = null;
        /// <summary>
        /// Creates eleven cursors in one loop. Index i selects the base image (pencil for 0–4 and
        /// 9–10, spuit for 5–6, erase for 7–8) and, in the first switch, the badge; the second
        /// switch selects the field that stores the result. Both switches must keep the same index
        /// order. pt is the hotspot within the base image.
        /// </summary>
        static void CreatePenCursor(bool small,Point pt)
        {
            for (int i = 0; i < 11; ++i)
            {
                Image ic;
                if (i <= 4 || i >= 9)
                {
                    ic = small ? Properties.Resources.pencil24 : Properties.Resources.pencil32;
                }
                else if (i <= 6)
                {
                    ic = small ? Properties.Resources.spuit24 : Properties.Resources.spuit32;
                }
                else
                {
                    ic = small ? Properties.Resources.erase24 : Properties.Resources.erase32;
                }

                Rectangle rc = new Rectangle(0, 0, ic.Width, ic.Height);
                Bitmap bmp = new Bitmap(rc.Width * 2, rc.Height * 2, PixelFormat.Format32bppArgb);
                Graphics pg = Graphics.FromImage(bmp);
                Bitmap putb = null;
                switch (i)
                {
                    case 0:
                        putb = Properties.Resources.A0;
                        break;
                    case 1:
                        putb = Properties.Resources.keyboard;
                        break;
                    case 2:
                        putb = Properties.Resources.book;
                        break;
                    case 3:
                        putb = Properties.Resources.number;
                        break;
                    case 4:
                        putb = Properties.Resources.line_cur;
                        break;
                    case 5:
                        putb = Properties.Resources.A0;
                        break;
                    case 6:
                        putb = Properties.Resources.number;
                        break;
                    case 7:
                        putb = Properties.Resources.A0;
                        break;
                    case 8:
                        putb = Properties.Resources.number;
                        break;
                    case 9:
                        putb = Properties.Resources.images;
                        break;
                    case 10:
                        putb = Properties.Resources.text;
                        break;
                }
                if(putb != null){
                    // The badge side is 12 pixels for 24-pixel icons and 16 otherwise. With the
                    // bottom-left hotspot, the badge covers the lower-right quarter of the area
                    // the base image occupies, e.g. x 36–48 and y 12–24 in the small set.
                    int pesz = ic.Width == 24 ? 12 : 16;
                    Rectangle putrc = new Rectangle(rc.Width + pesz, rc.Height - pesz, pesz, pesz);
                    pg.DrawImage(putb, putrc, new Rectangle(0, 0, putb.Width, putb.Height), GraphicsUnit.Pixel);
                }
                
                // The base image is drawn after the badge, so the tool image covers the badge
                // where the two overlap.
                pg.DrawImage(ic, new Rectangle(rc.Width - pt.X, rc.Height - pt.Y, rc.Width, rc.Height), rc, GraphicsUnit.Pixel);

                // The cursor is built from an icon handle copied from the bitmap, so the bitmap
                // and the Graphics object can be disposed afterward.
                Cursor cur = new Cursor(bmp.GetHicon());

                switch (i)
                {
                    case 0:
                        cur_pen = cur;
                        break;
                    case 1:
                        cur_key = cur;
                        break;
                    case 2:
                        cur_dic = cur;
                        break;
                    case 3:
                        cur_number = cur;
                        break;
                    case 4:
                        cur_line = cur;
                        break;
                    case 5:
                        cur_pen_spuit = cur;
                        break;
                    case 6:
                        cur_num_spuit = cur;
                        break;
                    case 7:
                        cur_pen_erase = cur;
                        break;
                    case 8:
                        cur_num_erase = cur;
                        break;
                    case 9:
                        cur_image = cur;
                        break;
                    case 10:
                        cur_text = cur;
                        break;
                }
                pg.Dispose();
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Places the image so that its point pt lands at (Width, Height), the center of the
        /// doubled bitmap, which is the hotspot of a cursor made from an icon handle. With move24
        /// and pt (12, 12), the image is drawn at (12, 12) inside a 48 by 48 bitmap.
        /// </summary>
        static Cursor CreateCursor(Image img, Point pt)
        {
            Rectangle rc = new Rectangle(0, 0, img.Width, img.Height);
            Bitmap bmp = new Bitmap(img.Width * 2, img.Height * 2, PixelFormat.Format32bppArgb);
            Graphics pg = Graphics.FromImage(bmp);
            pg.DrawImage(img, new Rectangle(rc.Width - pt.X, rc.Height - pt.Y, rc.Width, rc.Height), rc, GraphicsUnit.Pixel);
            pg.Dispose();
            Cursor cur = new Cursor(bmp.GetHicon());
            bmp.Dispose();
            return cur;
        }
        static PuzzleCursor()
        {
            // A system cursor height of 32 or less selects the 24-pixel set. The hotspots sit at
            // the move image's center, near the lower left of the fill image, and at the pencil
            // images' bottom-left corner.
            if (SystemInformation.CursorSize.Height <= 32)
            {
                cur_pan = CreateCursor(Properties.Resources.move24, new Point(12, 12));
                cur_fill = CreateCursor(Properties.Resources.fill24, new Point(4, 21));
                CreatePenCursor(true, new Point(0, 24));
            }
            else
            {
                cur_pan = CreateCursor(Properties.Resources.move32, new Point(16, 16));
                cur_fill = CreateCursor(Properties.Resources.fill32, new Point(6, 28));
                CreatePenCursor(false, new Point(0, 32));
            }
        }
    }
}
