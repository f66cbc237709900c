/*
 * Keeps a puzzle drawing's edit history as GridData items in the history list box and builds the
 * displayed grid, the ShowGridData array temp, by replaying items 0 through historypos. Each edit
 * goes through a typed AppendHistory overload into the general AppendHistory, which drops any redo
 * tail, paints the item into temp and records it only if it had an effect. Undo, double-clicking
 * an item and the erase commands call ResetGridData, which rebuilds temp from scratch on a worker
 * thread, while Redo applies just the next item on top of the current grid. mainform is read from
 * MdiParent in OnLoad, so paths that use it need the form to be loaded first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PzlPaint.Properties;

namespace PzlPaint
{
	public partial class PuzzleForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Drawing surface created in the constructor and docked into the first pane of split.
		/// </summary>
		private PuzzleGridPanel panel;
		private int zoomrate;
		private PuzzleGrid pg;
		/// <summary>
		/// Index of the last history item applied to temp; items after it form the redo tail. It
		/// stays -1 only until the constructor's ResetGridData sets it.
		/// </summary>
		private int historypos;
		/// <summary>
		/// Sized to pg.AllSize, with a cell's index being its puzzle coordinate plus the left or
		/// top margin. A null entry is a cell nothing has touched, and the whole array is null
		/// between ResetGridData and the worker allocating a new one.
		/// </summary>
		private ShowGridData[,] temp;
		/// <summary>
		/// Set by every applied edit and by the erase commands; only ClearDirty resets it.
		/// </summary>
		private bool dirty;
		/// <summary>
		/// Rebuild progress in thousandths, written by the worker thread.
		/// </summary>
		public int progress;
		private MainForm mainform;
		/// <summary>
		/// CloseWithoutConfirm turns this off only for its own Close call.
		/// </summary>
		private bool close_confirm = true;

		public ShowGridData[,] TempGridData
		{
			get
			{
				return temp;
			}
		}

		public bool IsDirty
		{
			get
			{
				return this.dirty;
			}
		}

		public void ClearDirty()
		{
			this.dirty = false;
		}

		public Panel PuzzleGridPanel
		{
			get
			{
				return this.panel;
			}
		}

		public string Memo
		{
			get
			{
				return this.txtMemo.Text;
			}
			set
			{
				this.txtMemo.Text = value;
			}
		}

		/// <summary>
		/// ResetGridData(-1) adds the placeholder item 0 to the empty list, selects the last item
		/// and starts the first rebuild.
		/// </summary>
		public PuzzleForm(PuzzleGrid pg)
		{
			InitializeComponent();

			this.panel = new PuzzleGridPanel(pg);
			this.panel.Dock = DockStyle.Fill;
			this.split.Panel1.Controls.Add(this.panel);

			this.dirty = false;
			this.zoomrate = 4;
			this.historypos = -1;
			this.pg = pg;

			this.ResetGridData(-1);
		}

		public ListBox HistoryListBox
		{
			get
			{
				return this.lstHistory;
			}
		}

		public int HistoryPosition
		{
			get
			{
				return this.historypos;
			}
		}

		/// <summary>
		/// Takes the Clone of each of baseform's items, then replays them up to baseform's position
		/// and copies its memo.
		/// </summary>
		public void Duplicate(PuzzleForm baseform)
		{
			this.lstHistory.Items.Clear();
			foreach (GridData i in baseform.HistoryListBox.Items)
			{
				this.lstHistory.Items.Add(i.Clone());
			}
			ResetGridData(baseform.HistoryPosition);
			this.txtMemo.Text = baseform.Memo;
		}

		/// <summary>
		/// A null character records nothing. The corners are normalised so spt is top-left, e.g. sp
		/// (5,2) and ep (3,4) give spt (3,2) and ept (5,4).
		/// </summary>
		public void AppendHistory(char c, PencilColor color, CharRotate rotate, Point sp, Point ep)
		{
			if (c == '\0') return;

			Point p1 = new Point(Math.Min(sp.X, ep.X), Math.Min(sp.Y, ep.Y));
			Point p2 = new Point(Math.Max(sp.X, ep.X), Math.Max(sp.Y, ep.Y));
			GridData g = new StampGridData { c = c, spt = p1, ept = p2, color = color, rotate = rotate };
			this.AppendHistory(g);
		}

		public void AppendHistory(string text, PencilColor color, CharRotate direction, Point sp)
		{
			GridData g = new KeywordGridData { text = text, rotate = direction, spt = sp, color = color };
			this.AppendHistory(g);
		}

		/// <summary>
		/// Coordinates are floats because a line can run along a cell edge (whole number) or
		/// through cell centres (half number).
		/// </summary>
		public void AppendHistory(PointF p1, PointF p2, PencilColor color)
		{
			GridData g = new LineGridData { spt = p1, ept = p2, color = color };
			this.AppendHistory(g);
		}

		public void AppendHistory(int num, char c, PencilColor color, CharRotate rotate)
		{
			// Unless Shift is held, a character already filled by an item up to historypos is
			// refused. The system beep plays, a note is added to the memo on its own line, and
			// nothing is recorded.
			if (mainform.ForbidFill && (ModifierKeys & Keys.Shift) == 0)
			{
				// i counts list items so that the scan stops after historypos and fills in the
				// redo tail are ignored.
				int i = 0;
				foreach (object o in lstHistory.Items)
				{
					if (i++ > historypos) break;
					FillCharGridData hist = o as FillCharGridData;
					if (hist != null && hist.c == c)
					{
						System.Media.SystemSounds.Beep.Play();
						if (txtMemo.Text.Length > 0) txtMemo.Text += Environment.NewLine;
						txtMemo.Text += String.Format(Resources.str_Overlap, hist.number, hist.c);
						return;
					}
				}
			}
			GridData g = new FillCharGridData { c = c, color = color, number = (ushort)num, rotate = rotate };
			this.AppendHistory(g);
		}

		/// <summary>
		/// An untouched cell yields a new blank object that is not stored here; callers write it
		/// back into temp after changing it.
		/// </summary>
		public ShowGridData GetShowGridData(int x, int y)
		{
			ShowGridData d = temp[x, y];
			if (d == null)
			{
				return new ShowGridData();
			}
			else
			{
				return d;
			}
		}

		/// <summary>
		/// Applies gd to temp, converting puzzle coordinates to temp indices with the margins. With
		/// update set, the redo tail is dropped first and the window is refreshed afterwards. With
		/// hislock set, gd is applied without being added to the list, which is how replay and Redo
		/// reuse it.
		/// </summary>
		public void AppendHistory(GridData gd, bool update = true, bool hislock = false)
		{
			if (update)
			{
				// Number of items after historypos, each removed at historypos + 1; e.g. 6 items
				// with historypos 3 removes two items, both at index 4.
				int i = lstHistory.Items.Count - historypos - 1;
				while (i-- > 0)
				{
					lstHistory.Items.RemoveAt(historypos + 1);
				}
			}

			bool append = false;
			if (gd is StampGridData)
			{
				StampGridData g = (StampGridData)gd;
				// Clamps the rectangle to the grid plus its margins; IsOnGrid still filters each
				// remaining cell.
				int minY = Math.Max(g.spt.Y, -pg.Margin.Top);
				int maxY = Math.Min(g.ept.Y, pg.Size.Height + pg.Margin.Bottom);
				int minX = Math.Max(g.spt.X, -pg.Margin.Left);
				int maxX = Math.Min(g.ept.X, pg.Size.Width + pg.Margin.Right);
				for (int y = minY; y <= maxY; y++)
				{
					for (int x = minX; x <= maxX; x++)
					{
						if (pg.IsOnGrid(x, y))
						{
							int nx = x + pg.Margin.Left;
							int ny = y + pg.Margin.Top;
							ShowGridData d = GetShowGridData(nx, ny);
							append = true;
							// A transparent stamp acts as an eraser, clearing the character while
							// still storing the colour and rotation.
							if (g.color == PencilColor.Transparent)
							{
								d.c = '\0';
							}
							else
							{
								d.c = g.c;
							}
							d.charcolor = g.color;
							d.charrotate = g.rotate;
							temp[nx, ny] = d;
						}
					}
				}
			}
			else if (gd is KeywordGridData)
			{
				KeywordGridData k = (KeywordGridData)gd;
				int len = k.text.Length;
				int x = k.spt.X;
				int y = k.spt.Y;
				int dx = 0;
				int dy = 0;
				// R90 writes rightward, R0 upward, R270 leftward and any other value downward, one
				// character per cell, each stored unrotated.
				switch (k.rotate)
				{
				case CharRotate.R90:
					dx = 1;
					break;
				case CharRotate.R0:
					dy = -1;
					break;
				case CharRotate.R270:
					dx = -1;
					break;
				default:
					dy = 1;
					break;
				}
				for (int n = 0; n < len; n++)
				{
					int px = x + dx * n;
					int py = y + dy * n;
					// Characters that fall off the grid are skipped, while the rest of the text is
					// still placed.
					if (pg.IsOnGrid(px, py))
					{
						append = true;
						px += pg.Margin.Left;
						py += pg.Margin.Top;
						ShowGridData d = GetShowGridData(px, py);
						d.c = k.text[n];
						d.charcolor = k.color;
						d.charrotate = CharRotate.R0;
						temp[px, py] = d;
					}
				}
			}
			else if (gd is LineGridData)
			{
				LineGridData l = (LineGridData)gd;
				float sx = l.spt.X;
				float sy = l.spt.Y;
				float ex = l.ept.X;
				float ey = l.ept.Y;
				if (sx > ex)
				{
					float f = sx;
					sx = ex;
					ex = f;
				}
				if (sy > ey)
				{
					float f = sy;
					sy = ey;
					ey = f;
				}
				// Each flag marks a half-cell coordinate. On a whole-number axis the line is a
				// cell edge; on a half-number axis it runs through cell centres as two half
				// segments per cell.
				bool f1 = (sx % 1 != 0);
				bool f2 = (sy % 1 != 0);
				bool f3 = (ex % 1 != 0);
				bool f4 = (ey % 1 != 0);
				if (l.spt.X == l.ept.X)
				{
					int fromy = (int)sy + pg.Margin.Top;
					// Rounding ey + 0.5 down excludes a whole-number end cell but keeps the cell
					// of a half-number end. E.g. x 2.5 from y 1.5 to 3.5 covers cells 1 to 3: cell
					// 1 gets only its bottom half, cell 3 only its top half and cell 2 both.
					int toy = (int)(ey + 0.5) + pg.Margin.Top;
					for (int y = fromy; y < toy; y++)
					{
						int x = (int)l.spt.X + pg.Margin.Left;
						ShowGridData d = GetShowGridData(x, y);
						// append is set only when a colour actually changes, so redrawing an
						// existing line records nothing.
						if (!f1)
						{
							if (d.leftlinecolor != l.color)
							{
								d.leftlinecolor = l.color;
								append = true;
							}
						}
						else if (f2 && y == fromy)
						{
							if (d.cbottomlinecolor != l.color)
							{
								d.cbottomlinecolor = l.color;
								append = true;
							}
						}
						else if (f4 && y == (toy - 1))
						{
							if (d.ctoplinecolor != l.color)
							{
								d.ctoplinecolor = l.color;
								append = true;
							}
						}
						else if (d.ctoplinecolor != l.color || d.cbottomlinecolor != l.color)
						{
							d.ctoplinecolor = d.cbottomlinecolor = l.color;
							append = true;
						}
						temp[x, y] = d;
					}
				}
				else
				{
					// Same scheme across: a whole-number y sets each cell's top edge, while a
					// half-number y uses centre halves, with only the right half at the first cell
					// and only the left half at the last.
					int fromx = (int)sx + pg.Margin.Left;
					int tox = (int)(ex + 0.5) + pg.Margin.Left;
					int y = (int)l.spt.Y + pg.Margin.Top;
					for (int x = fromx; x < tox; x++)
					{
						ShowGridData d = GetShowGridData(x, y);
						if (!f2)
						{
							if (d.toplinecolor != l.color)
							{
								d.toplinecolor = l.color;
								append = true;
							}
						}
						else if (f1 && x == fromx)
						{
							if (d.crightlinecolor != l.color)
							{
								d.crightlinecolor = l.color;
								append = true;
							}
						}
						else if (f3 && x == (tox - 1))
						{
							if (d.cleftlinecolor != l.color)
							{
								d.cleftlinecolor = l.color;
								append = true;
							}
						}
						else if (d.crightlinecolor != l.color || d.cleftlinecolor != l.color)
						{
							d.crightlinecolor = d.cleftlinecolor = l.color;
							append = true;
						}
						temp[x, y] = d;
					}
				}
			}
			else if (gd is FillCharGridData)
			{
				// Every cell whose SquareNumber has a equal to the item's number gets the item's
				// character, colour and rotation.
				FillCharGridData f = (FillCharGridData)gd;
				int fromx = pg.Margin.Left;
				int tox = fromx + temp.GetLength(0);
				int fromy = pg.Margin.Top;
				int toy = fromy + temp.GetLength(1);
				for (int y = fromy; y < toy; y++)
				{
					for (int x = fromx; x < tox; x++)
					{
						SquareNumber ni = pg.GetNumber(x, y);
						if (ni != null && ni.a == f.number)
						{
							append = true;
							ShowGridData d = GetShowGridData(x, y);
							d.c = f.c;
							d.charcolor = f.color;
							d.charrotate = f.rotate;
							temp[x, y] = d;
						}
					}
				}
			}
			// When nothing applied, the item is neither recorded nor marks the form dirty, though
			// a redo tail dropped above stays dropped.
			if (append)
			{
				dirty = true;
				if (!hislock)
				{
					lstHistory.Items.Add(gd);
					historypos = lstHistory.Items.Count - 1;
				}
				if (update)
				{
					mainform.UpdateUndoRedo();
					panel.Invalidate();
					mainform.UpdateWindowTitle(dirty);
					// Scrolls the list so the new current item is the top row.
					lstHistory.TopIndex = historypos;
				}
			}
		}

		/// <summary>
		/// Out-of-range positions, including -1, select the last item. Before the worker starts, a
		/// one-shot one-second timer is armed: if the rebuild is still running when it fires,
		/// busytimer repaints the panel every 200 ms until the worker's finally block disposes of
		/// it, and while busytimer exists NeedWait is true.
		/// </summary>
		private void ResetGridData(int pos)
		{
			if (lstHistory.Items.Count == 0)
			{
				lstHistory.Items.Add(new GridData());
			}
			if (pos < 0 || pos >= lstHistory.Items.Count)
			{
				pos = lstHistory.Items.Count - 1;
			}
			historypos = pos;
			temp = null;
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 1000;
			t.Tick += delegate(object s, EventArgs ev)
			{
				t.Stop();
				t.Dispose();
				if (gthread == null) return;
				busytimer = new System.Windows.Forms.Timer();
				busytimer.Interval = 200;
				busytimer.Tick += delegate(object s2, EventArgs ev2)
				{
					this.panel.Invalidate();
				};
				busytimer.Start();
			};
			// The worker clears gthread when it ends, so it is read once.
			System.Threading.Thread oldthread = gthread;
			if (oldthread != null)
			{
				// The previous rebuild is aborted and joined before the new one starts, so two
				// replays never write temp together.
				oldthread.Abort();
				oldthread.Join();
			}
			gthread = new System.Threading.Thread(ResetGridDataThread);
			gthread.Start();
			t.Start();
		}

		public int GridProgress
		{
			get
			{
				return this.progress;
			}
		}

		private System.Threading.Thread gthread;
		private Timer busytimer;

		private void ResetGridDataThread()
		{
			// Replays items 0 through historypos into a fresh grid. index counts down once per
			// item, and the loop stops once it goes negative. Progress is in thousandths: with
			// historypos 4, the first of the five items gives (4-3)*1000/5 = 200 and the fifth
			// gives 1000.
			int index = historypos;
			try
			{
				// Allocated over the full size including margins, replacing the array that
				// ResetGridData set to null.
				temp = new ShowGridData[pg.AllSize.Width, pg.AllSize.Height];
				foreach (GridData gd in lstHistory.Items)
				{
					this.AppendHistory(gd, false, true);
					index--;
					// With historypos 0 only the placeholder is replayed and progress stays 0.
					if (historypos != 0)
					{
						progress = (historypos - index) * 1000 / (historypos + 1);
					}
					else
					{
						progress = 0;
					}
					if (index < 0) break;
				}
				if (this.IsHandleCreated)
				{
					// The list repaint is marshalled through Invoke because this runs on the
					// worker thread.
					lstHistory.Invoke(new MethodInvoker(delegate() { this.lstHistory.Invalidate(); }));
					this.panel.Invalidate();
				}
			}
			catch (System.Threading.ThreadAbortException) { }
			finally
			{
				if (this.busytimer != null)
				{
					this.busytimer.Stop();
					this.busytimer.Dispose();
					this.busytimer = null;
				}
			}
			// Clearing gthread is what makes IsBusy false.
			this.gthread = null;
		}

		public int ZoomRate
		{
			get
			{
				return this.zoomrate;
			}
			set
			{
				this.zoomrate = value;
				panel.UpdatePuzzleData();
			}
		}

		public void CloseWithoutConfirm()
		{
			close_confirm = false;
			Close();
			close_confirm = true;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// Asks only when the user closes this window itself and the history holds more than
			// the placeholder item; answering No cancels the close.
			if (close_confirm && e.CloseReason != CloseReason.MdiFormClosing && 
				e.CloseReason != CloseReason.ApplicationExitCall && lstHistory.Items.Count > 1)
			{
				if (MessageBox.Show(Resources.str_DeleteWinMsg,
					Resources.str_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					e.Cancel = true;
				}
			}
		}

		public void UpdatePuzzleData()
		{
			this.ResetGridData(historypos);
			this.panel.UpdatePuzzleData();
		}

		protected override void OnLoad(EventArgs e)
		{
			// The same main form reference is handed to the panel; it is null when the form has no
			// MainForm as MDI parent.
			this.panel.MainForm = mainform = this.MdiParent as MainForm;
			base.OnLoad(e);
		}

		private void DrawEraseImage(Graphics g, Rectangle rc)
		{
			Image img = Properties.Resources.erase12;
			g.DrawImage(img,
				new Rectangle(rc.Right - img.Width - 5, rc.Top, img.Width, img.Height),
				new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
		}
		/// <summary>
		/// Each row shows an arrow at historypos in a column one row-height plus 2 wide, the index
		/// right-aligned in a column two row-heights wide, then a description, with a character,
		/// line sample or eraser icon drawn at the right edge. The font's pixel size equals the row
		/// height.
		/// </summary>
		private void OnDrawHistoryItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0) return;

			Graphics g = e.Graphics;
			Rectangle rc = e.Bounds;
			if ((e.State & DrawItemState.Selected) != 0)
			{
				SolidBrush brush = new SolidBrush(ControlPaint.LightLight(SystemColors.Highlight));
				g.FillRectangle(brush, rc);
				brush.Dispose();
			}
			else
			{
				g.FillRectangle(SystemBrushes.Window, rc);
			}
			int left = rc.Left;
			Font defFont = new Font(Program.BasicFontName, rc.Height, GraphicsUnit.Pixel);
			if (historypos == e.Index)
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				g.DrawString("➜", defFont, SystemBrushes.Highlight,
					new Rectangle(left, rc.Top, rc.Height + 2, rc.Height));
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			}
			left += rc.Height + 2;
			StringFormat sformat = StringFormat.GenericDefault;
			sformat.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			sformat.Alignment = StringAlignment.Far;
			g.DrawString(e.Index.ToString(), defFont, SystemBrushes.WindowText,
				new Rectangle(left, rc.Top, rc.Height * 2, rc.Height), sformat);
			left += rc.Height * 2 + 2;
			object o = lstHistory.Items[e.Index];
			if (o is StampGridData)
			{
				StampGridData sg = (StampGridData)o;
				string desc;
				// A single cell shows as [x,y] and a range as [x1,y1]～[x2,y2].
				if (sg.spt.Equals(sg.ept))
				{
					desc = string.Format("[{0},{1}]", sg.spt.X, sg.spt.Y);
				}
				else
				{
					desc = string.Format("[{0},{1}]～[{2},{3}]", sg.spt.X, sg.spt.Y, sg.ept.X, sg.ept.Y);
				}
				g.DrawString(desc, defFont, SystemBrushes.WindowText,
					new Rectangle(left, rc.Top, rc.Right - left, rc.Height));
				left += rc.Height + 2;
				if (sg.color != PencilColor.Transparent)
				{
					GridTool.DrawPuzzleChar(g, defFont, GridTool.FromPencilColor(sg.color),
						new RectangleF(rc.Width - rc.Height - 5, rc.Top - 1, rc.Height, rc.Height), sg.c, sg.rotate);
				}
				else
				{
					DrawEraseImage(g, rc);
				}
			}
			else if (o is KeywordGridData)
			{
				KeywordGridData key = (KeywordGridData)o;
				string dir;
				// The arrows follow the same direction mapping that AppendHistory uses to lay out
				// the text.
				switch (key.rotate)
				{
				case CharRotate.R0:
					dir = "↑";
					break;
				case CharRotate.R90:
					dir = "→";
					break;
				case CharRotate.R270:
					dir = "←";
					break;
				default:
					dir = "↓";
					break;
				}
				string desc = string.Format("[{0},{1}]{2}", key.spt.X, key.spt.Y, dir);
				g.DrawString(desc, defFont, SystemBrushes.WindowText,
					new Rectangle(left, rc.Top, rc.Right - left, rc.Height));

				StringFormat sf = StringFormat.GenericDefault;
				sf.FormatFlags = StringFormatFlags.NoWrap;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				sf.Alignment = StringAlignment.Far;
				using (SolidBrush pencil = new SolidBrush(GridTool.FromPencilColor(key.color)))
				{
					g.DrawString(key.text, defFont, pencil,
						new RectangleF(left, rc.Top - 1, rc.Width - left, rc.Height), sf);
				}
			}
			else if (o is LineGridData)
			{
				LineGridData lg = (LineGridData)o;
				string desc = string.Format("[{0},{1}]～[{2},{3}]", lg.spt.X, lg.spt.Y, lg.ept.X, lg.ept.Y);
				g.DrawString(desc, defFont, SystemBrushes.WindowText,
					new Rectangle(left, rc.Top, rc.Right - left, rc.Height));
				if (lg.color != PencilColor.Transparent)
				{
					using (Pen pen = new Pen(GridTool.FromPencilColor(lg.color), 2))
					{
						int cy = rc.Top + rc.Height / 2;
						g.DrawLine(pen, rc.Right - rc.Height * 3, cy, rc.Right - rc.Height / 2, cy);
					}
				}
				else
				{
					DrawEraseImage(g, rc);
				}
			}
			else if (o is FillCharGridData)
			{
				FillCharGridData fg = (FillCharGridData)o;
				g.DrawString("(Fill:" + fg.number.ToString() + ")", defFont, SystemBrushes.WindowText,
					new Rectangle(left, rc.Top, rc.Right - left, rc.Height));
				if (fg.color != PencilColor.Transparent)
				{
					GridTool.DrawPuzzleChar(g, defFont, GridTool.FromPencilColor(fg.color),
						new RectangleF(rc.Width - rc.Height - 5, rc.Top - 1, rc.Height, rc.Height), fg.c, fg.rotate);
				}
				else
				{
					DrawEraseImage(g, rc);
				}
			}
			else
			{
				// Reached for the placeholder item 0, which is a plain GridData.
				g.DrawString(o.ToString(), defFont, SystemBrushes.WindowText,
					new Rectangle(left, rc.Top, rc.Right - left, rc.Height));
			}
			defFont.Dispose();
		}

		public bool IsBusy
		{
			get
			{
				return this.gthread != null;
			}
		}
		/// <summary>
		/// True only once a rebuild has run longer than the one-second delay.
		/// </summary>
		public bool NeedWait
		{
			get
			{
				return this.busytimer != null;
			}
		}
		/// <summary>
		/// Also bound to the form's own DoubleClick. With no selection SelectedIndex is -1, which
		/// ResetGridData treats as the last item.
		/// </summary>
		private void OnListDoubleClick(object sender, EventArgs e)
		{
			this.ResetGridData(lstHistory.SelectedIndex);
			mainform.UpdateUndoRedo();
		}
		/// <summary>
		/// Rebuilds from scratch one step back; CanUndo requires historypos above 0, so the
		/// placeholder item is never undone.
		/// </summary>
		public void Undo()
		{
			if (!this.CanUndo)
			{
				return;
			}
			this.ResetGridData(historypos - 1);
			mainform.UpdateUndoRedo();
		}
		/// <summary>
		/// Applies only the next item onto the current grid, with hislock set so it is not re-added
		/// and update off so the redo tail is kept.
		/// </summary>
		public void Redo()
		{
			if (!this.CanRedo)
			{
				return;
			}
			historypos++;
			this.AppendHistory((GridData)lstHistory.Items[historypos], false, true);
			mainform.UpdateUndoRedo();
			lstHistory.Invalidate();
			panel.Invalidate();
		}
		public bool CanUndo
		{
			get
			{
				return this.historypos > 0;
			}
		}
		public bool CanRedo
		{
			get
			{
				return this.historypos < lstHistory.Items.Count - 1;
			}
		}
		public void SetSpuitMode(bool on)
		{
			this.panel.SetSpuitMode(on);
		}
		/// <summary>
		/// KeyPreview lets the form see keys first; Control enables spuit mode, which ends only on
		/// the ControlKey key-up.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Control)
			{
				SetSpuitMode(true);
			}
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (e.KeyCode == Keys.ControlKey)
			{
				SetSpuitMode(false);
			}
		}

		/// <summary>
		/// Finds the row under the mouse from TopIndex and ItemHeight; e.g. TopIndex 10, y 35 and
		/// ItemHeight 15 give row 12 and Tag 13, the first item to remove. The command is enabled
		/// only when items follow that row.
		/// </summary>
		private void OnMenuHistoryOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int y = lstHistory.PointToClient(Control.MousePosition).Y;
			int index = lstHistory.TopIndex + y / lstHistory.ItemHeight;
			if (index >= lstHistory.Items.Count)
			{
				menuEraseAfter.Enabled = false;
			}
			else
			{
				menuEraseAfter.Enabled = (index < lstHistory.Items.Count - 1);
			}
			menuEraseAfter.Text = string.Format(Resources.str_EraseAfter, index + 1);
			menuEraseAfter.Tag = index + 1;
		}

		/// <summary>
		/// Removes every item from Tag onward, each at the same index, then rebuilds at the last
		/// remaining item.
		/// </summary>
		private void OnClickEraseAfter(object sender, EventArgs e)
		{
			if (MessageBox.Show(Resources.str_EraseAfterMsg,
				Resources.str_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}
			int index = (int)menuEraseAfter.Tag;
			int count = lstHistory.Items.Count;
			for (int i = count - index - 1; i >= 0; i--)
			{
				lstHistory.Items.RemoveAt(index);
			}
			ResetGridData(index - 1);
			lstHistory.ClearSelected();
			dirty = true;
			mainform.UpdateWindowTitle(dirty);
		}

		/// <summary>
		/// Selected indices are walked from last to first so earlier indices stay valid. Item 0 is
		/// never removed, and historypos drops by one for each removed item before it; e.g.
		/// historypos 5 with items 2 and 7 selected ends at 4.
		/// </summary>
		private void OnClickEraseSel(object sender, EventArgs e)
		{
			if (MessageBox.Show(Resources.str_EraseSelMsg,
				Resources.str_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}
			int count = lstHistory.SelectedIndices.Count;
			for (int i = count - 1; i >= 0; i--)
			{
				int index = lstHistory.SelectedIndices[i];
				if (index > 0) lstHistory.Items.RemoveAt(index);
				if (index > 0 && index < historypos) historypos--;
			}
			if (historypos < 0) historypos = 0;

			int firstitem = historypos;
			historypos = -1;
			ResetGridData(firstitem);
			dirty = true;
			mainform.UpdateWindowTitle(dirty);
		}

		public ListBox.ObjectCollection GetListData()
		{
			return this.lstHistory.Items;
		}

		/// <summary>
		/// Opens a modal dialog over the whole history list.
		/// </summary>
		private void OnClickNumcroAns(object sender, EventArgs e)
		{
			NcrAnsForm ans = new NcrAnsForm(this.lstHistory.Items);
			ans.ShowDialog();
		}
	}
}
