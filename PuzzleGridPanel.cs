/*
 * Draws a scrollable, zoomable puzzle grid inside a panel: its margins, trace images, guide lines,
 * ruled lines, each cell's character and edge marks, and each cell's number in the current number
 * style. On top of that it draws a translucent preview of what the active tool would do. Mouse
 * drags are tracked as a start and end square plus start and end pixel points, and a left-button
 * release turns them into edits through the owning PuzzleForm. Every paint and mouse handler
 * builds a fresh GridPaintData snapshot of scroll position, zoom and cell size, and uses it to
 * convert between pixels and squares. Nothing is drawn until the MainForm property has been set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// The panel must live on a PuzzleForm, because paint and mouse handling cast FindForm() to
    /// that type. The MainForm property must be assigned before any mouse event reaches it.
    /// </summary>
    public class PuzzleGridPanel: Panel
    {
        /// <summary>
        /// The grid model being shown and edited, supplied by the constructor.
        /// </summary>
        PuzzleGrid pg;
        /// <summary>
        /// A one-character box that is shown over a cell for Ctrl+click Fill input. While it is
        /// visible, its Tag holds that cell's square position.
        /// </summary>
        IMECatchTextBox txtchar;
        MainForm mf;
        /// <summary>
        /// The on-screen pixels per logical grid unit. It is read from the zoom table in
        /// UpdateScrollSize and starts at 1.
        /// </summary>
        float zoom;

        /// <summary>
        /// Pixel positions of the drag start (mspos) and of the current mouse point (mepos). Line
        /// mode snaps both to lattice points while painting.
        /// </summary>
        Point mspos=new Point(), mepos=new Point();
        /// <summary>
        /// Start and end squares of a drag in puzzle coordinates, where margin cells are negative
        /// or beyond Size. Point(int.MinValue, int.MinValue) means there is no position.
        /// </summary>
        Point gspos = new Point(), gepos = new Point();
        /// <summary>
        /// Snapped line endpoints in lattice units, where .5 is a cell centre. OnPaint computes
        /// them for the Line preview, and SetLine commits them on mouse-up, so the commit uses
        /// exactly what was last drawn.
        /// </summary>
        PointF lpt1 = PointF.Empty, lpt2 = PointF.Empty;

        public MainForm MainForm
        {
            // Write-only. OnPaint does nothing while this is still null.
            set { mf = value; }
        }

        public PuzzleGridPanel(PuzzleGrid pg)
        {
            this.pg = pg;

            // Double buffering lets the many per-cell draws in OnPaint reach the screen at once
            // instead of flickering.
            DoubleBuffered = true;

            zoom = 1.0f;
            txtchar = new IMECatchTextBox();
            // One character per entry. The first character is what OnTxtCharVisibleChanged
            // commits.
            txtchar.MaxLength = 1;
            txtchar.Multiline = false;
            txtchar.BorderStyle = BorderStyle.None;
            txtchar.Visible = false;
            // Return and Escape handling, losing focus, and the commit on hide work as one chain.
            // Hiding the box is the only path that commits a character.
            txtchar.KeyDown += new KeyEventHandler(OnTxtCharKeyDown);
            txtchar.Leave += new EventHandler(OnTxtCharLeave);
            txtchar.VisibleChanged += new EventHandler(OnTxtCharVisibleChanged);
            // Both text and IME candidate changes repaint, so the Fill preview can show the
            // character being composed across the whole region.
            txtchar.TextChanged += new EventHandler(OnTxtCharTextChanged);
            txtchar.CandidateChanged += new EventHandler(OnTxtCharTextChanged);
            Controls.Add(txtchar);
        }

        private void OnTxtCharVisibleChanged(object sender, EventArgs e)
        {
            // Committing happens whenever the box hides with text in it, whether through Return or
            // losing focus. Escape clears the text first, so hiding after Escape commits nothing.
            if (!txtchar.Visible && txtchar.Text.Length > 0)
            {
                PuzzleForm pf = (PuzzleForm)FindForm();
                Point tpos = (Point)txtchar.Tag;
                // The Tag is a puzzle-relative square, hence the true flag. The commit applies the
                // character to every cell sharing that square's region number (sn.a).
                SquareNumber sn = pg.GetNumber(tpos.X, tpos.Y, true);
                pf.AppendHistory(sn.a, txtchar.Text[0], mf.SelectColor, mf.CharRotate);
                // Clearing the text here means a later hide will not commit the same character a
                // second time.
                txtchar.Text = string.Empty;
            }
        }

        private void OnTxtCharLeave(object sender, EventArgs e)
        {
            txtchar.Visible = false;
        }

        private void OnTxtCharKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                txtchar.Visible = false;
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                // The text must be cleared before Visible is set false, because the visibility
                // handler commits any text it still finds.
                txtchar.Text = string.Empty;
                txtchar.Visible = false;
                return;
            }
        }

        void OnTxtCharTextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        void UpdateScrollSize()
        {
            // The form holds a zoom index, and MainForm.ZoomRate maps it to a factor. This is the
            // only place the zoom field is refreshed, so a zoom change shows up only after
            // UpdatePuzzleData.
            zoom = MainForm.ZoomRate[((PuzzleForm)FindForm()).ZoomRate];
            int zw, zh;
            SizeF gsz = pg.GridSize;
            // Scroll extent is cell size times cell count times zoom, rounded to the nearest
            // pixel. For example, 32 units × 20 cells × 1.5 gives 960 px.
            zw = (int)(gsz.Width * pg.AllSize.Width * zoom + 0.5f);
            zh = (int)(pg.GridSize.Height * pg.AllSize.Height * zoom + 0.5f);
            AutoScrollMinSize = new Size(zw, zh);
        }

        public void UpdatePuzzleData()
        {
            // The scroll size must be recomputed before repainting, because DrawRect and the
            // GridPaintData offsets both depend on AutoScrollMinSize.
            UpdateScrollSize();
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A resize can show or hide scrollbars, and that moves DrawRect, so the full recompute
            // runs here.
            UpdatePuzzleData();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Scrolling changes AutoScrollPosition, and every cell position in GridPaintData is
            // derived from it, so the whole panel is redrawn.
            Invalidate();
        }

        /// <summary>
        /// Snapshot of the view geometry for one paint or mouse event, plus the conversions built
        /// on it. It covers pixels to squares, squares to cell rectangles, and lattice points to
        /// pixels. Grid indices (sx, sy) count from the outer margin edge, while square positions
        /// subtract the margin and so are negative inside the left and top margins.
        /// </summary>
        private class GridPaintData
        {
            public float zoom;
            public RectangleF drawrect;
            public PuzzleGrid pg;
            /// <summary>
            /// AutoScrollPosition components, which are zero or negative while scrolled.
            /// </summary>
            public float apx, apy;
            /// <summary>
            /// Width and height of one cell on screen, in pixels.
            /// </summary>
            public float gsw, gsh;
            /// <summary>
            /// Main puzzle size in cells, excluding margins.
            /// </summary>
            public int w, h;
            /// <summary>
            /// First visible column and row as margin-inclusive grid indices. For example, apx =
            /// -250 with gsw = 20 gives sx = 12.
            /// </summary>
            public int sx, sy;
            /// <summary>
            /// The same first column and row expressed in puzzle coordinates, so with a margin of
            /// 2, sx = 12 becomes spx = 10.
            /// </summary>
            public int spx, spy;
            /// <summary>
            /// Screen position of the first visible cell's top-left corner. C# % keeps the sign of
            /// the dividend, so -250 % 20 = -10, which places the cell 10 px off the left of the
            /// drawing area.
            /// </summary>
            public float gsx, gsy;
            public GridPaintData(PuzzleGridPanel p, PuzzleGrid pg, float zoom)
            {
                this.zoom = zoom;
                this.pg = pg;
                drawrect = p.DrawRect;
                apx = p.AutoScrollPosition.X;
                apy = p.AutoScrollPosition.Y;
                gsw = pg.GridSize.Width * zoom;
                gsh = pg.GridSize.Height * zoom;
                w = pg.Size.Width;
                h = pg.Size.Height;
                // Truncation toward zero is the same as floor here, because -apx is never
                // negative.
                sx = (int)(-apx / gsw);
                sy = (int)(-apy / gsh);
                spx = sx - pg.Margin.Left;
                spy = sy - pg.Margin.Top;
                gsx = apx % gsw + drawrect.Left;
                gsy = apy % gsh + drawrect.Top;
            }

            /// <summary>
            /// Draws guide lines through the centres of every fifth (dotted) and tenth (dashed)
            /// column and row. Each tenth line gets its index as a label at the top or left edge.
            /// Counting uses margin-inclusive indices, so a margin shifts where the marks fall
            /// relative to the puzzle.
            /// </summary>
            public void DrawGuide(Graphics g)
            {
                Pen pen = new Pen(Color.Gray);
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 2f, 2f };
                Pen pen2 = new Pen(Color.Gray);
                pen2.DashStyle = DashStyle.Custom;
                pen2.DashPattern = new float[] { 1f, 2f };

                Font font = new Font(FontFamily.GenericSansSerif, 8.0f);
                StringFormat sf = StringFormat.GenericDefault;
                sf.LineAlignment = StringAlignment.Near;
                sf.Alignment = StringAlignment.Center;

                int sx_ = sx;
                // Starts at the centre of the first visible column, and steps one cell at a time
                // until past the drawing area's right edge.
                float ox = gsx + gsw / 2;
                while (ox <= drawrect.Right)
                {
                    // For example, index 9 is the 10th column, so it gets a dashed line and the
                    // label "10". Indices 4, 14 and so on get dotted lines only.
                    if (sx_ % 10 == 9)
                    {
                        g.DrawLine(pen, ox, drawrect.Top, ox, drawrect.Bottom);
                        // The label is pinned to the top of the drawing area, or to the client top
                        // when the grid is centred lower down. This keeps it visible while
                        // scrolling vertically.
                        g.DrawString((sx_ + 1).ToString(), font, Brushes.Gray, 
                            new RectangleF(gsx + (sx_ - sx) * gsw, drawrect.Top > 0 ? drawrect.Top : 0, gsw, gsh), sf);
                    }
                    else if (sx_ % 5 == 4)
                    {
                        g.DrawLine(pen2, ox, drawrect.Top, ox, drawrect.Bottom);
                    }
                    sx_++;
                    ox += gsw;
                }

                Matrix mat = new Matrix();
                int sy_ = sy;
                float oy = gsy + gsh / 2;
                while (oy <= drawrect.Bottom)
                {
                    if (sy_ % 10 == 9)
                    {
                        g.DrawLine(pen, drawrect.Left, oy, drawrect.Right, oy);
                        mat.Reset();
                        // The row label is turned -90° so it reads upward. It is then moved to the
                        // row's bottom-left corner (sy_ - sy + 1 rows down), so the rotated text
                        // runs up along that row.
                        mat.Rotate(-90.0f, MatrixOrder.Append);
                        mat.Translate(drawrect.Left > 0 ? drawrect.Left : 0, gsy + (sy_ - sy + 1) * gsh, MatrixOrder.Append);
                        g.Transform = mat;
                        g.DrawString((sy_ + 1).ToString(), font, Brushes.Gray, new RectangleF(0, 0, gsh, gsw), sf);
                        // The transform is reset before the next row, so lines and later drawing
                        // are not rotated.
                        g.ResetTransform();
                    }
                    else if (sy_ % 5 == 4)
                    {
                        g.DrawLine(pen2, drawrect.Left, oy, drawrect.Right, oy);
                    }
                    sy_++;
                    oy += gsh;
                }
                font.Dispose();
                pen.Dispose();
                pen2.Dispose();
            }

            /// <summary>
            /// Rules the grid by visiting each visible cell corner and drawing that cell's top edge
            /// and left edge. The loops run one pixel past the area so the closing right and bottom
            /// lines appear. Margin cells beside the puzzle are ruled only within the puzzle's row
            /// or column band, so the four margin corners stay empty.
            /// </summary>
            public void DrawGrid(Graphics g)
            {
                Pen vpen = new Pen(Color.Black);
                vpen.DashStyle = DashStyle.DashDot;
                Pen bpen = new Pen(Color.Black, 2);
                bpen.DashStyle = DashStyle.DashDot;

                int sy_ = spy;
                for (float oy = gsy; oy <= drawrect.Bottom + 1; oy += gsh, sy_++)
                {
                    int sx_ = spx;
                    for (float ox = gsx; ox <= drawrect.Right + 1; ox += gsw, sx_++)
                    {
                        // Rows whose top edge lies above the client area get no horizontal
                        // segment.
                        if (oy >= 0)
                        {
                            Pen pen;
                            if (sx_ < 0 || sx_ >= w)
                            {
                                // In a side-margin column, a horizontal line is drawn only for
                                // rows 0..h inclusive, which includes the puzzle's bottom edge at
                                // h.
                                if (sy_ >= 0 && sy_ <= h) // パズル面上ならOK
                                {
                                    // The 2-px pen marks both the outer margin edge (-Margin.Top
                                    // or h + Margin.Bottom) and the puzzle edge (0 or h). All
                                    // other lines use the 1-px pen.
                                    if (sy_ == -pg.Margin.Top || sy_ == h + pg.Margin.Bottom || sy_ == 0 || sy_ == h) // マージンとパズルの境界線
                                        pen = bpen;
                                    else
                                        pen = vpen;
                                }
                                else
                                {
                                    pen = null;
                                }
                            }
                            else
                            {
                                if (sy_ == -pg.Margin.Top || sy_ == h + pg.Margin.Bottom || sy_ == 0 || sy_ == h) // マージンとパズルの境界線
                                    pen = bpen;
                                else
                                    pen = vpen;
                            }
                            if (pen != null)
                                g.DrawLine(pen, ox, oy, ox + gsw, oy);
                        }
                        if (ox >= 0)
                        {
                            Pen pen;
                            // The mirror of the horizontal case. In a top or bottom margin row,
                            // vertical segments are drawn only within columns 0..w.
                            if (sy_ < 0 || sy_ >= h)
                            {
                                if (sx_ >= 0 && sx_ <= w) // パズル面上ならOK
                                {
                                    if (sx_ == -pg.Margin.Left || sx_ == w + pg.Margin.Right || sx_ == 0 || sx_ == w) // マージンとパズルの境界線
                                        pen = bpen;
                                    else
                                        pen = vpen;
                                }
                                else
                                {
                                    pen = null;
                                }
                            }
                            else
                            {
                                if (sx_ == -pg.Margin.Left || sx_ == w + pg.Margin.Right || sx_ == 0 || sx_ == w) // マージンとパズルの境界線
                                    pen = bpen;
                                else
                                    pen = vpen;
                            }
                            if (pen != null)
                                g.DrawLine(pen, ox, oy, ox, oy + gsh);
                        }
                    }
                }
                vpen.Dispose();
                bpen.Dispose();
            }

            /// <summary>
            /// Returns the on-screen rectangle of a square given in puzzle coordinates. Adding the
            /// margin turns it into a grid index, and subtracting sx makes it relative to the first
            /// visible column. For example, square 0 with margin 2 and sx = 1 is one cell to the
            /// right of gsx.
            /// </summary>
            public RectangleF GetSquareRect(Point sqpos)
            {
                int dx, dy;
                dx = sqpos.X + pg.Margin.Left - sx;
                dy = sqpos.Y + pg.Margin.Top - sy;

                return new RectangleF(gsx + dx * gsw, gsy + dy * gsh, gsw, gsh);
            }

            /// <summary>
            /// Same mapping as GetSquareRect, but for fractional lattice points. It returns the
            /// pixel of a corner (integer) or of a cell or edge centre (.5).
            /// </summary>
            public PointF GetDrawLinePos(PointF spos)
            {
                float dx, dy;
                dx = spos.X + pg.Margin.Left - sx;
                dy = spos.Y + pg.Margin.Top - sy;

                return new PointF(gsx + dx * gsw, gsy + dy * gsh);
            }

            /// <summary>
            /// Snaps a mouse pixel to the nearest lattice point, in puzzle units. Within a cell,
            /// the first quarter maps to the cell's edge, the middle half to its centre (+0.5), and
            /// the last quarter to the next edge (+1). For example, with a 32-unit cell, offsets 5,
            /// 16 and 30 snap to +0, +0.5 and +1.
            /// </summary>
            public PointF GetSquareLinePos(Point mpos)
            {
                PointF ofs = MousePosToGridPos(mpos);
                // Offsets are in unzoomed units because MousePosToGridPos divides by zoom, so the
                // comparisons below use the logical GridSize.
                PointF pos = (PointF)MousePosToSquarePos(mpos);
                // 交点が十字の中か調べる
                float x = ofs.X % pg.GridSize.Width;
                // Inside the left and top margins the offset is negative, and C# % keeps that
                // sign. Adding one cell folds it back into 0..width so the quarter tests still
                // work.
                if (x < 0)
                    x += pg.GridSize.Width;
                if (x > pg.GridSize.Width * 3 / 4)
                    pos.X += 1f;
                else if (x >= pg.GridSize.Width / 4)
                    pos.X += 0.5f;
                float y = ofs.Y % pg.GridSize.Height;
                if (y < 0)
                    y += pg.GridSize.Height;
                if (y > pg.GridSize.Height * 3 / 4)
                    pos.Y += 1f;
                else if (y >= pg.GridSize.Height / 4)
                    pos.Y += 0.5f;
                return pos;
            }

            // 座標計算式
            // 画面左(0,0) → ((-APOS + MPOS - DRECT) / ZOOM - MARG)  / GSIZE
            //
            // マウス座標から画面左上までのドットオフセットを取る → (-APOS + MPOS - DRECT)
            // それをズーム率で割って論理座標化する → / ZOOM
            // マージン（グリッド単位）を引く → - MARG
            // グリッドサイズ(ケース単位)で割って四角の場所を取る → / GSIZE
            public Point MousePosToSquarePos(Point pt)
            {
                // Math.Floor, rather than an int cast, makes positions inside the margin round
                // down, so -0.3 cells becomes -1. For example, apx = -100, pt.X = 60, zoom 2 and a
                // 20-unit cell give 160 / 2 / 20 = 4, and 4 - Margin.Left(2) = square 2.
                int x = (int)Math.Floor(
                    (-apx + pt.X - drawrect.Left) / zoom / pg.GridSize.Width) - pg.Margin.Left;
                int y = (int)Math.Floor(
                    (-apy + pt.Y - drawrect.Top) / zoom / pg.GridSize.Height) - pg.Margin.Top;
                return new Point(x, y);
            }

            public PointF MousePosToGridPos(Point pt)
            {
                // The continuous version of MousePosToSquarePos. It gives the unzoomed distance
                // from the puzzle's top-left corner, which is negative inside the margins.
                float x = (-apx + pt.X - drawrect.Left) / zoom - pg.Margin.Left * pg.GridSize.Width;
                float y = (-apy + pt.Y - drawrect.Top) / zoom - pg.Margin.Top * pg.GridSize.Height;
                return new PointF(x, y);
            }

            // グリッド上か調べる
            public bool IsOnGrid(Point gpos)
            {
                return IsOnGrid(gpos.X, gpos.Y);
            }

            // グリッド上か調べる
            public bool IsOnGrid(int x, int y)
            {
                return pg.IsOnGrid(x, y);
            }

            public bool IsOnMainGrid(Point gpos)
            {
                return pg.IsOnMainGrid(gpos);
            }
        }

        /// <summary>
        /// The client area the grid occupies. Along an axis that needs no scrollbar, the grid is
        /// centred at its full scroll size. Along an axis with a scrollbar, the grid fills the
        /// client size. Integer division can make the centring offset drop half a pixel.
        /// </summary>
        RectangleF DrawRect
        {
            get
            {
                RectangleF rect = Rectangle.Empty;
                if (!VerticalScroll.Visible)
                {
                    rect.Y = (ClientSize.Height - AutoScrollMinSize.Height) / 2;
                    rect.Height = AutoScrollMinSize.Height;
                }
                else
                {
                    rect.Y = 0;
                    rect.Height = ClientSize.Height;
                }
                if (!HorizontalScroll.Visible)
                {
                    rect.X = (ClientSize.Width - AutoScrollMinSize.Width) / 2;
                    rect.Width = AutoScrollMinSize.Width;
                }
                else
                {
                    rect.X = 0;
                    rect.Width = ClientSize.Width;
                }
                return rect;
            }
        }

        /// <summary>
        /// Draws one cell's stored character and edge marks. pt arrives as a margin-inclusive
        /// index, the same one used to index TempGridData, and is shifted to puzzle coordinates
        /// before GetSquareRect.
        /// </summary>
        void DrawGridData(Graphics g, Point pt, Font font, ShowGridData sgd, GridPaintData gpd)
        {
            Padding m = pg.Margin;
            pt.Offset(-m.Left, -pg.Margin.Top);

            // A null character or a transparent pencil (the eraser) means nothing is drawn for the character, but the
            // edge marks below are still drawn.
            if (sgd.c != '\0' &&
                sgd.charcolor != PencilColor.Transparent &&
                gpd.IsOnGrid(pt))
            {
                // The character is only drawn when the cell is on the grid, but edge marks are
                // drawn for any cell.
                GridTool.DrawPuzzleChar(g, font, GridTool.FromPencilColor(sgd.charcolor),
                    gpd.GetSquareRect(pt), sgd.c, sgd.charrotate);
            }

            // The four 'cross' marks below are half-segments from the cell centre to the middle of
            // each side. Any combination of them makes a partial or full plus inside the cell.
            RectangleF rect = gpd.GetSquareRect(pt);
            // A transparent edge colour means "no mark". Edge width is 1/15 of a cell, so the marks
            // scale with zoom.
            if (sgd.leftlinecolor != PencilColor.Transparent)
            {
                // 左辺
                using (Pen pen = new Pen(GridTool.FromPencilColor(sgd.leftlinecolor), gpd.gsw / GridTool.LINERATE))
                {
                    // Round caps make segments of neighbouring cells join without gaps at corners.
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                }
            }
            if (sgd.toplinecolor != PencilColor.Transparent)
            {
                // 上辺
                using (Pen pen = new Pen(
                    GridTool.FromPencilColor(sgd.toplinecolor), gpd.gsh / GridTool.LINERATE))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                }
            }
            if (sgd.ctoplinecolor != PencilColor.Transparent)
            {
                // 上辺（クロス）
                using (Pen pen = new Pen(
                    GridTool.FromPencilColor(sgd.ctoplinecolor), gpd.gsh / GridTool.LINERATE))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    float ox = rect.Left + rect.Width / 2f;
                    g.DrawLine(pen, ox, rect.Top, ox, rect.Top + rect.Height / 2f);
                }
            }
            if (sgd.cbottomlinecolor != PencilColor.Transparent)
            {
                // 下辺（クロス）
                using (Pen pen = new Pen(
                    GridTool.FromPencilColor(sgd.cbottomlinecolor), gpd.gsh / GridTool.LINERATE))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    float ox = rect.Left + rect.Width / 2f;
                    g.DrawLine(pen, ox, rect.Top + rect.Height / 2f, ox, rect.Bottom);
                }
            }
            if (sgd.cleftlinecolor != PencilColor.Transparent)
            {
                // 左辺（クロス）
                using (Pen pen = new Pen(
                    GridTool.FromPencilColor(sgd.cleftlinecolor), gpd.gsw / GridTool.LINERATE))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    float oy = rect.Top + rect.Height / 2f;
                    g.DrawLine(pen, rect.Left, oy, rect.Left + rect.Width / 2f, oy);
                }
            }
            if (sgd.crightlinecolor != PencilColor.Transparent)
            {
                // 右辺（クロス）
                using (Pen pen = new Pen(
                    GridTool.FromPencilColor(sgd.crightlinecolor), gpd.gsw / GridTool.LINERATE))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    float oy = rect.Top + rect.Height / 2f;
                    g.DrawLine(pen, rect.Left + rect.Width / 2f, oy, rect.Right, oy);
                }
            }
        }

        /// <summary>
        /// Draws the panel in this order: background, trace images, guide, grid lines, then either
        /// a progress bar (while the form is busy) or the cell data followed by the active tool's
        /// preview. Later steps paint over earlier ones, so the preview always sits on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (mf == null)
                return;

            Graphics g = e.Graphics;

            g.Clear(SystemColors.Window);

            GridPaintData gpd = new GridPaintData(this, pg, zoom);
            RectangleF rect = gpd.drawrect;
            // The clip is one pixel larger than the grid area. Without that, the closing right and
            // bottom lines that DrawGrid draws on the boundary would be cut off.
            rect.Inflate(1f, 1f);
            g.SetClip(rect);
            g.Clear(SystemColors.Window);

            // 画像描画
            try
            {
                foreach (TraceImage ti in pg.TraceImages)
                {
                    // Each trace image is anchored at the top-left of its square and drawn at its
                    // pixel size times zoom. Images entirely outside the clip are skipped.
                    RectangleF r = gpd.GetSquareRect(ti.pos);
                    r.Width = ti.image.Width * zoom;
                    r.Height = ti.image.Height * zoom;
                    if (r.IntersectsWith(rect))
                        g.DrawImage(ti.image, r, new RectangleF(0, 0, ti.image.Width, ti.image.Height), GraphicsUnit.Pixel);
                }
            }
            catch (InvalidOperationException)
            {
                // コレクションが変更されました。マルチスレッド関連の問題か？
            }
            // Under Mono an opaque image drawn unscaled over the whole double buffer leaves it
            // blank unless the graphics is flushed. On Windows this only flushes early.
            g.Flush();

            // ガイド描画
            if (mf.ShowGuide)
                gpd.DrawGuide(g);

            // グリッド描画
            if (mf.ShowGrid)
                gpd.DrawGrid(g);

            PuzzleForm pf = (PuzzleForm)FindForm();

            // While the form is busy, no cell data is drawn at all. NeedWait additionally shows a
            // progress bar with a caption below it.
            if (pf.IsBusy)
            {
                if (pf.NeedWait)
                {
                    int h = 16;
                    // The bar is 250 px wide, or the client width minus 20 when the client is
                    // narrower.
                    int w = 250;
                    if (ClientSize.Width < 250)
                        w = ClientSize.Width - 20;
                    int x = (ClientSize.Width - w) / 2;
                    int y = (ClientSize.Height - h) / 2;

                    Color col = SystemColors.GradientActiveCaption;
                    using (LinearGradientBrush br = new LinearGradientBrush(
                        new Rectangle(x, y, w, h),
                        ControlPaint.Light(col, 1f),
                        ControlPaint.Light(col, 2f), 90f))
                    {
                        g.FillRectangle(SystemBrushes.Window, x, y, w, h);
                        // GridProgress is treated as parts per thousand, so 500 fills half the
                        // bar. The integer arithmetic truncates.
                        g.FillRectangle(br, x, y, w * pf.GridProgress / 1000, h);
                        g.DrawRectangle(SystemPens.WindowFrame, x, y, w, h);
                    }

                    StringFormat sf = StringFormat.GenericDefault;
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Center;
                    sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                    sf.Trimming = StringTrimming.None;

                    using (Font font = new Font(FontFamily.GenericSansSerif, 12, GraphicsUnit.Pixel))
                    {
                        g.DrawString(Properties.Resources.str_CreateData,
                            font, SystemBrushes.WindowText,
                            new Rectangle(x, y + h + 1, w, h), sf);
                    }
                }
                return;
            }

            // 仮グリッドデータ表示
            CharDrawSize cds = mf.CharSize;
            // Characters are sized from the shorter cell side, scaled to 80% or 60% for the Medium
            // and Small settings. This font is shared by every character drawn below and is
            // disposed at the end of OnPaint.
            float csize = Math.Min(gpd.gsw, gpd.gsh);
            if (cds == CharDrawSize.Medium)
                csize *= 0.8f;
            else if (cds == CharDrawSize.Small)
                csize *= 0.6f;
            Font chfont = new Font(Program.BasicFontName, csize, GraphicsUnit.Pixel);
            // Number font shared across all DrawNumber calls. DrawNumber creates it on first need,
            // so every number in this paint gets the same size.
            Font nfont = null;

            // マウス位置ナビ描画
            if (mf.CursorType != CursorType.Pan && mf.ShowNavi &&
                gepos.X != int.MinValue && gepos.Y != int.MinValue)
            {
                // Highlights the hovered cell's whole row and column with a faint crosshair. It is
                // skipped when there is no position (int.MinValue) or the Pan tool is active.
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(48, SystemColors.Highlight)))
                {
                    RectangleF nrect = gpd.GetSquareRect(gepos);
                    RectangleF vrect = nrect;
                    vrect.Y = rect.Y;
                    vrect.Height = rect.Height;
                    g.FillRectangle(sb, vrect);
                    nrect.X = rect.X;
                    nrect.Width = rect.Width;
                    g.FillRectangle(sb, nrect);
                }
            }

            // Last visible row and column. The partial cell count is rounded up so a partly
            // visible last cell is included, and the result is capped at the last margin-inclusive
            // index. For example, sy = 3, height 500 and gsh 32 give 3 + 16 = 19.
            int bey = Math.Min(gpd.sy + (int)Math.Ceiling(gpd.drawrect.Height / gpd.gsh), pg.AllSize.Height - 1);
            int bex = Math.Min(gpd.sx + (int)Math.Ceiling(gpd.drawrect.Width / gpd.gsw), pg.AllSize.Width - 1);

            // グリッドデータ表示

            if (pf.TempGridData != null)
            {
                // The loops use margin-inclusive indices, which is how TempGridData and the
                // flagless GetNumber are addressed.
                try
                {
                    for (int y = gpd.sy; y <= bey; y++)
                    {
                        for (int x = gpd.sx; x <= bex; x++)
                        {
                            Point gpos = new Point(x, y);
                            char c = '\0';
                            // 描画
                            ShowGridData sgd = pf.TempGridData[x, y];
                            // Hide suppresses characters but not numbers. DrawNumber still runs,
                            // with c left as '\0'.
                            if (cds != CharDrawSize.Hide && sgd != null)
                            {
                                // When RegForm.IsRegisted() is false, every cell more than 15
                                // cells right of or below the margin has its character replaced by
                                // '★' before drawing.
                                if (!RegForm.IsRegisted() &&
                                    (x > pg.Margin.Left + 15 || y > pg.Margin.Top + 15))
                                {
                                    sgd.c = '★';
                                }

                                c = sgd.c;
                                // The character is passed to DrawNumber so it can pick a number
                                // colour that contrasts with a '■' or '●' cell.
                                DrawGridData(g, gpos, chfont, sgd, gpd);
                            }
                            // 数字描画
                            DrawNumber(g, false, c, gpos, gpd, ref nfont);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The number font is disposed after the cell loop, so the Number preview below starts
            // with no shared font and creates one sized for the previewed value.
            if (nfont != null)
            {
                nfont.Dispose();
                nfont = null;
            }

            // 仮入力描画
            if (gspos.X != int.MinValue && gepos.X != int.MinValue || txtchar.Visible)
            {
                // Transparent selects the eraser in every mode except Line, where it is drawn as a
                // transparent line.
                if (mf.SelectColor == PencilColor.Transparent && mf.CursorType != CursorType.Line)
                {
                    // The corners are normalised so a drag in any direction gives the same
                    // rectangle from the top-left square to the bottom-right square.
                    Point pt1 = new Point(Math.Min(gspos.X, gepos.X), Math.Min(gspos.Y, gepos.Y));
                    Point pt2 = new Point(Math.Max(gspos.X, gepos.X), Math.Max(gspos.Y, gepos.Y));

                    // 消しゴム
                    RectangleF rt1 = gpd.GetSquareRect(pt1);
                    // The wash spans from the first square's top-left to the second square's
                    // bottom-right, so a single-cell drag covers exactly that cell.
                    RectangleF rt2 = gpd.GetSquareRect(pt2);
                    using (SolidBrush br = new SolidBrush(Color.FromArgb(127, Color.White)))
                        g.FillRectangle(br, rt1.Left, rt1.Top, rt2.Right - rt1.Left, rt2.Bottom - rt1.Top);
                }
                else if (mf.CursorType == CursorType.Pen)
                {
                    if (!spuitmode)
                    {
                        Point pt1 = new Point(Math.Min(gspos.X, gepos.X), Math.Min(gspos.Y, gepos.Y));
                        Point pt2 = new Point(Math.Max(gspos.X, gepos.X), Math.Max(gspos.Y, gepos.Y));

                        // 鉛筆（範囲）
                        RectangleF rt = gpd.GetSquareRect(pt1);
                        // Each row restarts at the first column's x, while the y offset keeps
                        // advancing by one cell per row.
                        float savex = rt.X;
                        for (int y = pt1.Y; y <= pt2.Y; y++, rt.Y += rt.Height)
                        {
                            // Rows below the bottom margin end the preview.
                            if (y >= pg.Size.Height + pg.Margin.Bottom)
                                break;
                            for (int x = pt1.X; x <= pt2.X; x++, rt.X += rt.Width)
                            {
                                // An off-grid cell ends the row unless it is the row's first cell.
                                // For example, a row starting one cell left of the grid still
                                // previews the cells that follow.
                                if (gpd.IsOnGrid(x, y))
                                {
                                    GridTool.DrawPuzzleChar(g, chfont,
                                        Color.FromArgb(127,
                                        GridTool.FromPencilColor(mf.SelectColor)), rt, mf.SelectChar, mf.CharRotate);
                                }
                                else if (x > pt1.X)
                                {
                                    break;
                                }
                            }
                            rt.X = savex;
                        }
                    }
                    else if (gpd.IsOnGrid(gspos))
                    {
                        // 鉛筆（スポイト）
                        using (SolidBrush br = new SolidBrush(Color.FromArgb(127, SystemColors.Highlight)))
                        {
                            // In eyedropper mode, a dot marks the cell whose character would be
                            // picked.
                            RectangleF rt = gpd.GetSquareRect(gspos);
                            g.FillEllipse(br, new RectangleF(
                                rt.Left + rt.Width / 4, rt.Top + rt.Height / 4, rt.Width / 2, rt.Height / 2));
                        }
                    }
                }
                else if (mf.CursorType == CursorType.Input)
                {
                    if (gpd.IsOnGrid(gspos))
                    {
                        // Shows the '↥' marker in the current rotation at the hovered cell.
                        GridTool.DrawPuzzleChar(g, chfont, Color.FromArgb(128, SystemColors.WindowText),
                            gpd.GetSquareRect(gspos), '↥', mf.CharRotate);
                    }
                }
                else if (mf.CursorType == CursorType.Fill)
                {
                    Point tpos;
                    // While the inline box is open, the preview follows the box's cell rather than
                    // the mouse.
                    if (!txtchar.Visible)
                        tpos = gspos;
                    else
                        tpos = (Point)txtchar.Tag;
                    SquareNumber num = pg.GetNumber(tpos.X, tpos.Y, true);
                    // Region number 0 or no number gives no preview, matching the commit path,
                    // which also requires a > 0.
                    if (num != null && num.a > 0)
                    {
                        Color col = Color.FromArgb(127, GridTool.FromPencilColor(mf.SelectColor));
                        int a = num.a;
                        char c;
                        // While the box is open, the IME candidate is previewed before it is
                        // committed. An empty candidate previews '\0'.
                        if (txtchar.Visible)
                            c = txtchar.CandiText.Length > 0 ? txtchar.CandiText[0] : '\0';
                        else
                            c = mf.SelectChar;
                        for (int y = gpd.sy; y <= bey; y++)
                        {
                            for (int x = gpd.sx; x <= bex; x++)
                            {
                                // This call uses a margin-inclusive index, unlike the flagged call
                                // above, so the loop over visible indices compares every visible
                                // cell's region against a.
                                num = pg.GetNumber(x, y);
                                if (num != null && num.a == a)
                                {
                                    GridTool.DrawPuzzleChar(g, chfont, col,
                                        gpd.GetSquareRect(new Point(x, y)), c, mf.CharRotate);
                                }
                            }
                        }
                    }
                }
                else if (mf.CursorType == CursorType.Number)
                {
                    if (gpd.IsOnGrid(gspos))
                    {
                        if (!spuitmode)
                        {
                            char c = '\0';
                            // DrawNumber subtracts the margin again, so the square is first turned
                            // into a margin-inclusive index. That index also reads the character
                            // for colour contrast.
                            Point pt = gspos;
                            pt.X += pg.Margin.Left;
                            pt.Y += pg.Margin.Top;
                            var sgd = pf.TempGridData[pt.X, pt.Y];
                            if (sgd != null)
                                c = sgd.c;
                            // 数字（仮データ）
                            DrawNumber(g, true, c, pt, gpd, ref nfont);

                            if (nfont != null)
                            {
                                nfont.Dispose();
                            }
                        }
                        else
                        {
                            // 数字（スポイト）
                            using (SolidBrush br = new SolidBrush(Color.FromArgb(127, SystemColors.Highlight)))
                            {
                                RectangleF rt = gpd.GetSquareRect(gspos);
                                g.FillEllipse(br, new RectangleF(
                                    rt.Left + rt.Width / 4, rt.Top + rt.Height / 4, rt.Width / 2, rt.Height / 2));
                            }
                        }
                    }
                }
                else if (mf.CursorType == CursorType.Line)
                {
                    // 線
                    if (gpd.IsOnMainGrid(gspos) || gpd.IsOnMainGrid(gepos))
                    {
                        Color col;
                        // A transparent line is previewed in white so it stays visible.
                        if (mf.SelectColor == PencilColor.Transparent)
                            col = Color.White;
                        else
                            col = GridTool.FromPencilColor(mf.SelectColor);
                        Pen pen = new Pen(Color.FromArgb(127, col), 2);
                        // Endpoint circles have a diameter of one third of the shorter cell side.
                        float rad = Math.Min(gpd.gsw, gpd.gsh) / 3;

                        lpt1 = gpd.GetSquareLinePos(mspos);
                        PointF ppt = gpd.GetDrawLinePos(lpt1);
                        g.DrawEllipse(pen, ppt.X - rad / 2, ppt.Y - rad / 2, rad, rad);

                        // The end is snapped the same way as the start, and then constrained
                        // according to what kind of lattice point the start is.
                        lpt2 = gpd.GetSquareLinePos(mepos);
                        if (!lpt1.Equals(lpt2))
                        {
                            bool last = false;
                            // A fractional X or Y means the start lies at a cell centre or at the
                            // middle of a cell edge.
                            bool lx = (lpt1.X % 1.0f) != 0;
                            bool ly = (lpt1.Y % 1.0f) != 0;
                            // Starting at a corner, the end is rounded to a corner. It is then
                            // locked to whichever axis the drag mostly follows.
                            if (!lx && !ly)
                            {
                                lpt2 = Point.Round(lpt2);
                                last = true;
                            }
                            else if (lx && ly)
                            {
                                last = true;
                            }
                            else if (lx && !ly)
                            {
                                // Start in the middle of a top or bottom edge (X fractional, Y
                                // whole). The line is forced vertical along that half-column.
                                lpt2.X = lpt1.X;
                            }
                            else if (!lx && ly)
                            {
                                // Start in the middle of a left or right edge. The line is forced
                                // horizontal.
                                lpt2.Y = lpt1.Y;
                            }

                            // 角度から始点との位置を計算して動かす
                            if (last)
                            {
                                // Within 45° of horizontal, the line keeps the start's Y;
                                // otherwise it keeps the start's X. For example, from (2,3) to
                                // (5,4), atan2(-1, -3) ≈ -161.6°, so the end becomes (5,3).
                                double rad2 = Math.Atan2(lpt1.Y - lpt2.Y, lpt1.X - lpt2.X);
                                if ((rad2 > -Math.PI / 4 && rad2 < Math.PI / 4) ||
                                    rad2 < -Math.PI / 4 * 3 || rad2 > Math.PI / 4 * 3)
                                {
                                    lpt2.Y = lpt1.Y;
                                }
                                else
                                {
                                    lpt2.X = lpt1.X;
                                }
                            }

                            // The end is clamped to the main puzzle's lattice, 0..Size inclusive,
                            // so lines cannot extend into the margins.
                            if (lpt2.X < 0)
                                lpt2.X = 0;
                            else if (lpt2.X > pg.Size.Width)
                                lpt2.X = pg.Size.Width;
                            if (lpt2.Y < 0)
                                lpt2.Y = 0;
                            else if (lpt2.Y > pg.Size.Height)
                                lpt2.Y = pg.Size.Height;

                            PointF ppt2 = gpd.GetDrawLinePos(lpt2);
                            // When clamping collapses the line onto its start, only the start
                            // circle is drawn. lpt2 still holds the clamped point.
                            if (!ppt.Equals(ppt2))
                            {
                                g.DrawEllipse(pen, ppt2.X - rad / 2, ppt2.Y - rad / 2, rad, rad);
                                g.DrawLine(pen, ppt, ppt2);
                            }
                        }
                        pen.Dispose();
                    }
                }
                else if (mf.CursorType == CursorType.Dictionary)
                {
                    // 辞書網掛け
                    var li = GetOctaPositions(gspos, gepos);
                    // The first cell of the word is drawn more opaque (alpha 160) than the rest
                    // (alpha 96), which shows where the word starts and in which direction it
                    // runs.
                    if (li.Count > 0)
                    {
                        Color col = GridTool.FromPencilColor(mf.SelectColor);
                        SolidBrush br = new SolidBrush(Color.FromArgb(160, col));
                        bool first = true;
                        foreach (Point el in li)
                        {
                            RectangleF rec = gpd.GetSquareRect(el);
                            g.FillRectangle(br, rec);
                            if (first)
                            {
                                first = false;
                                br.Dispose();
                                br = new SolidBrush(Color.FromArgb(96, col));
                            }
                        }
                        br.Dispose();
                    }
                }
                else if (mf.CursorType == CursorType.Text)
                {
                   // テキスト
                    {
                        // The rectangle spans from the top-left corner of the first square to the
                        // bottom-right corner of the second, so the wash covers whole cells.
                        Point pt1 = new Point(Math.Min(gspos.X, gepos.X), Math.Min(gspos.Y, gepos.Y));
                        Point pt2 = new Point(Math.Max(gspos.X, gepos.X), Math.Max(gspos.Y, gepos.Y));

                        RectangleF rt1 = gpd.GetSquareRect(pt1);
                        RectangleF rt2 = gpd.GetSquareRect(pt2);
                        SolidBrush br = new SolidBrush(Color.FromArgb(127,
                            GridTool.FromPencilColor(mf.SelectColor)));
                        g.FillRectangle(br, RectangleF.FromLTRB(rt1.X, rt1.Y, rt2.Right, rt2.Bottom));
                        br.Dispose();
                    }
                }
            }

            chfont.Dispose();
        }

        /// <summary>
        /// Turns a drag into a straight run of main-grid squares in one of eight directions,
        /// starting at pt1. The drag angle is split into sixteen 22.5° sectors, and each pair of
        /// sectors snaps to the nearest horizontal, vertical or diagonal direction. Both ends are
        /// clamped into the main grid, and the run stops if it would leave the grid. Identical
        /// points give an empty list.
        /// </summary>
        List<Point> GetOctaPositions(Point pt1, Point pt2)
        {
            List<Point> li = new List<Point>();
            if (pt1.X == pt2.X && pt1.Y == pt2.Y)
            {
                return li;
            }
            // Screen y grows downward, so positive angles point below pt1.
            double th = Math.Atan2(pt2.Y - pt1.Y, pt2.X - pt1.X);
            int ang = -1;
            // 360 / 22.5 = 16 sectors. PI / (360 / 22.5 / 2) is PI/8, and sector i covers [-PI +
            // i*PI/8, -PI + (i+1)*PI/8). An exact leftward drag gives PI, which matches no sector,
            // so ang stays -1 and the points are used as they are, already horizontal.
            for (int i = 0; i < 360 / 22.5; i++)
            {
                if (th >= -Math.PI + i * Math.PI / (360 / 22.5 / 2) &&
                    th < -Math.PI + (i + 1) * Math.PI / (360 / 22.5 / 2))
                {
                    ang = i;
                    break;
                }
            }
            switch (ang)
            {
                // Sectors 0, 7, 8 and 15 are within 22.5° of horizontal. For example, from (2,2)
                // to (7,4), atan2(2, 5) ≈ 21.8° falls in sector 8, so pt2 becomes (7,2).
                case 0:
                    pt2.Y = pt1.Y;
                    break;
                // Diagonal sectors keep whichever coordinate dominates and set the other so that
                // |dy| = |dx|. This sector keeps X and makes dy = dx.
                case 1:
                    pt2.Y = pt2.X + pt1.Y - pt1.X;
                    break;
                case 2:
                    pt2.X = pt2.Y - pt1.Y + pt1.X;
                    break;
                case 3:
                case 4:
                    pt2.X = pt1.X;
                    break;
                case 5:
                    pt2.X = pt1.Y + pt1.X - pt2.Y;
                    break;
                case 6:
                    pt2.Y = pt1.Y + pt1.X - pt2.X;
                    break;
                case 7:
                case 8:
                    pt2.Y = pt1.Y;
                    break;
                case 9:
                    pt2.Y = pt2.X + pt1.Y - pt1.X;
                    break;
                case 10:
                    pt2.X = pt2.Y - pt1.Y + pt1.X;
                    break;
                case 11:
                case 12:
                    pt2.X = pt1.X;
                    break;
                case 13:
                    pt2.X = pt1.Y + pt1.X - pt2.Y;
                    break;
                case 14:
                    pt2.Y = -pt2.X + pt1.Y + pt1.X;
                    break;
                case 15:
                    pt2.Y = pt1.Y;
                    break;
            }

            // Clamping comes after snapping. Both ends are confined to the main puzzle, 0..Size-1,
            // so margin squares never appear in the list.
            if (pt1.X < 0)
                pt1.X = 0;
            else if (pt1.X >= pg.Size.Width)
                pt1.X = pg.Size.Width - 1;
            if (pt2.X < 0)
                pt2.X = 0;
            else if (pt2.X >= pg.Size.Width)
                pt2.X = pg.Size.Width - 1;
            if (pt1.Y < 0)
                pt1.Y = 0;
            else if (pt1.Y >= pg.Size.Height)
                pt1.Y = pg.Size.Height - 1;
            if (pt2.Y < 0)
                pt2.Y = 0;
            else if (pt2.Y >= pg.Size.Height)
                pt2.Y = pg.Size.Height - 1;

            // The step direction per axis is -1, 0 or 1. Together they walk the run one square at
            // a time.
            int dx = 0, dy = 0;
            if (pt1.X < pt2.X)
                dx = 1;
            else if (pt1.X > pt2.X)
                dx = -1;
            if (pt1.Y < pt2.Y)
                dy = 1;
            else if (pt1.Y > pt2.Y)
                dy = -1;
            
            int sz;
            // The length is measured on X unless the run is vertical. For a diagonal, X and Y
            // differ by the same amount when neither end was clamped.
            if (dx != 0)
                sz = Math.Abs(pt1.X - pt2.X);
            else
                sz = Math.Abs(pt1.Y - pt2.Y);

            int px = pt1.X;
            int py = pt1.Y;
            // Adds sz + 1 squares, stopping early at the first step outside the main grid.
            for (int i = 0; i <= sz; i++)
            {
                li.Add(new Point(px, py));
                px += dx;
                py += dy;
                if (px < 0)
                    break;
                if (px >= pg.Size.Width || py < 0)
                    break;
                if (py >= pg.Size.Height)
                    break;
            }
            return li;
        }

        /// <summary>
        /// Draws the number for one cell. gpos arrives as a margin-inclusive index. When temp is
        /// set, the tool's current SquareNumber is drawn half-transparent as a preview instead of
        /// the stored number. nfont is shared by reference, so the first call decides the font for
        /// the whole paint in the styles that use it.
        /// </summary>
        void DrawNumber(Graphics g, bool temp, char c,
            Point gpos, GridPaintData gpd, ref Font nfont)
        {
            SquareNumber num;
            if (temp)
                num = mf.SquareNumber;
            else
                num = pg.GetNumber(gpos.X, gpos.Y);
            if (num == null)
                return;
            
            // From here gpos is in puzzle coordinates, which is what GetSquareRect,
            // NumberToTypeStr and IsOnMainGrid receive.
            gpos.X -= pg.Margin.Left;
            gpos.Y -= pg.Margin.Top;
            RectangleF rt = gpd.GetSquareRect(gpos);

            // A transparent number is an erase. Only the preview draws anything: a white wash over the
            // cell.
            if (num.color == PencilColor.Transparent)
            {
                if (temp)
                {
                    using (SolidBrush br = new SolidBrush(Color.FromArgb(192, Color.White)))
                        g.FillRectangle(br, rt);
                }
                return;
            }

            string nchar, nchar2;
            // Produces the main text and an optional second text (nchar2). Each style below places
            // them differently.
            GridTool.NumberToTypeStr(pg, gpos, num, pg.NumberType, out nchar, out nchar2);

            Color col = GridTool.FromPencilColor(num.color);

            // Hide draws nothing. It is tested after NumberToTypeStr, so the strings are still
            // computed.
            if (pg.NumberType == NumberType.Hide)
            {
                return;
            }
            else if (pg.NumberType == NumberType.Crossword || pg.NumberType == NumberType.Numcro)
            {
                if (nfont == null)
                    nfont = new Font(Program.BasicFontName, gpd.gsh / 3, GraphicsUnit.Pixel);

                SolidBrush br;
                // On a '■' cell, a black number is drawn white. Any other colour is kept.
                if (c == '■')
                {
                    Color col2 = col == Color.Black ? Color.White : col;
                    br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col2));
                }
                else
                {
                    br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col));
                }

                StringFormat sf = StringFormat.GenericDefault;
                sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

                float xofs = rt.Width / 32;
                float yofs = rt.Height / 32;
                // Crossword puts the main number at the top-left and nchar2 at the bottom-right,
                // each inset by 1/32 of the cell. Numcro puts the main number at the bottom-right.
                if (pg.NumberType == NumberType.Crossword)
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    g.DrawString(nchar, nfont, br, rt.Left + xofs, rt.Top + yofs, sf);
                    if (!string.IsNullOrEmpty(nchar2))
                    {
                        SizeF sz = g.MeasureString(nchar2, nfont);
                        g.DrawString(nchar2, nfont, br, rt.Right - xofs - sz.Width, rt.Bottom - yofs - sz.Height, sf);
                    }
                }
                else
                {
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    g.DrawString(nchar, nfont, br, rt, sf);
                }
                br.Dispose();
            }
            else if (pg.NumberType == NumberType.Kakkuro)
            {
                if (nfont == null)
                    nfont = new Font(Program.BasicFontName, gpd.gsh / 2, GraphicsUnit.Pixel);

                float cw = rt.Width / 2;
                float ch = rt.Height / 2;
                // The diagonal is clipped to the cell so its width does not spill into neighbours.
                // The previous clip is restored afterwards so later cells are not confined.
                using (Pen pen = new Pen(Color.FromArgb(temp ? 127 : 255, col), rt.Width / 20))
                {
                    RectangleF rs = g.ClipBounds;
                    g.SetClip(rt);
                    g.DrawLine(pen, rt.Left, rt.Top, rt.Right, rt.Bottom);
                    g.SetClip(rs);
                }
                using (SolidBrush br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col)))
                {
                    for ( int i = 0; i < 2; i++)
                    {
                        string s;
                        RectangleF rf;
                        // 右上、左下
                        if (i == 0)
                        {
                            // The main number goes in the bottom-left half-cell and nchar2 in the
                            // top-right. An empty string skips its half.
                            if (nchar == string.Empty)
                                continue;
                            s = nchar;
                            rf = new RectangleF(rt.Left, rt.Top + ch, cw, ch);
                        }
                        else
                        {
                            if (nchar2 == string.Empty)
                                continue;
                            s = nchar2;
                            rf = new RectangleF(rt.Left + cw, rt.Top, cw, ch);
                        }
                        SizeF sz = g.MeasureString(s, nfont);
                        if (sz.Width > cw)
                        {
                            // Text wider than half a cell is squeezed horizontally. The three
                            // transform steps reduce to x' = x*scale + rf.Left. For example, a 30
                            // px wide string in a 20 px half gives scale 0.667.
                            float scale = cw / sz.Width;
                            Matrix mtx = new Matrix();
                            mtx.Translate(-sz.Width / 2, 0, MatrixOrder.Append);
                            mtx.Scale(scale, 1, MatrixOrder.Append);
                            mtx.Translate(sz.Width / 2 * scale + rf.Left, rf.Top, MatrixOrder.Append);
                            g.Transform = mtx;
                            g.DrawString(s, nfont, br, new RectangleF(0, 0, rt.Width, rf.Height));
                            g.ResetTransform();
                        }
                        else
                        {
                            g.DrawString(s, nfont, br, rf);
                        }
                    }
                }
            }
            else if (pg.NumberType == NumberType.Kenken)
            {
                // 左上に表示する
                if (nchar != string.Empty)
                {
                    float sz = gpd.gsh / 3;
                    if (nfont == null)
                        nfont = new Font(Program.BasicFontName, sz, GraphicsUnit.Pixel);
                    using (SolidBrush br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col)))
                    {
                        // Kenken draws only the main text at the cell's top-left. An empty main
                        // text draws nothing.
                        g.DrawString(nchar, nfont, br, rt.Left, rt.Top, new StringFormat());
                    }
                }
            }
            else if (pg.NumberType == NumberType.Arrow)
            {
                RectangleF rt1 = rt, rt2 = rt;

                StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
                sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                sf.Alignment = sf.LineAlignment = StringAlignment.Center;
                StringFormat sf2 = (StringFormat)sf.Clone();

                float fsz = rt.Height;
                // A left or right arrow in nchar2 takes the top quarter of the cell and pushes the
                // number into the lower three quarters. An up or down arrow takes the right
                // quarter and leaves the number the left three quarters.
                if (nchar2 == "←" || nchar2 == "→")
                {
                    rt1.Y += rt1.Height / 4;
                    rt1.Height *= 0.75f;
                    rt2.Height /= 4;
                    sf2.LineAlignment = StringAlignment.Near;
                    fsz = rt.Height * 3 / 4;
                }
                else if (nchar2 == "↑" || nchar2 == "↓")
                {
                    rt1.Width *= 0.75f;
                    rt2.X += rt1.Width;
                    rt2.Width /= 4;
                    sf2.Alignment = StringAlignment.Far;
                    fsz = rt.Height * 3 / 4;
                }
                
                using (SolidBrush br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col)))
                {
                    // The number font is fitted to the available width and height for this
                    // number's place count, so each Arrow cell sizes its own font and nfont is not
                    // used.
                    using (Font font = GridTool.CreateSquareNumberFont(g, rt1.Width, fsz,
                        PuzzleGrid.GetPlace(num.a)) )
                    {
                        g.DrawString(nchar, font, br, rt1, sf);
                    }
                    if (nchar2 != string.Empty)
                    {
                        using (Font font2 = new Font(Program.BasicFontName, rt.Height / 2, GraphicsUnit.Pixel))
                            g.DrawString(nchar2, font2, br, rt2, sf2);
                    }
                }
            }
            else
            {
              
                SolidBrush br;
                // In the default styles, a black number on a '■' or '●' cell is drawn white.
                if (c == '■' || c=='●')
                {
                    Color col2 = col == Color.Black ? Color.White : col;
                    br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col2));
                }
                else
                {
                    br = new SolidBrush(Color.FromArgb(temp ? 127 : 255, col));
                }
 
                StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
                
                sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                sf.Trimming = StringTrimming.None;
                sf.Alignment = sf.LineAlignment = StringAlignment.Center;

                if (pg.NumberType == NumberType.Shogi || pg.NumberType == NumberType.Chess)
                {
                    // Shogi and Chess numbers outside the main grid are the board's coordinate
                    // labels. They are drawn at full cell height and shrunk, never enlarged, to
                    // fit the cell.
                    if (!pg.IsOnMainGrid(gpos))
                    {
                        if (pg.NumberType == NumberType.Shogi && (gpos.X < 0 || gpos.X >= pg.Size.Width))
                        {
                            nchar = GridTool.ConvertVertical(nchar); // 将棋で段は縦書きに
                        }

                        using (Font font = new Font(Program.BasicFontName, gpd.gsh, GraphicsUnit.Pixel))
                        {
                            SizeF sz = g.MeasureString(nchar, font);
                            // Scale factors are capped at 1, so only oversized text is
                            // transformed. For example, a 48 px wide label in a 32 px cell gets a
                            // horizontal scale of 0.667.
                            SizeF sp = new SizeF(gpd.gsw / sz.Width, gpd.gsh / sz.Height);
                            if (sp.Width > 1f)
                                sp.Width = 1f;
                            if (sp.Height > 1f)
                                sp.Height = 1f;

                            if (sp.Width < 1f || sp.Height < 1f)
                            {
                                Matrix mtx = new Matrix();
                                mtx.Translate(-sz.Width / 2, -sz.Height / 2, MatrixOrder.Append);
                                mtx.Scale(sp.Width, sp.Height, MatrixOrder.Append);
                                // The transform centres the measured text at the origin, scales
                                // it, and then moves it to the cell centre.
                                mtx.Translate(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2, MatrixOrder.Append);
                                g.Transform = mtx;
                                g.DrawString(nchar, font, br, new RectangleF(0, 0, sz.Width, sz.Height), sf);
                                g.ResetTransform();
                            }
                            else
                            {
                                g.DrawString(nchar, font, br, rt, sf);
                            }
                        }
                        br.Dispose();
                        return;
                    }
                }

                // Stored numbers share one font sized for pg.MaxPlace, so they all get the same
                // size. The preview sizes its font from its own value's place count.
                if (nfont == null)
                {
                    if (!temp)
                        nfont = GridTool.CreateSquareNumberFont(g, pg.GridSize.Width, gpd.gsh, pg.MaxPlace);
                    else
                        nfont = GridTool.CreateSquareNumberFont(g, pg.GridSize.Width, gpd.gsh, PuzzleGrid.GetPlace(num.a));
                }

                // Growing the rectangle by one pixel gives the centred text a little room at the
                // right and bottom edges, which the NoClip flag would otherwise leave to overflow.
                rt.Height += 1;
                rt.Width += 1;
                g.DrawString(nchar, nfont, br, rt, sf);

                br.Dispose();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateCursor();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Pan, Dictionary and Text keep their positions when the mouse leaves. The other tools
            // clear the hover position so their preview disappears.
            if (mf.CursorType != CursorType.Pan && mf.CursorType != CursorType.Dictionary && mf.CursorType != CursorType.Text)
            {
                gspos = gepos = new Point(int.MinValue, int.MinValue);
                Invalidate();
            }
        }

        /// <summary>
        /// Chooses the cursor for the active tool. Pen and Number use eraser cursors when the
        /// colour is Transparent. SetSpuitMode overrides this while eyedropper mode is on.
        /// </summary>
        void UpdateCursor()
        {
            switch (mf.CursorType)
            {
                case CursorType.Pan:
                    Cursor = PuzzleCursor.Pan;
                    break;
                case CursorType.Pen:
                    if (mf.SelectColor == PencilColor.Transparent)
                        Cursor = PuzzleCursor.PenErase;
                    else
                        Cursor = PuzzleCursor.Pen;
                    break;
                case CursorType.Input:
                    Cursor = PuzzleCursor.Keyboard;
                    break;
                case CursorType.Number:
                    if (mf.SelectColor == PencilColor.Transparent)
                        Cursor = PuzzleCursor.NumErase;
                    else
                        Cursor = PuzzleCursor.Number;
                    break;
                case CursorType.Line:
                    Cursor = PuzzleCursor.Line;
                    break;
                case CursorType.Fill:
                    Cursor = PuzzleCursor.Fill;
                    break;
                case CursorType.Dictionary:
                    Cursor = PuzzleCursor.Dictionary;
                    break;
                case CursorType.Image:
                    Cursor = PuzzleCursor.Image;
                    break;
                case CursorType.Text:
                    Cursor = PuzzleCursor.Text;
                    break;
                default:
                    Cursor = Cursors.Default;
                    break;
            }
        }

        /// <summary>
        /// Last mouse pixel seen, used by panning to compute how far the mouse moved since the
        /// previous event.
        /// </summary>
        Point mpos = new Point();

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left) // 左ボタン
            {
                // 半ドットズレ問題の対処（？）
                Point pt = this.AutoScrollPosition;
                // The AutoScrollPosition getter returns negative offsets, while the setter takes
                // positive ones. Negating and assigning back puts the scroll at the same position
                // again.
                AutoScrollPosition = new Point(-pt.X, -pt.Y);
                GridPaintData gpd = new GridPaintData(this, pg, zoom);
                gepos = gpd.MousePosToSquarePos(e.Location);
                // A drag starts and ends on the pressed square. Mouse moves update only the end.
                gspos = gepos;
                mpos = mspos = mepos = e.Location;
                // Capture marks a left-button drag in progress, and OnMouseUp acts only while it
                // is set.
                Capture = true;
            }
            else if (e.Button == MouseButtons.Right && Capture)
            {
                // A right click during a drag cancels it. Positions are cleared and capture is
                // released, so the following left-button release performs no action.
                gspos = gepos = new Point(int.MinValue, int.MinValue);
                Capture = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Capture)
            {
                // Without a drag, the start and end track the hovered square together. This feeds
                // the navigation crosshair and the single-cell previews.
                GridPaintData gpd = new GridPaintData(this, pg, zoom);
                gepos = gpd.MousePosToSquarePos(e.Location);
                gspos = gepos;
                mspos = mepos = e.Location;
                if (mf.CursorType != CursorType.Pan)
                    Invalidate();
                string status = string.Empty;
                if (mf.CursorType == CursorType.Line)
                {
                    PointF ppt = gpd.GetSquareLinePos(e.Location);
                    // In Line mode the status shows the snapped lattice point, where .5 values are
                    // centres. Otherwise it shows the square position.
                    mf.SetStatusText(string.Format("[x, y] = [{0:g}, {1:g}]", ppt.X, ppt.Y)); 
                }
                else
                {
                    status = string.Format("[x, y] = [{0}, {1}] ", gspos.X, gspos.Y);
                    if (mf.CursorType == CursorType.Number)
                    {
                        // The hovered square is turned into a margin-inclusive index before the
                        // flagless GetNumber call.
                        SquareNumber num = pg.GetNumber(gspos.X + pg.Margin.Left, gspos.Y + pg.Margin.Top);
                        if (num != null)
                        {
                            string nchar, nchar2;
                            GridTool.NumberToTypeStr(pg, gspos, num, pg.NumberType, out nchar, out nchar2);
                            // Shows both texts when both exist, otherwise just the main one. A
                            // number with an empty main text adds nothing.
                            if (!string.IsNullOrEmpty(nchar) && !string.IsNullOrEmpty(nchar2))
                                status += string.Format("({0} / {1})", nchar, nchar2);
                            else if (!string.IsNullOrEmpty(nchar))
                                status += string.Format("({0})", nchar);
                        }
                    }
                    mf.SetStatusText(status);
                }
                return;
            }
            else
            {
                if (mf.CursorType == CursorType.Pan)
                {
                    //画面移動
                    var pt = new Point(e.X - mpos.X, e.Y - mpos.Y);
                    Point apos = AutoScrollPosition;
                    // The negative scroll offset plus the mouse delta is turned into a positive
                    // scrollbar value, so the content follows the mouse. For example, at scroll
                    // 100 (apos.X = -100), dragging right by 10 gives -(-100 + 10) = 90.
                    apos = new Point(-(apos.X + pt.X), -(apos.Y + pt.Y));
                    var vscrl = VerticalScroll;
                    // The value is set only when it is within the scrollbar's range. A drag past
                    // either end is ignored for that axis.
                    if (vscrl.Minimum <= apos.Y && apos.Y <= vscrl.Maximum)
                        vscrl.Value = apos.Y;
                    var hscrl = HorizontalScroll;
                    if (hscrl.Minimum <= apos.X && apos.X <= hscrl.Maximum)
                        hscrl.Value = apos.X;
                }
                else
                {
                    var gpd = new GridPaintData(this, pg, zoom);
                    mepos = e.Location;
                    gepos = gpd.MousePosToSquarePos(e.Location);
                    Invalidate();
                }
            }
            mpos = e.Location;
        }

        /// <summary>
        /// Commits the line the last paint computed. A zero-length line is dropped. The endpoints
        /// are then reset.
        /// </summary>
        void SetLine(PuzzleForm pf)
        {
            if (!lpt1.Equals(lpt2))
                pf.AppendHistory(lpt1, lpt2, mf.SelectColor);
            lpt1 = lpt2 = PointF.Empty;
        }

        /// <summary>
        /// Opens the dictionary search for the dragged run. Existing characters and region numbers
        /// are passed as the pattern. The chosen word is written either as one keyword in the run's
        /// direction or one character per cell. Runs of fewer than two cells, or no selected
        /// dictionaries, do nothing.
        /// </summary>
        void PasteDictionary(PuzzleForm pf)
        {
            List<Point> li = GetOctaPositions(gspos, gepos);
            if (li.Count <= 1)
                return;

            List<int> dt = mf.SelectedDicID;
            if (dt.Count == 0)
                return;

            int c = 0;
            int max = li.Count;
            // One pattern entry per run square, in run order. Each holds the cell's current
            // character and region number, read with margin-inclusive indices.
            SquareDicData[] sd_s = new SquareDicData[max];
            foreach (Point pt in li)
            {
                int x = pt.X + pg.Margin.Left;
                int y = pt.Y + pg.Margin.Top;
                var sd = new SquareDicData();
                var ssd = pf.TempGridData[x, y];
                if (ssd != null)
                    sd.c = ssd.c;
                SquareNumber nm = pg.GetNumber(x, y);
                if (nm != null)
                    sd.n = nm.a;
                sd_s[c++] = sd;
            }

            // 左右か上下を調べる
            int ang;
            // From the first two squares: a diagonal gives 0, rightward 1, leftward -1, downward
            // 2, upward -2.
            if (li[0].X != li[1].X && li[0].Y != li[1].Y)
                ang = 0;
            else if (li[0].X != li[1].X)
                ang = (li[0].X < li[1].X) ? 1 : -1;
            else
                ang = (li[0].Y < li[1].Y) ? 2 : -2;
            using (var ks = new KeySearchForm(mf.PuzzleDictionary, mf.NumcroDicMode, (ang == 0), dt, sd_s))
            {
                ks.Location = GetFormPositionFromSquare();
                // The dialog opens near the run's top-left square, then is moved back inside the
                // working area if it would run off the bottom or right.
                if (ks.Bottom > SystemInformation.WorkingArea.Bottom)
                    ks.Top = SystemInformation.WorkingArea.Bottom - ks.Height;
                if (ks.Right > SystemInformation.WorkingArea.Right)
                    ks.Left = SystemInformation.WorkingArea.Right - ks.Width;
                if (ks.ShowDialog() == DialogResult.OK)
                {
                    if (!mf.NumcroDicMode && ang != 0)
                    {
                        CharRotate crot;
                        // The rotation matches PasteKeyword's stepping. R90 steps right, R0 up,
                        // R270 left and R180 down, so the word runs along the dragged direction.
                        if (ang == -1)
                            crot = CharRotate.R270;
                        else if (ang == -2)
                            crot = CharRotate.R0;
                        else if (ang == 2)
                            crot = CharRotate.R180;
                        else
                            crot = CharRotate.R90;
                        PasteKeyword(ks.SelectedText, li[0], crot);
                        return;
                    }
                    // c indexes SelectedText alongside li and advances for every square, including
                    // skipped ones, so letters stay aligned with cells. The selected text must
                    // have at least as many characters as there are squares.
                    c = -1;
                    foreach (Point pt in li)
                    {
                        c++;
                        int x = pt.X + pg.Margin.Left;
                        int y = pt.Y + pg.Margin.Top;
                        var sgd = pf.TempGridData[x, y];
                        // 仮グリッドにデータが入っている場所にはペーストしないように
                        if (sgd == null || sgd.c == '\0')
                        {
                            // In Numcro mode a character is assigned to the cell's whole region
                            // number, not to the single cell.
                            if (mf.NumcroDicMode)
                            {
                                SquareNumber sn = pg.GetNumber(x, y, false);
                                if (sn != null)
                                {
                                    pf.AppendHistory(sn.a, ks.SelectedText[c], mf.SelectColor, mf.CharRotate);
                                }
                            }
                            else
                            {
                                pf.AppendHistory(ks.SelectedText[c], mf.SelectColor, mf.CharRotate, pt, pt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Screen position 5 px inside the selection's top-left square, used to place dialogs next
        /// to the cells they act on.
        /// </summary>
        Point GetFormPositionFromSquare()
        {
            Point tl = new Point(Math.Min(gspos.X, gepos.X), Math.Min(gspos.Y, gepos.Y));

            GridPaintData gpd = new GridPaintData(this, pg, zoom);
            var rec = RectangleToScreen(Rectangle.Round(gpd.GetSquareRect(tl)));
            return new Point(rec.Left + 5, rec.Top + 5);
        }

        void InputText(PuzzleForm pf)
        {
            Point tl = new Point(Math.Min(gspos.X, gepos.X), Math.Min(gspos.Y, gepos.Y));
            Point br = new Point(Math.Max(gspos.X, gepos.X), Math.Max(gspos.Y, gepos.Y));
            // Width and height are the differences between the corner squares, so a single-cell
            // selection gives a 0×0 rectangle.
            var tf = new TextForm(pf, mf, new Rectangle(tl.X, tl.Y, br.X - tl.X, br.Y - tl.Y));
            tf.Location = GetFormPositionFromSquare();
            tf.ShowDialog();
            tf.Dispose();
        }

        /// <summary>
        /// Commits a fill for the region at puzzle position (px, py), but only when the drag's
        /// start square is on the main grid.
        /// </summary>
        void Fill(PuzzleForm pf, int px, int py)
        {
            var num = pg.GetNumber(px, py, true);
            if (num != null && num.a > 0)
            {
                GridPaintData gpd = new GridPaintData(this, pg, zoom);
                
                if (gpd.IsOnMainGrid(gspos))
                    pf.AppendHistory(num.a, mf.SelectChar, mf.SelectColor, mf.CharRotate);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                if (Capture)
                {
                    // Tool actions run only if the drag was not cancelled. The reset at the end
                    // always runs.
                    PuzzleForm pf = (PuzzleForm)FindForm();

                    if (!spuitmode)
                    {
                        if (mf.CursorType == CursorType.Pen)
                        {
                            // 鉛筆
                            pf.AppendHistory(mf.SelectChar, mf.SelectColor, mf.CharRotate, gspos, gepos);
                        }
                        else if (mf.CursorType == CursorType.Input)
                        {
                            // 入力
                            var pt = gepos;
                            // The Input tool asks for text in a dialog, then pastes it starting at
                            // the release square with the current rotation.
                            using (KeyForm kf = new KeyForm())
                            {
                                if (kf.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(kf.text))
                                {
                                    // ペースト
                                    PasteKeyword(kf.text, pt, mf.CharRotate);
                                }
                            }
                        }
                        else if (mf.CursorType == CursorType.Dictionary)
                        {
                            // 辞書
                            PasteDictionary(pf);
                        }
                        else if (mf.CursorType == CursorType.Number)
                        {
                            // A transparent number erases every square in the dragged rectangle.
                            // Any other number is set only at the release square.
                            if (mf.SquareNumber.color == PencilColor.Transparent)
                            {
                                // 消しゴム
                                for (int y = Math.Min(gspos.Y, gepos.Y); y <= Math.Max(gspos.Y, gepos.Y); y++)
                                {
                                    for (int x = Math.Min(gspos.X, gepos.X); x <= Math.Max(gspos.X, gepos.X); x++)
                                    {
                                        pg.SetNumber(x, y, null, true);
                                    }
                                }
                            }
                            else
                            {
                                // 　数字
                                pg.SetNumber(gepos.X, gepos.Y, mf.SquareNumber, true);
                            }
                        }
                        else if (mf.CursorType == CursorType.Line)
                        {
                            // 線
                            SetLine(pf);
                        }
                        else if (mf.CursorType == CursorType.Fill)
                        {
                            // Fill acts on the pressed square's region. The square must have a
                            // region number above 0 and be on the main grid.
                            SquareNumber num = pg.GetNumber(gspos.X, gspos.Y, true);
                            if (num != null && num.a > 0)
                            {
                                GridPaintData gpd = new GridPaintData(this, pg, zoom);
                                if (gpd.IsOnMainGrid(gspos))
                                {
                                    // Only Ctrl exactly opens the inline box. Ctrl with another
                                    // modifier falls through to an immediate fill with the
                                    // selected character.
                                    if (ModifierKeys == Keys.Control)
                                    {
                                        // The Tag records the cell for the commit in
                                        // OnTxtCharVisibleChanged and for the Fill preview.
                                        txtchar.Tag = gspos;
                                        Rectangle rect = Rectangle.Round(gpd.GetSquareRect(gspos));
                                        rect.Offset(2, 2);
                                        rect.Width -= 2;
                                        txtchar.Bounds = rect;
                                        // Until the first Ctrl+click the box shows the panel's own
                                        // font, which is not the box's to dispose.
                                        Font oldfont = txtchar.Font;
                                        // The font height follows the cell's pixel height, so the
                                        // box matches the current zoom.
                                        txtchar.Font = new Font(oldfont.Name, rect.Height - 4, GraphicsUnit.Pixel);
                                        if (oldfont != Font) oldfont.Dispose();
                                        txtchar.Visible = true;
                                        txtchar.Focus();
                                    }
                                    else
                                        pf.AppendHistory(num.a, mf.SelectChar, mf.SelectColor, mf.CharRotate);
                                }
                            }
                        }
                        else if (mf.CursorType == CursorType.Image)
                        {
                            Point pt = gepos;
                            // イメージ
                            bool exist = false;
                            // Clicking the square of an existing image asks whether to delete it.
                            // Answering No returns at once.
                            foreach (TraceImage ti in pg.TraceImages)
                            {
                                if (ti.pos.Equals(pt))
                                {
                                    exist = true;
                                    if (MessageBox.Show(Properties.Resources.str_DelImageMsg,
                                        Properties.Resources.str_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        ti.image.Dispose();
                                        pg.TraceImages.Remove(ti);
                                        break;
                                    }
                                    return;
                                }
                            }
                            // When no image was found at the square and the collection already
                            // holds 255 images, no new one is added.
                            if (pg.TraceImages.Count >= 255)
                            {
                                // 表示位置の問題があるので255で制限。
                                MessageBox.Show(Properties.Resources.str_FullImageMsg,
                                    Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Information);                                
                            }
                            else if (!exist)
                            {
                                var ofd = new OpenFileDialog();
                                ofd.Filter = Common.Properties.Resources.ImageFilter + Common.Properties.Resources.AllFilter;
                                if (ofd.ShowDialog() == DialogResult.OK)
                                {
                                    string file = ofd.FileName;
                                    try
                                    {
                                        // A file that cannot be loaded as an image is reported
                                        // together with its name, and nothing is added.
                                        pg.TraceImages.Add(new TraceImage(Image.FromFile(file), pt));
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(file + Environment.NewLine + ex.Message,
                                            Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                                ofd.Dispose();
                            }
                        }
                        else if (mf.CursorType == CursorType.Text)
                        {
                            // テキスト
                            InputText(pf);
                        }
                    }
                    else
                    {
                        // スポイト
                        var pt = gepos;
                        // The eyedropper reads stored data, so the release square is turned into a
                        // margin-inclusive index.
                        var p = pg.Margin;
                        pt.Offset(p.Left, pg.Margin.Top);

                        if (mf.CursorType == CursorType.Pen)
                        {
                            var sgd = pf.TempGridData[pt.X, pt.Y];
                            // Picks the cell's character into the current selection. An empty cell
                            // leaves the selection unchanged.
                            if (sgd != null && sgd.c != '\0')
                                mf.SelectChar = sgd.c;
                        }
                        else if (mf.CursorType == CursorType.Number)
                        {
                            var sn = pg.GetNumber(pt.X, pt.Y);
                            if (sn != null)
                                mf.SquareNumber = sn;
                        }
                    }
                }
                // Every left-button release clears the drag state. Later moves then start a fresh
                // hover.
                gspos = gepos = new Point(int.MinValue, int.MinValue);
                mspos = mepos = new Point(int.MinValue, int.MinValue);
                Capture = false;
            }
        }

        /// <summary>
        /// Eyedropper mode. It only takes effect for the Pen and Number tools, and is read by paint
        /// and by mouse-up.
        /// </summary>
        bool spuitmode;
        public void SetSpuitMode(bool spuit)
        {
            // Asking for eyedropper mode under any other tool changes nothing.
            if (spuit)
            {
                if (mf.CursorType == CursorType.Pen || mf.CursorType == CursorType.Number)
                {
                    if (mf.CursorType == CursorType.Pen)
                        Cursor = PuzzleCursor.PenSpuit;
                    else
                        Cursor = PuzzleCursor.NumSpuit;
                    spuitmode = true;
                    Invalidate();
                }
            }
            else
            {
                // The cursor and preview are restored only when the mode was actually on.
                if (spuitmode)
                {
                    UpdateCursor();
                    Invalidate();
                }
                spuitmode = false;
            }
        }

        private void PasteKeyword(string text, Point spt, CharRotate rotate)
        {
            PuzzleForm pf = (PuzzleForm)FindForm();
            // When KeyForm.separate is false, the whole text is recorded as one entry at the start
            // square. Otherwise each character goes to its own cell.
            if (!KeyForm.separate)
            {
                pf.AppendHistory(text, mf.SelectColor, rotate, spt);
                return;
            }

            // タイピング方向
            PencilColor col = mf.SelectColor;
            // Each character steps one cell from the start in the rotation's direction. R90 goes
            // right, R0 up, R270 left and anything else down. For example, R90 puts "ABC" from
            // (3,5) at (3,5), (4,5) and (5,5).
            int c = text.Length;
            for (int i = 0; i < c; ++i)
            {
                Point pt;
                if (rotate == CharRotate.R90)
                    pt = new Point(spt.X + i, spt.Y);
                else if (rotate == CharRotate.R0)
                    pt = new Point(spt.X, spt.Y - i);
                else if (rotate == CharRotate.R270)
                    pt = new Point(spt.X - i, spt.Y);
                else
                    pt = new Point(spt.X, spt.Y + i);
                // Each separated character is stored unrotated, because the direction is already
                // expressed by where it is placed.
                pf.AppendHistory(text[i], col, CharRotate.R0, pt, pt);
            }
        }
    }
}
