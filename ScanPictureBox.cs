/*
 * A PictureBox that sizes itself to a scanned image and lets the user mark a selection frame on
 * it. The frame, scanrect, is held in displayed-image pixels. Mouse down picks one of the eight
 * handles drawn by OnPaint, the frame body or nothing; mouse move then resizes or moves the frame
 * or scrolls the parent panel, and mouse up clamps the frame to the image. RotateImage turns the
 * image in 90° steps and carries the frame along, and RotateSelRect maps the frame back onto the
 * unrotated image. SetScanImage loads an image, resets the angle and selects the whole image.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace PzlPaint
{
    /// <summary>
    /// 스캔용 PictureBox를 표현한다.
    /// </summary>
    public class ScanPictureBox : PictureBox
    {
        /// <summary>
        /// 어느 부위를 선택하였는지에 대한 정보
        /// </summary>
        [Flags]
        private enum PointType
        {
            None = 0x00,
            Move = 0x01,
            /// <summary>
            /// Edge bits combine into the corner values, and Inflate swaps Left with Right or Top
            /// with Bottom when the frame is dragged inside out.
            /// </summary>
            Left = 0x100,
            Top = 0x200,
            Right = 0x400,
            Bottom = 0x800,
            LeftTop = Left | Top,
            RightTop = Right | Top,
            LeftBottom = Left | Bottom,
            RightBottom = Right | Bottom,
        }

        /// <summary>
        /// 화면표시위치 정보
        /// </summary>
        private Rectangle scanrect;

        /// <summary>
        /// 표시 영상의 회전값
        /// </summary>
        private int rotate;

        /// <summary>
        /// 회전 각도를 받아오는 속성
        /// </summary>
        public int Rotate
        {
            // Always 0, 90, 180 or 270, since only SetScanImage and RotateImage change it.
            get { return rotate; }
        }

        /// <summary>
        /// 선택영역정보를 받아오는 속성
        /// </summary>
        public Rectangle SelectionRect
        {
            // Given in displayed (rotated) image pixels, which are also control pixels because the
            // control auto-sizes to the image.
            get { return scanrect; }
        }

        /// <summary>
        /// 회전각도를 고려한 scalse에서의 선택영역 좌표를 리턴하는 속성값
        /// </summary>
        public Rectangle RotateSelRect
        {
            get
            {
                return RotateRect(scanrect, rotate);
            }
        }

        /// <summary>
        /// 선택위치 선택이 가능한 원위치에서 회전된 좌표를 리턴한다.
        /// </summary>
        private Rectangle RotateRect(Rectangle rc, int ra)
        {
            // Rotates the corners by -ra degrees about the origin, then shifts them into positive
            // range using the displayed image's size, which maps a frame on the rotated image back
            // onto the unrotated one. At ra = 90 on a 300 × 200 display, (10,20)-(50,60) becomes
            // (20,250)-(60,290).
            if (ra == 0)
                return rc;

            Point[] pos = new Point[4] {new Point(rc.Left,rc.Top), 
                new Point(rc.Right, rc.Top), new Point(rc.Right, rc.Bottom), 
                new Point(rc.Left, rc.Bottom) };
            // Each corner is overwritten in place after it is read, and is not read again.

            double rdeg = (-ra * Math.PI / 180.0);
            for (int i = 0; i < pos.Length; i++)
            {
                double x0 = pos[i].X * Math.Cos(rdeg) - pos[i].Y * Math.Sin(rdeg);
                double y0 = pos[i].X * Math.Sin(rdeg) + pos[i].Y * Math.Cos(rdeg);

                if (ra == 180)
                {
                    x0 += Image.Width;
                    y0 += Image.Height;
                }
                else if (ra == 90)
                    y0 += Image.Width;
                else if (ra == 270)
                    x0 += Image.Height;

                pos[i] = new Point((int)Math.Round(x0), (int)Math.Round(y0));
            }

            // The corner that becomes top-left depends on the angle: top-right at 90, bottom-right
            // at 180, bottom-left at 270.
            if (ra == 90)
                return Rectangle.FromLTRB(pos[1].X, pos[1].Y, pos[3].X, pos[3].Y);
            else if (ra == 180)
                return Rectangle.FromLTRB(pos[2].X, pos[2].Y, pos[0].X, pos[0].Y);

            return Rectangle.FromLTRB(pos[3].X, pos[3].Y, pos[1].X, pos[1].Y);
        }

        /// <summary>
        /// 영상을 회전시킨다.
        /// </summary>
        /// <param name="r">True이면 오른쪽으로, False이면 왼쪽으로</param>
        public void RotateImage(bool r)
        {
            if (Image == null)
                return;
            Image rimg = Image;
            int sx1, sx2, sy1, sy2;

            // The frame is mapped into the rotated image before the turn. A right turn sends (x,
            // y) to (H - y, x) and a left turn to (y, W - x), where W × H is the current size. A
            // right turn of a 200 × 300 image moves (10,20)-(50,60) to (240,10)-(280,50).
            if (r)
            {
                sx1 = -(scanrect.Top - rimg.Height);
                sx2 = -(scanrect.Bottom - rimg.Height);
                sy1 = scanrect.Left;
                sy2 = scanrect.Right;
                rotate += 90;
                while (rotate >= 360)
                    rotate -= 360;
            }
            else
            {
                sx1 = scanrect.Top;
                sx2 = scanrect.Bottom;
                sy1 = -(scanrect.Left - rimg.Width);
                sy2 = -(scanrect.Right - rimg.Width);
                rotate -= 90;
                while (rotate < 0)
                    rotate += 360;
            }

            // Mirroring an axis reverses its ends, so they are put back in order before the
            // rectangle is built.
            if (sx1 > sx2)
            {
                int tmp = sx1;
                sx1 = sx2;
                sx2 = tmp;
            }

            if (sy1 > sy2)
            {
                int tmp = sy1;
                sy1 = sy2;
                sy2 = tmp;
            }

            scanrect = Rectangle.FromLTRB(sx1, sy1, sx2, sy2);

            // RotateFlip turns the image object itself, so the instance given to SetScanImage
            // changes as well.
            rimg.RotateFlip(r ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone);

            Image = rimg;
            Invalidate();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // AutoSize makes the control the image's size, so mouse positions are image pixels and
            // ClientSize bounds the frame in OnMouseUp.
            base.SizeMode = PictureBoxSizeMode.AutoSize;
        }



        /// <summary>
        /// 영상을 설정한다.
        /// </summary>
        /// <param name="img">설정할 image</param>
        public void SetScanImage(Image img)
        {
            // img must not be null, since its size sets the frame.
            Image = img;
            rotate = 0;
            scanrect = new Rectangle(0, 0, img.Width, img.Height);
        }

        /// <summary>
        /// 선택한 영역을 표시한다.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (Image != null)
            {
                Graphics g = e.Graphics;
                Pen p = new Pen(SystemColors.WindowText);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                g.DrawRectangle(p, scanrect);
                p.Dispose();
                // Handles are drawn from the same rectangles that the mouse handlers test against,
                // so they move with the frame.
                Rectangle[] rcs = GetMoveRects();
                foreach (Rectangle rc in rcs)
                {
                    g.FillRectangle(SystemBrushes.WindowText, rc);
                }
            }
        }

        private Rectangle[] GetMoveRects()
        {
            // Handle order, shared with OnMouseDown and OnMouseMove: 0 top-left, 1 top-middle, 2
            // top-right, 3 middle-left, 4 middle-right, 5 bottom-left, 6 bottom-middle, 7
            // bottom-right. Each handle is 5 × 5 and centred on its point by the -2.
            Rectangle[] rcs = new Rectangle[8];

            for (int i = 0; i < 8; i++)
            {
                rcs[i].Width = rcs[i].Height = 5;

                if (i == 0 || i == 3 || i == 5)
                    rcs[i].X = scanrect.Left - 2;
                else if (i == 1 || i == 6)
                    rcs[i].X = scanrect.Left + scanrect.Width / 2 - 2;
                else
                    rcs[i].X = scanrect.Right - 2;

                if (i == 0 || i == 1 || i == 2)
                    rcs[i].Y = scanrect.Top - 2;
                else if (i == 3 || i == 4)
                    rcs[i].Y = scanrect.Top + scanrect.Height / 2 - 2;
                else
                    rcs[i].Y = scanrect.Bottom - 2;
            }

            return rcs;
        }

        /// <summary>
        /// spos is where the button went down, mpos is the last handled position, and ptype says
        /// what the drag acts on.
        /// </summary>
        private bool mousedown;
        private PointType ptype = PointType.None;
        private Point spos, mpos;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            spos = mpos = e.Location;

            Rectangle[] rcs = GetMoveRects();
            ptype = PointType.None;

            // Handles are tested before the body, and the first match wins. A press outside both
            // leaves None, which OnMouseMove treats as scrolling the parent panel.
            for (int i = 0; i < 8; i++)
            {
                if (rcs[i].Contains(e.Location))
                {
                    switch (i)
                    {
                        case 0:
                            ptype = PointType.LeftTop;
                            break;
                        case 1:
                            ptype = PointType.Top;
                            break;
                        case 2:
                            ptype = PointType.RightTop;
                            break;
                        case 3:
                            ptype = PointType.Left;
                            break;
                        case 4:
                            ptype = PointType.Right;
                            break;
                        case 5:
                            ptype = PointType.LeftBottom;
                            break;
                        case 6:
                            ptype = PointType.Bottom;
                            break;
                        case 7:
                            ptype = PointType.RightBottom;
                            break;
                    }

                    break;
                }
            }

            if (ptype == PointType.None && scanrect.Contains(e.Location))
                ptype = PointType.Move;

            mousedown = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point curpos = e.Location;

            // While the mouse is not captured, only the hover cursor is set, chosen by the handle
            // index under the pointer.
            if (Capture == false)
            {
                Rectangle[] rcs = GetMoveRects();
                int n = 0;
                for (n = 0; n < 8; n++)
                {
                    if (rcs[n].Contains(curpos))
                        break;
                }

                if (n == 8)
                {
                    if (scanrect.Contains(curpos))
                        this.Cursor = Cursors.SizeAll;
                    else
                        this.Cursor = Cursors.Default;
                }
                else
                {
                    if (n == 0 || n == 7)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                    }
                    else if (n == 1 || n == 6)
                    {
                        this.Cursor = Cursors.SizeNS;
                    }
                    else if (n == 3 || n == 4)
                    {
                        this.Cursor = Cursors.SizeWE;
                    }
                    else if (n == 2 || n == 5)
                    {
                        this.Cursor = Cursors.SizeNESW;
                    }
                }
            }
            else
            {
                // dw and dh are measured from the last move, not from the press, so each event
                // applies only its own step.
                int dw = curpos.X - mpos.X;
                int dh = curpos.Y - mpos.Y;

                switch (ptype)
                {
                    case PointType.Move:
                        scanrect.Offset(dw, dh);
                        break;
                    case PointType.Bottom:
                        Inflate(0, 0, 0, dh);
                        break;
                    case PointType.Left:
                        Inflate(dw, 0, 0, 0);
                        break;
                    case PointType.LeftBottom:
                        Inflate(dw, 0, 0, dh);
                        break;
                    case PointType.LeftTop:
                        Inflate(dw, dh, 0, 0);
                        break;
                    case PointType.Right:
                        Inflate(0, 0, dw, 0);
                        break;
                    case PointType.RightBottom:
                        Inflate(0, 0, dw, dh);
                        break;
                    case PointType.RightTop:
                        Inflate(0, dh, dw, 0);
                        break;
                    case PointType.Top:
                        Inflate(0, dh, 0, 0);
                        break;
                    default:
                        // With no handle or body under the press, the parent Panel scrolls by the
                        // drag distance from spos. AutoScrollPosition reads back negative, hence
                        // the negation.
                        Panel panel = Parent as Panel;
                        if (panel != null)
                        {
                            int left = spos.X - e.X;
                            int top = spos.Y - e.Y;

                            panel.AutoScrollPosition = new Point(-panel.AutoScrollPosition.X + left, -panel.AutoScrollPosition.Y + top);
                        }
                        break;
                }

                Console.WriteLine("{0}, {1}", dw, dh);

                mpos = curpos;

                Invalidate();
            }
        }

        /// <summary>
        /// Moves each edge by its own delta: left and top shift the origin, and right and bottom
        /// shift the far edges. When an edge crosses its opposite, the size goes negative; the
        /// rectangle is then normalised over the same span and ptype switches to the opposite edge,
        /// so the handle under the mouse keeps following. Dragging the Left edge of a 20-wide frame
        /// by dw = 25 leaves a 5-wide frame starting at the old right edge, with ptype Right.
        /// </summary>
        private void Inflate(int left, int top, int right, int bottom)
        {
            scanrect.X += left;
            scanrect.Y += top;
            scanrect.Width += (right - left);
            scanrect.Height += (bottom - top);

            bool hchange = false;
            bool vchange = false;

            if (scanrect.Height < 0)
            {
                scanrect.Y = scanrect.Bottom;
                scanrect.Height = -scanrect.Height;
                vchange = true;
            }

            if (scanrect.Width < 0)
            {
                scanrect.X = scanrect.Right;
                scanrect.Width = -scanrect.Width;
                hchange = true;
            }

            if (hchange || vchange)
            {
                PointType tp = PointType.None;

                if (hchange)
                {
                    if ((ptype & PointType.Left) != 0)
                    {
                        tp |= PointType.Right;
                    }
                    else if ((ptype & PointType.Right) != 0)
                    {
                        tp |= PointType.Left;
                    }
                }
                else
                {
                    // The axis that did not flip keeps its edge bits.
                    tp |= ptype & (PointType.Left | PointType.Right);
                }

                if (vchange)
                {
                    if ((ptype & PointType.Top) != 0)
                    {
                        tp |= PointType.Bottom;
                    }
                    else if ((ptype & PointType.Bottom) != 0)
                    {
                        tp |= PointType.Top;
                    }
                }
                else
                {
                    tp |= ptype & (PointType.Top | PointType.Bottom);
                }

                ptype = tp;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (mousedown)
            {
                // The frame is kept within the image once the button is released. Only one side is
                // clamped per axis; an edge dragged out past the left or top is trimmed, while a
                // moved frame is shifted back.
                if (scanrect.X < 0)
                {
                    if (ptype != PointType.Move)
                        scanrect.Width += scanrect.X;
                    scanrect.X = 0;
                }
                else if (scanrect.Right > ClientSize.Width)
                {
                    scanrect.Width = ClientSize.Width - scanrect.Left;
                }

                if (scanrect.Y < 0)
                {
                    if (ptype != PointType.Move)
                        scanrect.Height += scanrect.Y;
                    scanrect.Y = 0;
                }
                else if (scanrect.Bottom > ClientSize.Height)
                {
                    scanrect.Height = ClientSize.Height - scanrect.Top;
                }

                // The frame is never left smaller than 10 × 10 pixels, and a frame widened this
                // way past the far edge is pulled back inside.
                if (scanrect.Width < 10)
                {
                    scanrect.Width = 10;
                    if (scanrect.Right > ClientSize.Width)
                        scanrect.X = ClientSize.Width - 10;
                }
                if (scanrect.Height < 10)
                {
                    scanrect.Height = 10;
                    if (scanrect.Bottom > ClientSize.Height)
                        scanrect.Y = ClientSize.Height - 10;
                }

                Invalidate();

            	mousedown = false;
            }
        }    
    }
}
