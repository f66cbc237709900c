/*
 * Shows a tool window of five tabbed 16-by-5 character grids, three filled from fixed strings and
 * two custom pages the user fills in, and keeps one selected cell that SelectChar reads and
 * writes. Painting, hit-testing and the inline editor all take cell geometry from GetGridSize, so
 * they agree on where each cell lies at the current window size. The mouse sets a hover cell and,
 * on click, the selection; the keyboard picks a column with a hex digit and then a row with a
 * decimal digit. On a custom page a double-click lays a hidden one-character text box over a cell,
 * and its text is stored when the box loses focus, Enter is pressed or the page is clicked.
 * Resizing keeps a 37:16 aspect above a fixed minimum client size.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace PzlPaint
{
    public partial class PaletteForm : PuzzleToolForm
    {
        /// <summary>
        /// Grid width in cells; column headers are drawn as hex, so the 16 columns map to the
        /// single keys 0-F.
        /// </summary>
        public const int chars_x = 16;
        /// <summary>
        /// Grid height in cells; on the second key of a selection only the digits 0 to chars_y - 1
        /// are accepted as a row.
        /// </summary>
        public const int chars_y = 5;
        public const int cpage_count = 2;

        BufferdTabPage tabKana, tabAlphabet, tabSymbol, tabCustom1, tabCustom2;
        /// <summary>
        /// One [x, y] array per custom page, with x first, while the fixed strings are indexed y *
        /// chars_x + x; '\0' marks an empty cell and is not painted.
        /// </summary>
        char[][,] customchars;
        /// <summary>
        /// The custom-page text box that is open for editing, or null; while set, PressKey ignores
        /// keys and a mouse down on a page commits it first.
        /// </summary>
        TextBox edit;
        bool sizelock = false;
        /// <summary>
        /// True after a column key has been taken and a row key is awaited; selpos.Y is then -1.
        /// </summary>
        bool press_first = false;

        /// <summary>
        /// Every page, fixed or custom, shares the same paint and mouse handlers, which work on
        /// whichever tab is selected.
        /// </summary>
        BufferdTabPage CreateTabPage(string text)
        {
            BufferdTabPage tabPage = new BufferdTabPage(text);
            tabPage.Paint += OnPaintTabPage;
            tabPage.UseVisualStyleBackColor = true;

            tabPage.MouseMove += OnTabPageMouseMove;
            tabPage.MouseLeave += OnTabPageMouseLeave;
            tabPage.MouseDown += OnTabPageMouseDown;
            return tabPage;
        }

        /// <summary>
        /// Kept in an edit box's Tag to record which page and cell the box is editing, so the
        /// commit in OnTextboxLostFocus knows where to store the character.
        /// </summary>
        class TabData
        {
            public TabPage tp;
            public Point cpt;
        }

        /// <summary>
        /// Builds the chain page.Tag → TextBox, TextBox.Tag → TabData that OnTabCustomDblClick
        /// follows from the page it receives; the box stays hidden until a double-click places it.
        /// </summary>
        void DefineCustomTabPage(TabPage tp)
        {
            TextBox textbox = new TextBox();
            textbox.Visible = false;
            // Limits typed input to one character, matching the single character a cell holds.
            textbox.MaxLength = 1;
            textbox.Multiline = true;
            textbox.BorderStyle = BorderStyle.None;

            textbox.LostFocus += OnTextboxLostFocus;
            textbox.KeyPress += OnTextboxKeyPress;
            TabData data = new TabData();
            textbox.Tag = data;

            tp.Tag = textbox;
            tp.Controls.Add(textbox);
            tp.DoubleClick += OnTabCustomDblClick;
        }

        void OnTextboxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits the edit through the same path as losing focus.
            if (e.KeyChar == '\r')
            {
                OnTextboxLostFocus(sender, e);
            }
        }

        /// <summary>
        /// The 37:16 size handed to the base is the same ratio OnResizeEnd passes to
        /// WindowManager.LockAspect.
        /// </summary>
        public PaletteForm(ToolStripMenuItem referitem) 
            : base(new Size(37, 16), referitem)
        {
            InitializeComponent();

            customchars = new char[cpage_count][,];
            customchars[0] = new char[chars_x, chars_y];
            customchars[1] = new char[chars_x, chars_y];

            tabKana = CreateTabPage(Properties.Resources.TabPage_Kana);
            tabAlphabet = CreateTabPage(Properties.Resources.TabPage_Alphabet);
            tabSymbol = CreateTabPage(Properties.Resources.TabPage_Symbol);
            tabCustom1 = CreateTabPage(Properties.Resources.TabPage_Custom + "1");
            tabCustom2 = CreateTabPage(Properties.Resources.TabPage_Custom + "2");

            // Only the two custom pages get an edit box and a double-click handler; the fixed
            // pages are read-only.
            DefineCustomTabPage(tabCustom1);
            DefineCustomTabPage(tabCustom2);

            // Tab order here is the order users see: kana, alphabet, symbol, then the two custom
            // pages.
            tabChar.TabPages.Add(tabKana);
            tabChar.TabPages.Add(tabAlphabet);
            tabChar.TabPages.Add(tabSymbol);
            tabChar.TabPages.Add(tabCustom1);
            tabChar.TabPages.Add(tabCustom2);
        }

        void OnTabCustomDblClick(object sender, EventArgs e)
        {
            TabPage tp = (TabPage)sender;
            TextBox tb = (TextBox)tp.Tag;
            TabData tdata = (TabData)tb.Tag;

            float w, s, n;
            int h, x0, y0;
            GetGridSize(out w, out s, out n, out h, out x0, out y0);
            Rectangle drct = tp.DisplayRectangle;
            // Uses the current mouse position rather than event coordinates, converted into the
            // page's client space.
            Point cpt = GetCharPos(tp.PointToClient(
                Control.MousePosition), x0, y0, n, s);
            // Double-clicks on the header band or outside the grid open no editor.
            if (cpt.X < 0 || cpt.X >= chars_x || cpt.Y < 0 || cpt.Y >= chars_y) return;

            // Cell rectangle in the same layout as painting: skip the n-wide header band, then
            // step s per cell.
            RectangleF rf = new RectangleF(
                drct.Left + n + cpt.X * s,
                y0 + n + cpt.Y * s,
                s, s);

            tdata.tp = tp;
            tdata.cpt = cpt;
            drct = Rectangle.Round(rf);
            // Moves the box one pixel right and down and shrinks it so it sits inside the cell's
            // grid lines.
            ++drct.X; ++drct.Y;
            --drct.Width; --drct.Height;
            // An empty cell ('\0') opens with an empty box instead of a null character.
            char pc = '\0';
            if (tp == tabCustom1)
            {
                pc = customchars[0][cpt.X, cpt.Y];
            }
            else if (tp == tabCustom2)
            {
                pc = customchars[1][cpt.X, cpt.Y];
            }
            if (pc != '\0')
            {
                tb.Text = pc.ToString();
            }
            else
            {
                tb.Text = string.Empty;
            }
            tb.Bounds = drct;
            // The font is two pixels shorter than the cell so the glyph fits the box. The box's
            // previous font is disposed unless it is still the one it takes from the page.
            Font oldfont = tb.Font;
            tb.Font = new Font(Program.BasicFontName, rf.Height - 2, GraphicsUnit.Pixel);
            if (oldfont != tp.Font) oldfont.Dispose();

            tb.Visible = true;
            tb.Focus();
            edit = tb;
        }

        void OnTextboxLostFocus(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            TabData tdata = (TabData)tb.Tag;
            // An empty or whitespace entry leaves the cell as it was, so an edit cannot clear a
            // cell; only a visible character is stored.
            if (!string.IsNullOrEmpty(tb.Text))
            {
                char c = tb.Text[0];
                if (!char.IsWhiteSpace(c))
                {
                    if (tdata.tp == tabCustom1)
                    {
                        customchars[0][tdata.cpt.X, tdata.cpt.Y] = c;
                    }
                    else if (tdata.tp == tabCustom2)
                    {
                        customchars[1][tdata.cpt.X, tdata.cpt.Y] = c;
                    }
                }
            }
            // The box is hidden and edit cleared whether or not a character was stored.
            tb.Visible = false;
            edit = null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Size wsize = this.Size;
            Size csize = this.ClientSize;
            // The minimum client area is 370 by 160; the difference between window size and client
            // size adds the frame and title bar.
            this.MinimumSize = new Size(370 + wsize.Width - csize.Width,
                160 + wsize.Height - csize.Height);
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // The flag is set around LockAspect, so any OnResizeEnd raised while it runs returns
            // at once instead of calling it again.
            if (sizelock) return;
            sizelock = true;
            WindowManager.LockAspect(this, 37, 16);
            sizelock = false;
        }


        public char SelectChar
        {
            get
            {
                TabPage tp = tabChar.SelectedTab;
                // While a row key is awaited selpos.Y is -1, so i = X - 16 is negative for every
                // column and the getter returns '\0'.
                int i = selpos.Y * chars_x + selpos.X;
                if (i < 0) return '\0';
                if (tp == tabKana) return kana[i];
                if (tp == tabAlphabet) return alpha[i];
                if (tp == tabCustom1) return customchars[0][selpos.X, selpos.Y];
                if (tp == tabCustom2) return customchars[1][selpos.X, selpos.Y];
                // Any tab not matched above is read as the symbol page.
                return symbol[i];
            }
            set
            {
                // On a custom page the value is written into the selected cell instead of being
                // looked up.
                if (tabChar.SelectedTab == tabCustom1 || tabChar.SelectedTab == tabCustom2)
                {
                    // While a column key waits for its row key, no cell is selected.
                    if (selpos.Y < 0) return;
                    if (tabChar.SelectedTab == tabCustom2)
                    {
                        customchars[1][selpos.X, selpos.Y] = value;
                    }
                    else
                    {
                        customchars[0][selpos.X, selpos.Y] = value;
                    }
                    tabChar.SelectedTab.Invalidate();
                    return;
                }
                // The fixed pages are searched in order kana, alphabet, symbol, so a character
                // found on more than one page selects the first.
                int index = -1;
                if ((index = kana.IndexOf(value)) != -1)
                {
                    tabChar.SelectedTab = tabKana;
                }
                else if ((index = alpha.IndexOf(value)) != -1)
                {
                    tabChar.SelectedTab = tabAlphabet;
                }
                else if ((index = symbol.IndexOf(value)) != -1)
                {
                    tabChar.SelectedTab = tabSymbol;
                }
                if (index != -1)
                {
                    // Turns the string index back into a cell: index 37 gives X = 37 % 16 = 5 and
                    // Y = 37 / 16 = 2.
                    selpos.X = index % chars_x;
                    selpos.Y = index / chars_x;
                    tabChar.SelectedTab.Invalidate();
                    return;
                }
                // A character on no fixed page changes nothing and only beeps.
                SystemSounds.Beep.Play();
            }
        }

        Point GetCharPos(Point cpt, float x0, float y0, float n, float s)
        {
            // Floor keeps points left of or above the first cell negative: with x0 = 0, n = 20, s
            // = 30, x = 15 gives floor(-5 / 30) = -1 and x = 65 gives floor(45 / 30) = 1.
            int x = (int)Math.Floor((cpt.X - x0 - n) / s);
            int y = (int)Math.Floor((cpt.Y - y0 - n) / s);
            return new Point(x, y);
        }

        private void OnTabPageMouseMove(object sender, MouseEventArgs e)
        {
            float w, s, n;
            int h, x0, y0;
            GetGridSize(out w, out s, out n, out h, out x0, out y0);

            TabPage tp = (TabPage)sender;
            Point cpt = GetCharPos(tp.PointToClient(
                Control.MousePosition), x0, y0, n, s);
            // Inside the grid the hover cell is updated and the page repainted on each move.
            if (cpt.X >= 0 && cpt.X <= chars_x - 1 && cpt.Y >= 0 && cpt.Y <= chars_y - 1)
            {
                curpos = cpt;
                tp.Invalidate();
            }
            else if (curpos.X != -1 && curpos.Y != -1)
            {
                curpos = new Point(-1, -1);
                tp.Invalidate();
            }
        }

        private void OnTabPageMouseLeave(object sender, EventArgs e)
        {
            curpos = new Point(-1, -1);
            ((TabPage)sender).Invalidate();
        }

        private void OnTabPageMouseDown(object sender, MouseEventArgs e)
        {
            // Clicking a page commits any open edit before the selection moves.
            if (edit != null)
            {
                OnTextboxLostFocus(edit, e);
            }
            // A click outside the grid (no hover cell) keeps the current selection.
            if (curpos.X != -1 && curpos.Y != -1)
            {
                selpos = curpos;
                ((TabPage)sender).Invalidate();
            }
        }

        /// <summary>
        /// Selected cell; Y of -1 means only a column has been chosen by key.
        /// </summary>
        Point selpos = new Point(0, 0);
        /// <summary>
        /// Cell under the mouse, or (-1, -1) when none.
        /// </summary>
        Point curpos = new Point(-1, -1);

        void GetGridSize(out float w, out float s, out float n,
            out int h, out int x0, out int y0)
        {
            Rectangle drct = tabChar.SelectedTab.DisplayRectangle;

            // s = 3w/50 and n = 2s/3 make n + 16s = 50s/3 = w, so the header band and 16 columns
            // fill the width exactly; with w = 500, s = 30, n = 20 and h = 20 + 5 * 30 = 170.
            w = drct.Width - 4;
            s = 3 * w / 50;
            n = s * 2 / 3;
            h = (int)(n + s * chars_y);
            x0 = drct.Left;
            // Centres the grid of height h vertically in the page's display area.
            y0 = drct.Top + (drct.Height - h) / 2;
        }

        private void DrawBasePanel(Graphics g, out float s, out float n, out int y0)
        {
            float w;
            int h, x0;
            GetGridSize(out w, out s, out n, out h, out x0, out y0);

            // Every label drawn with sfx is centred both ways.
            StringFormat sfx = StringFormat.GenericDefault;
            sfx.Alignment = StringAlignment.Center;
            sfx.LineAlignment = StringAlignment.Center;

            Font fstr = new Font(FontFamily.GenericSansSerif, s / 2);

            // A button-face fill offset 2 right and 3 down shows as a shadow beside the white
            // panel drawn over it.
            g.FillRectangle(SystemBrushes.ButtonFace,
                new RectangleF(x0 + 2, y0 + 3, w, h));
            g.FillRectangle(SystemBrushes.Window,
                new RectangleF(x0, y0, w, h));
            
            // Pass 0 shades the selection in light blue and pass 1 the hover cell in light green;
            // the hover is drawn second, so it covers the selection where both fall on one cell.
            for (int i = 0; i < 2; ++i)
            {
                Point p = (i == 0) ? selpos : curpos;
                if (p.X != -1)
                {
                    RectangleF rect = new RectangleF();
                    rect.X = x0 + n + p.X * s;
                    rect.Width = s;
                    // When only a column is chosen, the whole column is shaded over the full grid
                    // height, header included.
                    if (p.Y == -1)
                    {
                        rect.Y = y0;
                        rect.Height = h;
                    }
                    else
                    {
                        rect.Y = y0 + n + p.Y * s;
                        rect.Height = s;
                    }
                    Color c = (i == 0) ? Color.Blue : Color.Green;
                    // Five rounds of ControlPaint.Light pale the colour enough for the glyphs
                    // drawn later to stay readable.
                    for (int j = 0; j < 5; j++)
                    {
                        c = ControlPaint.Light(c);
                    }
                    SolidBrush b = new SolidBrush(c);
                    g.FillRectangle(b, rect);
                    b.Dispose();
                }
            }

            // Column headers are drawn only during the first row's pass, so each hex label is
            // drawn once.
            bool horb = false;
            for (int y = 0; y < chars_y; ++y)
            {
                int py = (int)(y0 + n + y * s);
                // Inner lines only; the outer edges come from the border rectangle drawn at the
                // end.
                if (y != 0)
                {
                    g.DrawLine(SystemPens.WindowFrame, x0, py, x0 + w, py);
                }
                g.DrawString(y.ToString(), fstr,
                    SystemBrushes.WindowText, new RectangleF(x0, py, n, s), sfx);

                for (int x = 0; x < chars_x; ++x)
                {
                    int px = (int)(x0 + n + x * s);
                    if (x != 0)
                    {
                        g.DrawLine(SystemPens.WindowFrame, px, y0, px, y0 + h);
                    }
                    if (!horb)
                    {
                        g.DrawString(string.Format("{0:X}", x), fstr,
                            SystemBrushes.WindowText, new RectangleF(px, y0, s, n), sfx);
                    }
                }
                horb = true;
            }

            // The two darker lines mark off the column-header row and the row-header column.
            g.DrawLine(SystemPens.WindowText, x0, y0 + n, x0 + w, y0 + n);
            g.DrawLine(SystemPens.WindowText, x0 + n, y0, x0 + n, y0 + h);
            g.DrawRectangle(SystemPens.WindowText, x0, y0, w, h);
            fstr.Dispose();
        }

        private void OnPaintTabPage(object sender, PaintEventArgs e)
        {
            float s, n;
            int y0;
            Rectangle drct = tabChar.SelectedTab.DisplayRectangle;
            Graphics g = e.Graphics;

            DrawBasePanel(g, out s, out n, out y0);

            // Glyph size equals the cell size s in pixels.
            Font font = new Font(Program.BasicFontName, s, GraphicsUnit.Pixel);
            for (int x = 0; x < chars_x; ++x)
            {
                for (int y = 0; y < chars_y; ++y)
                {
                    char ch = '\0';
                    int idx = y * chars_x + x;
                    // Content comes from the selected tab, not from the sender, in line with
                    // GetGridSize.
                    TabPage tabpg = tabChar.SelectedTab;

                    if (tabpg == tabKana) ch = kana[idx];
                    else if (tabpg == tabAlphabet) ch = alpha[idx];
                    else if (tabpg == tabSymbol) ch = symbol[idx];
                    else if (tabpg == tabCustom1) ch = customchars[0][x, y];
                    else if (tabpg == tabCustom2) ch = customchars[1][x, y];

                    if (ch != '\0')
                    {
                        GridTool.DrawPuzzleChar(g, font,
                            SystemColors.WindowText,
                            new RectangleF(
                                drct.Left + n + x * s, y0 + n + y * s,
                                s, s),
                            ch, CharRotate.R0);
                    }
                }
            }
            font.Dispose();
        }

        static readonly string kana = "アカサタナハマヤラワガザダバパ゛イキシチニヒミヰリヴギジヂビピ゜ウクスツヌフムユルヲグズヅブプゝエケセテネヘメヱレーゲゼデベペヽオコソトノホモヨロンゴゾドボポ〃";
        static readonly string alpha = "ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ＃＄％＆’”ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ／＊！？＜＞０１２３４５６７８９＋－×÷＝＾";
        static readonly string symbol = "■・╳？◖╱◢歩と香杏桂圭銀全金角馬飛龍王玉☖☗♔♕♖♗♘♙♚♛♜♝♞♟♠♤♣♧♦♢♥♡★☆●◎○▲△♈♉♊♋♌♍♎♏♐♑♒♓←↑→↓↔↖↗↘↙↰↱↲↳↚↶↤⇤";

        /// <summary>
        /// Keys form a two-step choice: first a column, 0-9 or A-F in either case, then a row, 0 to
        /// chars_y - 1. For example 'b' then '3' selects X = 11, Y = 3. Any other key, a letter as
        /// the second key or a digit of chars_y or more resets the selection to (0, 0).
        /// </summary>
        public void PressKey(KeyPressEventArgs e)
        {
            // Keys are ignored while a custom cell is being edited, so typing goes to the edit
            // box.
            if (edit != null) return;
            // Key chords with Ctrl or Alt do not move the selection.
            if ((Control.ModifierKeys & (Keys.Control | Keys.Alt)) == Keys.None)
            {
                char k = e.KeyChar;
                int v = -1;
                if (k >= '0' && k <= '9')
                {
                    v = k - '0';
                    if (press_first && v >= chars_y)
                    {
                        v = -1;
                    }
                }
                else
                {
                    k = char.ToUpper(k);
                    if (!press_first && k >= 'A' && k <= 'F')
                    {
                        // Maps 'A' to 'F' to columns 10 to 15.
                        v = 0x0A + k - 'A';
                    }
                }
                if (v == -1)
                {
                    selpos.X = selpos.Y = 0;
                    press_first = false;
                }
                else if (!press_first)
                {
                    // Row -1 makes DrawBasePanel shade the whole column and SelectChar return '\0'
                    // until the row key comes.
                    selpos.X = v;
                    selpos.Y = -1;
                    press_first = true;
                }
                else
                {
                    selpos.Y = v;
                    press_first = false;
                }
                tabChar.SelectedTab.Invalidate();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            PressKey(e);
        }

        /// <summary>
        /// Out-of-range pages or cells are ignored. The page is not repainted, so the new character
        /// shows at the next paint.
        /// </summary>
        public void SetCustomChar(int page, int x, int y, char c)
        {
            if (page < 0 || page >= cpage_count) return;
            if (x < 0 || y < 0 || x >= chars_x || y >= chars_y) return;

            customchars[page][x, y] = c;
        }

        /// <summary>
        /// Returns '\0' for out-of-range pages or cells, the same value an empty cell holds.
        /// </summary>
        public char GetCustomChar(int page, int x, int y)
        {
            if (page < 0 || page >= cpage_count) return '\0';
            if (x < 0 || y < 0 || x >= chars_x || y >= chars_y) return '\0';
            return customchars[page][x, y];
        }
    }
}
