/* OutputForm.cs
 * 画像出力ダイアログボックス
 * 
 * PUBLIC:
 *	OutputForm(bool print, PuzzleGrid pg, ShowGridData[,] grids)
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PzlPaint.Common;

namespace PzlPaint
{
	/// <summary>
	/// Dialog that either prints the puzzle or saves it as an image file, depending on the print
	/// flag given to the constructor. The settings are kept in the static d, so the next dialog
	/// opens with the last choices. Printing and saving both draw each cell through DrawGrid.
	/// </summary>
	public class OutputForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Row 0 holds the character-colour toggles and row 1 the line-colour toggles; button i
		/// stands for PencilColor i+1 and maps to d.without_char[i+1] or d.without_line[i+1].
		/// </summary>
		CheckBox[,] withoutcolor;
		/// <summary>
		/// Worker for the current image save, or null when none is running; a second OK cancels the
		/// old worker and replaces it.
		/// </summary>
		BackgroundWorker w;

		PuzzleGrid pg;
		ShowGridData[,] grids;
		bool print;
		/// <summary>
		/// True when the current region is not metric; ScaleToPixel then reads the print sizes as
		/// inches rather than centimetres.
		/// </summary>
		bool inch;

		/// <summary>
		/// Set while OnUniValChanged moves the other spinner, so the ValueChanged event raised by
		/// that move returns at once.
		/// </summary>
		bool uvlock = false;

		/// <summary>
		/// How a border strip is placed on a cell edge: Normal is one thickness centred on the
		/// edge, UpLeft and DownRight are two thicknesses pushed outward toward the top/left or
		/// bottom/right, and Center is two thicknesses centred.
		/// </summary>
		private enum DrawFrame
		{
			None,Normal,UpLeft,DownRight,Center
		}

		/// <summary>
		/// Snapshot of the dialog settings. The _sc sizes are in centimetres or inches and are used
		/// when printing; the _px sizes are in pixels and are used when saving an image.
		/// </summary>
		private class OutputData
		{
			public string savename;

			public bool fit_image;
			public int outedge;
			public float gridsize_sc;
			public float gridsize_px;
			public enum Border {
				All,Main,Frame,Dot
			}
			public Border border;
			public float thick_sc;
			public int thick_px;
			public bool twice_frame;
			public bool twice_block;
			public int grids;
			public bool nocross;
			public float charsize;
			/// <summary>
			/// Indexed by PencilColor value; true means cells or lines of that colour are left out.
			/// UpdateOutputData always sets index 0 to true.
			/// </summary>
			public bool[] without_char = new bool[24];
			public bool[] without_line = new bool[24];

			/// <summary>
			/// Character classes to leave out. The no_unicode range runs from uni_begin to uni_end,
			/// both inclusive.
			/// </summary>
			public bool no_alphabet,no_katakana,no_numeric,no_symbol,no_unicode;
			public int uni_begin,uni_end;

			public bool guide;
		}

		/// <summary>
		/// Static, so the settings outlive each dialog. It is null only until the first dialog is
		/// constructed.
		/// </summary>
		private static OutputData d = null;

		#region 別スレッドからコントロールを操作するクラス
		/// <summary>
		/// Lets PrintProgress call itself through Invoke when it is not on the UI thread.
		/// </summary>
		delegate void PrintProgressHandler(int prog, string msg);
		#endregion

		#region デザイナでが自動生成したコード
		/// <summary>
		/// Column and row of the next printed page. OnBeginPrint sets both to 0 and OnPrintPage
		/// advances them one page at a time, in row order.
		/// </summary>
		private int page_x = 0,page_y = 0;


		private System.ComponentModel.IContainer components;

		#endregion

		#region フォーム構築と後始末
		public OutputForm(bool print, PuzzleGrid pg, ShowGridData[,] grids)
		{
			InitializeComponent();

			this.pg = pg;
			this.grids = grids;
			this.print = print;
			w = null;

			// When RegForm.IsRegisted() returns false, every non-zero character at or beyond
			// Margin+15 in both axes becomes '★'. The change is made on the cell objects the
			// caller passed in.
			if (!RegForm.IsRegisted()) {
				int sx = grids.GetLength(0), sy = grids.GetLength(1);
				for (int y = pg.Margin.Top + 15; y < sy; y++) {
					for (int x = pg.Margin.Left + 15; x < sx; x++) {
						if (grids[x, y] != null && grids[x, y].c != 0)
							grids[x, y].c = '★';
					}
				}
			}

			inch = !System.Globalization.RegionInfo.CurrentRegion.IsMetric;

			// In print mode numGridSz keeps its designer range of 0.2–5.0 with two decimals (the
			// scale byte 65536 means one decimal place). numThick starts at 0.05. Image mode
			// switches both spinners to whole pixels.
			if(print) {
				if(inch) lblScale1.Text = lblScale2.Text = "inch";
				else lblScale1.Text = lblScale2.Text = "cm";
				numImgPx.Visible = false;
				lblPx.Visible = false;
				btnOK.Text = PzlPaint.Properties.Resources.str_Print;
				Text = PzlPaint.Properties.Resources.str_Print;
			}else {
				numImgPx.Visible = true;
				btnPage.Visible = false;
				btnPreview.Visible = false;
				chkPrintGuide.Visible = false;
				lblScale1.Text = lblScale2.Text = "px";
				numGridSz.DecimalPlaces = 0;
				numGridSz.Minimum = 5;
				numGridSz.Maximum = 100;
				numGridSz.Value = 20;
				numThick.DecimalPlaces = 0;
				numThick.Minimum = 1;
				numThick.Maximum = 20;
				numThick.Value = 1;
				btnOK.Text = PzlPaint.Properties.Resources.str_Save;
				Text = PzlPaint.Properties.Resources.str_OutputImage;
			}

			// The 23 toggles are laid out 12 to a row beside their label. For example, i = 13 is
			// placed at column 1, row 1, so 30 px right of the label and 20 px down.
			withoutcolor = new CheckBox[2,23];

			for (int t = 0; t < 2; t++) {
				for (int i = 0; i < 23; i++) {
					CheckBox c = new CheckBox();
					c.Appearance = Appearance.Button;
					c.Size = new Size(20,20);
					if (t == 0) {
						c.Location = new Point(
							lblCharColor.Right + 10 + 20 * ( i % 12 ),
							lblCharColor.Top + 20 * ( i / 12 )
						);
					}else {
						c.Location = new Point(
							lblLineColor.Right + 10 + 20 * ( i % 12 ),
							lblLineColor.Top + 20 * ( i / 12 )
						);
					}
					// The toggles start at colour 1 because colour 0 is always excluded by
					// UpdateOutputData.
					c.BackColor = GridTool.FromPencilColor((PencilColor)(i + 1));
					grpOutput.Controls.Add(c);

					withoutcolor[t, i] = c;
				}
			}

			// On the first dialog, d gets its pixel and scale defaults and then reads the rest
			// from the designer's controls. On later dialogs the stored values are pushed into the
			// controls instead. The constructor must have built withoutcolor before either step.
			if (d == null) {
				d = new OutputData();

				d.gridsize_px = 20;
				d.gridsize_sc = 1;
				d.thick_px = 1;
				d.thick_sc = 0.1f;
				UpdateOutputData();
			} else {
				InitControls();
			}
		}

		#endregion

		#region イベントハンドラ
		/// <summary>
		/// The character-row check button selects row 0; any other sender selects the line row.
		/// </summary>
		private void OnClickAllCheck(object sender, EventArgs e)
		{
			int t = sender == btnCharCheck ? 0 : 1;
			for (int i = 0; i < withoutcolor.GetLength(1); i++)
				withoutcolor[t,i].Checked = true;
		}

		/// <summary>
		/// Mirrors OnClickAllCheck but clears the row.
		/// </summary>
		private void OnClickOnAllUncheck(object sender, EventArgs e)
		{
			int t = sender == btnCharUncheck ? 0 : 1;
			for (int i = 0; i < withoutcolor.GetLength(1); i++)
				withoutcolor[t,i].Checked = false;
		}

		/// <summary>
		/// Keeps begin ≤ end: moving either spinner past the other drags the other one along. For
		/// example, setting begin to 0x3000 while end is 0x2000 sets end to 0x3000.
		/// </summary>
		private void OnUniValChanged(object sender, EventArgs e)
		{
			if (uvlock)
				return;
			uvlock = true;
			if (numUni1.Value > numUni2.Value) {
				if (sender == numUni1)
					numUni2.Value = numUni1.Value;
				else
					numUni1.Value = numUni2.Value;
			}
			uvlock = false;
		}

		/// <summary>
		/// Pushes d into the controls; the opposite of UpdateOutputData. Each NumericUpDown Value
		/// setter throws if the stored number lies outside that control's current range.
		/// </summary>
		private void InitControls()
		{
			if(d.fit_image)
				rdoFitImage.Checked = true;
			else
				rdoFixGrid.Checked = true;

			numImgPx.Value = d.outedge;
			// Only the size pair for the current mode is restored; the other pair stays in d
			// untouched.
			if (print) {
				numGridSz.Value = (decimal)d.gridsize_sc;
				numThick.Value = (decimal)d.thick_sc;
			}else {
				numGridSz.Value = (int)d.gridsize_px;
				numThick.Value = d.thick_px;
			}

			switch(d.border) {
			case OutputData.Border.Dot:
				rdoBorderDot.Checked = true;
				break;
			case OutputData.Border.Frame:
				rdoBorderFrame.Checked = true;
				break;
			case OutputData.Border.Main:
				rdoBorderMain.Checked = true;
				break;
			case OutputData.Border.All:
			default:
				rdoBorderAll.Checked = true;
				break;
			}

			// Compares with exactly the float constants that UpdateOutputData stores, so a saved
			// choice comes back unchanged; any other value selects medium.
			if (d.charsize == 1)
				rdoCharBig.Checked = true;
			else if (d.charsize == 0.6f)
				rdoCharSmall.Checked = true;
			else
				rdoCharMedium.Checked = true;

			chkTwiceFrame.Checked = d.twice_frame;
			chkTwiceBlock.Checked = d.twice_block;

			numGrids.Value = d.grids;

			chkNoCross.Checked = d.nocross;

			chkAlpha.Checked = d.no_alphabet;
			chkKatakana.Checked = d.no_katakana;
			chkNumeric.Checked = d.no_numeric;
			chkSymbol.Checked = d.no_symbol;
			chkUnichar.Checked = d.no_unicode;
			numUni1.Value = d.uni_begin;
			numUni2.Value = d.uni_end;

			// Starts at 1 because control i-1 stands for colour i.
			for (int t = 0; t < 2; t++) {
				for (int i = 1; i < 24; i++) {
					bool wc = t == 0 ? d.without_char[i] : d.without_line[i];
					withoutcolor[t,i-1].Checked = wc;
				}
			}

			chkPrintGuide.Checked = d.guide;
		}

		/// <summary>
		/// Reads every control into d. OnClickOK and OnClickPrintPreview call this before drawing,
		/// since the drawing code reads only d.
		/// </summary>
		private void UpdateOutputData()
		{
			d.fit_image = rdoFitImage.Checked;
			d.outedge = (int)numImgPx.Value;
			if (print) {
				d.gridsize_sc = (float)numGridSz.Value;
				d.thick_sc = (float)numThick.Value;
			}else {
				d.gridsize_px = (float)numGridSz.Value;
				d.thick_px = (int)numThick.Value;
			}

			// Main is chosen when none of the other three border buttons is checked.
			if (rdoBorderAll.Checked)
				d.border = OutputData.Border.All;
			else if (rdoBorderFrame.Checked)
				d.border = OutputData.Border.Frame;
			else if (rdoBorderDot.Checked)
				d.border = OutputData.Border.Dot;
			else
				d.border = OutputData.Border.Main;
		
			// Big, small and medium scale the font to 1.0, 0.6 and 0.8 of the cell size.
			if (rdoCharBig.Checked)
				d.charsize = 1.0f;
			else if (rdoCharSmall.Checked)
				d.charsize = 0.6f;
			else
				d.charsize = 0.8f;
		
			d.twice_frame = chkTwiceFrame.Checked;
			d.twice_block = chkTwiceBlock.Checked;

			d.grids = ( int )numGrids.Value;

			d.nocross = chkNoCross.Checked;

			d.no_alphabet = chkAlpha.Checked;
			d.no_katakana = chkKatakana.Checked;
			d.no_numeric = chkNumeric.Checked;
			d.no_symbol = chkSymbol.Checked;
			d.no_unicode = chkUnichar.Checked;
			d.uni_begin = (int)numUni1.Value;
			d.uni_end = (int)numUni2.Value;

			for (int t = 0; t < 2; t++) {
				for (int i = 1; i < 24; i++) {
					bool wc = withoutcolor[t,i-1].Checked;
					if (t == 0)
						d.without_char[i] = wc;
					else
						d.without_line[i] = wc;
				}
			}
			// とりあえず黒い文字、色指定無し、黒い線は描かないことにしておく
			d.without_char[0] = true;
			d.without_line[0] = true;

			d.guide = chkPrintGuide.Checked;
		}

		/// <summary>
		/// Printing runs synchronously through pdoc, whose BeginPrint and PrintPage handlers do the
		/// drawing. A Win32Exception leaves the dialog open. Saving runs on a BackgroundWorker, and
		/// the dialog closes in OnCompOutPicture.
		/// </summary>
		private void OnClickOK(object sender, EventArgs e)
		{
			UpdateOutputData();

			if (print) {
				// The print dialog shares pdoc, so the printer chosen here is the one Print uses.
				if (printdlg.ShowDialog() == DialogResult.Cancel)
					return;
				try {
					pdoc.Print();
					DialogResult = DialogResult.OK;
					Close();
				}catch (System.ComponentModel.Win32Exception) {
				}
			}else {
				SaveFileDialog s = new SaveFileDialog();
				string filter = PzlPaint.Common.Properties.Resources.ImageFilter;
				// Drops the first two '|'-separated fields, that is, the first description/pattern
				// pair. For example, "A|*.a|B|*.b" becomes "B|*.b".
				filter = filter.Substring(filter.IndexOf('|',filter.IndexOf('|') + 1) + 1);
				s.Filter = filter + PzlPaint.Common.Properties.Resources.AllFilter;
				if (s.ShowDialog() == DialogResult.Cancel)
					return;

				// Stored before the worker starts, because OnWorkOutPicture and UniteAndSaveImage
				// read the file name from d.
				d.savename = s.FileName;

				// A worker that is still running is asked to stop; its own completion handler
				// still runs later.
				if (w != null && w.IsBusy) w.CancelAsync();

				w = new BackgroundWorker();
				w.WorkerReportsProgress = true;
				w.WorkerSupportsCancellation = true;
				w.DoWork += OnWorkOutPicture;
				w.ProgressChanged += OnOutPicturePGChanged;
				w.RunWorkerCompleted += OnCompOutPicture;
				w.RunWorkerAsync();
				// Re-enabled by ResetControl, whether the save completes, fails or is cancelled.
				btnOK.Enabled = false;
			}
		}
		/// <summary>
		/// Runs on the UI thread. The text updates only when a string state is sent, and values
		/// above pgb.Maximum (1000) are ignored.
		/// </summary>
		private void OnOutPicturePGChanged(object sender, ProgressChangedEventArgs e)
		{
			if (e.UserState is string)
				lblMsg.Text = ( string )e.UserState;
			if (e.ProgressPercentage <= pgb.Maximum)
				pgb.Value = e.ProgressPercentage;
		}
		/// <summary>
		/// Returns the OK button, message and progress bar to idle; it is used after a save, after
		/// a print and on Cancel.
		/// </summary>
		void ResetControl()
		{
			btnOK.Enabled = true;
			lblMsg.Text = string.Empty;
			pgb.Value = 0;
		}
		private void OnCompOutPicture(object sender, RunWorkerCompletedEventArgs e)
		{
			ResetControl();
			// A failed or cancelled save is no success: the dialog is neither given OK nor closed here.
			if (e.Error != null)
				MessageBox.Show(d.savename + Environment.NewLine + e.Error.Message,
					PzlPaint.Common.Properties.Resources.str_Notice,MessageBoxButtons.OK,MessageBoxIcon.Warning);
			if (e.Error != null || e.Cancelled)
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// A click during a save only stops the worker and forgets it, keeping the dialog open; a
		/// click with no save running closes with Cancel.
		/// </summary>
		private void OnClickCancel(object sender, EventArgs e)
		{
			ResetControl();
			if (w != null && w.IsBusy) {
				w.CancelAsync();
				w = null;
				return;
			}
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion

		/// <summary>
		/// Copies the marshalled layout of a struct into a new byte array through a pinned buffer.
		/// The array length is Marshal.SizeOf of the value. It is used to write the BMP headers
		/// byte for byte.
		/// </summary>
		public static byte[] RawSerialize(object anything)
		{
			int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(anything);
			byte[] rawdatas = new byte[rawsize];
			System.Runtime.InteropServices.GCHandle handle =
				System.Runtime.InteropServices.GCHandle.Alloc(rawdatas,
				System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buffer = handle.AddrOfPinnedObject();
			System.Runtime.InteropServices.Marshal.StructureToPtr(
				anything,buffer,false);
			handle.Free();
			return rawdatas;
		}

		/// <summary>
		/// Worker-thread render of the whole grid into tiles of at most 5000×5000 pixels, then
		/// saved as one file. For example, allw = 12010 gives unit_x = 12009/5000+1 = 3, and the
		/// last tile is 12010−10000 = 2010 px wide.
		/// </summary>
		private void OnWorkOutPicture(object sender, DoWorkEventArgs e)
		{
			// The worker is its own: Cancel clears the field w while this run is still stopping.
			BackgroundWorker w = (BackgroundWorker)sender;
			int thick = d.thick_px;
			int unit_x,unit_y;
			int gx = grids.GetLength(0);
			int gy = grids.GetLength(1);
			Padding line = GetLineMargin(thick);
			int gridsz_px;
			// Fit mode picks the largest whole cell size that fits both axes. For example, outedge
			// 500 with 30×20 cells gives min(16, 25) = 16. gx and gy count the margin cells too.
			if (d.fit_image)
				gridsz_px = Math.Min(d.outedge/gx,d.outedge/gy);
			else
				gridsz_px = ( int )d.gridsize_px;
			// The line padding makes room for the outer border strips, which reach beyond the
			// first and last cells.
			int allw = gridsz_px * gx + line.Horizontal;
			int allh = gridsz_px * gy + line.Vertical;
			unit_x = (allw - 1) / 5000 + 1;
			unit_y = (allh - 1) / 5000 + 1;
			Bitmap[,] bmps = new Bitmap[unit_x,unit_y];
			Font font = new Font(Program.BasicFontName,gridsz_px * d.charsize,GraphicsUnit.Pixel);
			Font nfont = null;
			// These number types draw small numbers at a third of the cell height.
			if (pg.NumberType == NumberType.Crossword || pg.NumberType == NumberType.Numcro ||
				pg.NumberType == NumberType.Kakkuro || pg.NumberType == NumberType.Kenken)
			{
				nfont = new Font(Program.BasicFontName,( float )gridsz_px / 3,
					GraphicsUnit.Pixel);
			}
			// 実際の処理を開始する前にまずプログレスバーのリセット
			int prog = 0;
			w.ReportProgress(prog,PzlPaint.Properties.Resources.str_CreateImage);
			for (int u = 0; u < unit_y; u++)
			{
				int wy = u == unit_y - 1 ? allh - u * 5000 : 5000;
				for (int t = 0; t < unit_x; t++)
				{
					int wx = t == unit_x - 1 ? allw - t * 5000 : 5000;
					bmps[t,u] = new Bitmap(wx,wy,
						System.Drawing.Imaging.PixelFormat.Format24bppRgb);
					// 描画
					Graphics g = Graphics.FromImage(bmps[t,u]);
					g.PageUnit = GraphicsUnit.Pixel;
					// For these types the number font is built from each tile's Graphics, so the
					// font from the previous tile is disposed first.
					if (pg.NumberType == NumberType.Full ||
						pg.NumberType == NumberType.Shogi || pg.NumberType == NumberType.Chess) {
						if (nfont != null) {
							nfont.Dispose();
						}
						nfont = GridTool.CreateSquareNumberFont(g, gridsz_px, gridsz_px,
															   pg.MaxPlace);
					}
					// まずは真っ白にして
					g.Clear(Color.White);
					// Cell rows and columns touched by this tile. The loops include the end value,
					// so the cell that straddles a tile edge and the closing row or column at
					// index AllSize are drawn too.
					int beginy = u * 5000 / gridsz_px;
					int endy = Math.Min(pg.AllSize.Height,(u + 1) * 5000 / gridsz_px);
					int beginx = t * 5000 / gridsz_px;
					int endx = Math.Min(pg.AllSize.Width,(t + 1) * 5000 / gridsz_px);
					// 描画対象矩形
					Rectangle r = new Rectangle();
					r.Width = r.Height = gridsz_px;
					// そしてセル
					for (int y = beginy; y <= endy; y++)
					{
						// Cancellation is checked once per row; e.Cancel carries the result to the
						// check after the tiles.
						e.Cancel = w.CancellationPending;
						if (e.Cancel) break;
						w.ReportProgress(prog++ * 1000 / gy);
						// Shifts the first cell up by the part of it that lies on the previous
						// tile. With a cell size of 16 and u = 1, 5000 % 16 = 8, so row 312 (pixel
						// 4992) starts 8 px above this tile's top.
						r.Y = -( 5000 * u % gridsz_px ) + ( y - beginy ) * gridsz_px +
							line.Top;
						for (int x = beginx; x <= endx; x++)
						{
							r.X = -( 5000 * t % gridsz_px ) + ( x - beginx ) *
								gridsz_px + line.Left;
							DrawGrid(g,x,y,r,font,nfont,thick);
						}
					}
					g.Dispose();
				}
			}
			font.Dispose();
			if (nfont != null)
				nfont.Dispose();
			if (e.Cancel) return;

			// それぞれの画像を合成してから保存
			System.Drawing.Imaging.ImageFormat imgformat;
			// The format is chosen from the file extension, without regard to case; any other
			// extension is saved as BMP.
			switch (System.IO.Path.GetExtension(d.savename).ToLower()) {
			case ".jpg":
			case ".jpeg":
				imgformat = System.Drawing.Imaging.ImageFormat.Jpeg;
				break;
			case ".png":
				imgformat = System.Drawing.Imaging.ImageFormat.Png;
				break;
			default:
				imgformat = System.Drawing.Imaging.ImageFormat.Bmp;
				break;
			}
			// A single tile is saved directly through GDI+; larger pictures are joined first.
			if (unit_x == 1 && unit_y == 1) {
				// 1枚の時は単純保存
				w.ReportProgress(0,PzlPaint.Properties.Resources.str_SaveImage);
				bmps[0,0].Save(d.savename,imgformat);
			}else {
				// 複数ページのとき
				UniteAndSaveImage(w,bmps,unit_x,unit_y,allw,allh,imgformat,e);
			}
			foreach (Bitmap b in bmps)
				b.Dispose();
		}
		/// <summary>
		/// Joins the tiles and writes the picture through WPF's encoders. This is a method of its own
		/// because Mono has no PresentationCore and cannot compile a method that names its types.
		/// </summary>
		private void UniteAndSaveImage(BackgroundWorker w,Bitmap[,] bmps,int unit_x,int unit_y,int allw,int allh,
			System.Drawing.Imaging.ImageFormat imgformat,DoWorkEventArgs e)
		{
			// Builds one 24-bit BMP in memory from all tiles and re-encodes it with the encoder
			// for the chosen format.
			w.ReportProgress(0,PzlPaint.Properties.Resources.str_UniteImage);
			// Byte length of one row of the joined image; every row offset below is a multiple of
			// it.
			int linebytes = BitmapEx.GetRowBytes(allw,24);
			// ビットマップヘッダ
			BITMAPINFOHEADER bmi = new BITMAPINFOHEADER();
			bmi.biBitCount = 24;
			bmi.biClrImportant = 0;
			bmi.biClrUsed = 0;
			bmi.biCompression = 0;
			// A positive height marks a bottom-up bitmap, which is why the copy below reverses the
			// row order.
			bmi.biHeight = allh;
			bmi.biWidth = allw;
			bmi.biPlanes = 1;
			bmi.biSizeImage = ( uint )( linebytes * allh );
			bmi.biXPelsPerMeter = bmi.biYPelsPerMeter = 3780; // 3780 = 96dpi

			bmi.biSize = BitmapEx.BitmapInfoHeaderSize;

			BITMAPFILEHEADER bmf = new BITMAPFILEHEADER();
			// 54 is the 14-byte file header plus the 40-byte info header; a 24-bit image has no
			// palette, so the pixels follow at once.
			bmf.bfOffBits = 54;
			bmf.bfReserved1 = bmf.bfReserved2 = 0;
			bmf.bfSize = 54 + bmi.biSizeImage;
			// The "BM" signature read as a little-endian 16-bit value.
			bmf.bfType = 0x4d42;

			//　メインの処理
			int all_pg = unit_x * unit_y, now_pg = 0;
			byte[] img_dat = new byte[( int )bmi.biSizeImage];

			for (int y = 0; y < unit_y; y++)
				for (int x = 0; x < unit_x; x++) {
					e.Cancel = w.CancellationPending;
					if (e.Cancel) return;
					// Progress here counts tiles. For example, tile 3 of 6 reports 500.
					w.ReportProgress(now_pg * 1000 / all_pg);
					now_pg++;
					Bitmap bmp = bmps[x,y];
					System.Drawing.Imaging.BitmapData data = bmp.LockBits(
						new Rectangle(0,0,bmp.Width,bmp.Height),
						System.Drawing.Imaging.ImageLockMode.ReadOnly,
						bmp.PixelFormat);
					for (int cy = 0; cy < bmp.Height; cy++) {
						// Row cy of tile row y goes to buffer row allh−(y·5000+cy)−1, and tile
						// column x starts 5000·x·3 bytes into the row. With allh 12010, the tile's
						// top row lands in row 12009, the last in the buffer. Only Width·3 bytes
						// are copied, so a tile's stride padding is left behind.
						Marshal.Copy(data.Scan0 + cy * data.Stride,img_dat,
							( allh - ( y * 5000 + cy ) - 1 ) * linebytes + 5000 * x * 3,
							data.Width * 3);
					}
					bmp.UnlockBits(data);
				}
			w.ReportProgress(0,PzlPaint.Properties.Resources.str_SaveImage);

			// The stream holds a complete BMP file, which BitmapFrame.Create decodes as the
			// encoder's single frame.
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			byte[] tmp = RawSerialize(bmf);
			ms.Write(tmp,0,tmp.Length);
			tmp = RawSerialize(bmi);
			ms.Write(tmp,0,tmp.Length);
			ms.Write(img_dat,0,img_dat.Length);
			ms.Position = 0;

			System.Windows.Media.Imaging.BitmapEncoder bmpe;
			if (imgformat == System.Drawing.Imaging.ImageFormat.Png)
			{
				bmpe = new System.Windows.Media.Imaging.PngBitmapEncoder();
			}
			else if (imgformat == System.Drawing.Imaging.ImageFormat.Jpeg)
			{
				bmpe = new System.Windows.Media.Imaging.JpegBitmapEncoder();
			}
			else
			{
				bmpe = new System.Windows.Media.Imaging.BmpBitmapEncoder();
			}
			bmpe.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(
				ms));

			// FileMode.Create replaces an existing file of the same name.
			System.IO.FileStream fs = new System.IO.FileStream(
				d.savename,System.IO.FileMode.Create);
			bmpe.Save(fs);

			fs.Close();
			ms.Close();
		}
		private void OnClickPrintPreview(object sender, EventArgs e)
		{
			UpdateOutputData();
			// Mono's preview leaves its own print controller on the document; the one before it is
			// put back so that Print prints to the printer.
			System.Drawing.Printing.PrintController pc = pdoc.PrintController;
			preview.ShowDialog(this);
			pdoc.PrintController = pc;
		}

		/// <summary>
		/// pagedlg shares pdoc, so the margins and orientation chosen here apply to the next
		/// preview or print.
		/// </summary>
		private void OnClickPage(object sender, EventArgs e)
		{
			pagedlg.ShowDialog();
		}

		/// <summary>
		/// Runs at the start of every print job or preview, so each one starts at the first page.
		/// </summary>
		private void OnBeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			page_x = page_y = 0;
		}

		/// <summary>
		/// Called from PrintPage, which may run off the UI thread; Invoke repeats the call on the
		/// UI thread. A null msg leaves the label text as it is.
		/// </summary>
		private void PrintProgress(int prog, string msg = null)
		{
			if (InvokeRequired) {
				Invoke(new PrintProgressHandler(PrintProgress), prog, msg);
				return;
			}
			if (msg != null)
				lblMsg.Text = msg;
			if (prog <= pgb.Maximum)
				pgb.Value = prog;
		}
		/// <summary>
		/// Truncates inches × dpi. The callers divide MarginBounds, given in hundredths of an inch,
		/// by 100 first; 100 at 600 dpi gives 600 px.
		/// </summary>
		private int InchToPixel(float s,int dpi)
		{
			return (int)(s * dpi);
		}
		/// <summary>
		/// Reads s as inches or centimetres according to inch. For example, 1 cm at 600 dpi gives
		/// (int)(600/2.54) = 236 px.
		/// </summary>
		private int ScaleToPixel(float s, int dpi)
		{
			float r = s * dpi;
			if (inch)
				return ( int )r;
			else
				return ( int )( r / 2.54f );
		}
		/// <summary>
		/// Draws one printed page: the slice of the grid at page_x, page_y. It then tells the
		/// document whether another page follows.
		/// </summary>
		private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// 解像度
			int dpi_x = e.PageSettings.PrinterResolution.X;
			int dpi_y = e.PageSettings.PrinterResolution.Y;
			// The page is drawn on a bitmap at the printer's resolution, and the bitmap on the page:
			// Mono's printing Graphics places text in points whatever the page unit, and its preview
			// page has 100 pixels per inch whatever the printer's resolution. The bitmap reaches the
			// bottom-right corner of MarginBounds, the farthest point drawn to (Mono's PageBounds
			// stays upright on a landscape page).
			Bitmap page = new Bitmap(InchToPixel(e.MarginBounds.Right/100.0f,dpi_x),
									 InchToPixel(e.MarginBounds.Bottom/100.0f,dpi_y));
			Graphics g = Graphics.FromImage(page);
			g.Clear(Color.White);
			g.PageUnit = GraphicsUnit.Pixel;
			// マージンを考慮した印刷可能領域
			Rectangle rc_ = new Rectangle(InchToPixel(e.MarginBounds.Left/100.0f,dpi_x),
										  InchToPixel(e.MarginBounds.Top/100.0f,dpi_y),
										  InchToPixel(e.MarginBounds.Width/100.0f,dpi_x),
										  InchToPixel(e.MarginBounds.Height/100.0f,dpi_y));
			// The guide takes a quarter-inch strip at the top of the printable area for the page
			// label.
			if (d.guide) {
				int y_ofs = InchToPixel(0.25f,dpi_y);
				rc_.Y += y_ofs;
				rc_.Height -= y_ofs;
			}
			// Line thickness and cell size both use the vertical resolution, so they stay the same
			// in both directions.
			int thick = ScaleToPixel(d.thick_sc,dpi_y);
			// 画像全体のサイズ
			int gx = grids.GetLength(0);
			int gy = grids.GetLength(1);
			Padding line = GetLineMargin(thick);
			// The area before the line padding is shrunk off is kept for clipping; the cells are
			// placed in the shrunk area so the outer lines stay inside the margins.
			Rectangle rc_orig = rc_;
			rc_.X += line.Left;
			rc_.Y += line.Top;
			rc_.Width -= line.Horizontal;
			rc_.Height -= line.Vertical;
			int gridsz_px;
			// Fit mode makes the whole grid fit on one page; fixed mode may need several.
			if (d.fit_image)
				gridsz_px = Math.Min(rc_.Width / gx,rc_.Height / gy);
			else
				gridsz_px = ScaleToPixel(d.gridsize_sc,dpi_y);
			// 描画に必要なサイズ
			int allw = gridsz_px * gx + line.Horizontal;
			int allh = gridsz_px * gy + line.Vertical;
			// 縦横何ページに印刷？
			int page_unit_x = (allw - line.Horizontal - 1) / rc_.Width + 1;
			int page_unit_y = (allh - line.Vertical - 1) / rc_.Height + 1;
			// ガイドを印刷
			if (d.guide) {
				// The label and outline are printed only when the grid spans more than one page.
				if (page_unit_x > 1 || page_unit_y > 1) {
					int fh = InchToPixel(0.25f,dpi_y);
					Font guide_font = new Font(Program.BasicFontName,fh * 0.8f,GraphicsUnit.Pixel);
					g.DrawString(string.Format("x={0},y={1}",page_x + 1,page_y + 1),
						guide_font,Brushes.LightCyan,
						new PointF(rc_.Left,rc_.Top - fh));
					guide_font.Dispose();
					Pen p = new Pen(Brushes.LightCyan,thick / 2.0f);
					g.DrawRectangle(p,rc_);
					p.Dispose();
				}
			}
			// Clipping stops cells that belong to neighbouring pages from being drawn outside this
			// page's area.
			g.SetClip(rc_orig);
			// フォントの準備
			Font font = new Font(Program.BasicFontName,gridsz_px * d.charsize,GraphicsUnit.Pixel);
			Font nfont = null;
			if (pg.NumberType == NumberType.Crossword || pg.NumberType == NumberType.Numcro ||
				pg.NumberType == NumberType.Kakkuro || pg.NumberType == NumberType.Kenken)
			{
				nfont = new Font(Program.BasicFontName,gridsz_px / 3.0f,GraphicsUnit.Pixel);
			}else if (pg.NumberType == NumberType.Full || pg.NumberType == NumberType.Shogi ||
					  pg.NumberType == NumberType.Chess) {
				nfont = GridTool.CreateSquareNumberFont(g,gridsz_px,gridsz_px,pg.MaxPlace);
			}
			// プログレスバーのリセット
			PrintProgress(0,PzlPaint.Properties.Resources.str_CreateImage);
			// Same cell-range and offset scheme as the image tiles, with the printable size as the
			// tile size.
			int beginy = page_y * rc_.Height / gridsz_px;
			int endy = Math.Min(pg.AllSize.Height,(page_y + 1) * rc_.Height / gridsz_px);
			int beginx = page_x * rc_.Width / gridsz_px;
			int endx = Math.Min(pg.AllSize.Width,(page_x + 1) * rc_.Width / gridsz_px);
			// 描画対象矩形
			Rectangle r = new Rectangle();
			r.Width = r.Height = gridsz_px;
			// そしてセル
			for (int y = beginy; y <= endy; y++)
			{
				if (e.Cancel) return;
				PrintProgress(y * 1000 / gy);
				r.Y = -( rc_.Height * page_y % gridsz_px ) + ( y - beginy ) *
					gridsz_px + rc_.Top;
				for (int x = beginx; x <= endx; x++)
				{
					r.X = -( rc_.Width * page_x % gridsz_px ) + ( x - beginx ) *
						gridsz_px + rc_.Left;
					DrawGrid(g,x,y,r,font,nfont,thick);
				}
			}
			g.Dispose();
			font.Dispose();
			if (nfont != null)
				nfont.Dispose();
			// Scales the bitmap back to the page's default unit of hundredths of an inch, so the
			// drawing is the same size at any printer resolution.
			e.Graphics.DrawImage(page,0,0,page.Width * 100.0f / dpi_x,page.Height * 100.0f / dpi_y);
			page.Dispose();
			// Pages advance along a row first. After the last row, HasMorePages turns false and
			// the dialog controls go back to idle.
			e.HasMorePages = true;
			page_x++;
			if (page_x >= page_unit_x) {
				page_x = 0;page_y++;
				if (page_y >= page_unit_y) {
					e.HasMorePages = false;
					ResetControl();
				}
			}
		}

		/// <summary>
		/// Used only when crossed cells lose their borders. Outside the main grid a cell counts as
		/// crossed unless every border is drawn; inside, it counts only when its character is '╳'.
		/// </summary>
		private bool IsCrossChar(int x, int y)
		{
			if (x < pg.Margin.Left || x >= pg.Size.Width + pg.Margin.Left) {
				return d.border != OutputData.Border.All;
			}
			if (y < pg.Margin.Top || y >= pg.Size.Height + pg.Margin.Top) {
				return d.border != OutputData.Border.All;
			}
			return grids[x, y] != null && grids[x,y].c == '╳';
		}

		/// <summary>
		/// Draws one cell at array position x, y inside rc: its number, then its character, then
		/// the grid border strips along its top and left edges, then its own coloured lines. x and
		/// y are turned into main-grid coordinates, so negative values lie in the top or left
		/// margin.
		/// </summary>
		private void DrawGrid(Graphics g,int x,int y,Rectangle rc,Font font,Font nfont,int thick)
		{
			// rc …… 描画対象枠
			// とりあえず描画は1マス1マス

			int cx = x, cy = y;		// 別領域参照用の座標
			x -= pg.Margin.Left;
			y -= pg.Margin.Top;

			ShowGridData g_ = null;

			// Index AllSize is the closing row or column past the array; there g_ stays null and
			// only the border strips are drawn.
			if (cx != pg.AllSize.Width && cy != pg.AllSize.Height)
				g_ = grids[cx,cy];
			SquareNumber n_ = pg.GetNumber(cx,cy);
			// Numbers are drawn according to NumberType; Hide draws none.
			if(pg.NumberType != NumberType.Hide && n_ != null) {
				Brush cb = new SolidBrush(GridTool.FromPencilColor(n_.color));
				string ns,nb;
				GridTool.NumberToTypeStr(pg,new Point(x,y),n_,
										 pg.NumberType,out ns,out nb);

				if (pg.NumberType == NumberType.Crossword ||
					pg.NumberType == NumberType.Numcro) {

					bool need_num  = !string.IsNullOrEmpty(ns);
					bool need_snum = !string.IsNullOrEmpty(nb);

					// 黒マスの作成は
					// 1/8の枠線の枠線を黒マスに
					if (need_snum) {
						// The outline is inset by an eighth of the cell on each side.
						float ofs_x = rc.Width / 8.0f;
						float ofs_y = rc.Height / 8.0f;
						using (Pen p = new Pen(GridTool.FromPencilColor(n_.color),thick)) {
							g.DrawRectangle(p,rc.Left + ofs_x,rc.Top + ofs_y,rc.Width - ofs_x * 2,rc.Height - ofs_y * 2);
						}
					}

					if (need_num) {
						float ofs_x = rc.Left + rc.Width / 32.0f;
						float ofs_y = rc.Top + rc.Height / 16.0f;
						// 白文字だと見づらいので下地を塗る
						if (need_snum) {
							SizeF s = g.MeasureString(ns,nfont);
							g.FillRectangle(Brushes.White,ofs_x,ofs_y,s.Width,s.Height);
						}
						StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
						sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
						sf.Alignment = StringAlignment.Near;
						sf.LineAlignment = StringAlignment.Near;
						g.DrawString(ns,nfont,cb,ofs_x,ofs_y,sf);
					}

					if (need_snum) {
						SizeF s = g.MeasureString(nb,nfont);
						float ofs_x = rc.Right - s.Width,
							  ofs_y = rc.Bottom - s.Height;
						StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
						sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
						sf.Alignment = StringAlignment.Near;
						sf.LineAlignment = StringAlignment.Near;
						// 黒マスの上は、白地で
						g.FillRectangle(Brushes.White,ofs_x,ofs_y,s.Width,s.Height);
						g.DrawString(nb,nfont,cb,ofs_x,ofs_y,sf);
					}
				}else if (pg.NumberType == NumberType.Kakkuro ) {
					// The margin is a sixteenth of the cell, and half of that pads the circles
					// from the dark square and the diagonal.
					float sz = rc.Height / 16.0f;
					float smallsz = sz / 2.0f;
					// 黒塗り
					g.FillRectangle(cb,rc.Left + sz,rc.Top + sz,rc.Width - sz * 2,
									rc.Height - sz * 2);
					// 斜線
					Pen lp = new Pen(Color.White,sz);
					lp.StartCap = lp.EndCap = System.Drawing.Drawing2D.LineCap.Square;
					Brush wb = new SolidBrush(Color.White);
					g.DrawLine(lp,rc.Left + sz,rc.Top + sz,rc.Right - sz,rc.Bottom - sz);
					// 上の数字
					// 数字は正方形,上辺にくっつける//左端はこの正方形にくっつける
					// (1-1/√2)/2 = y/w → y = (1-1/√2)/2 * w
					// width = 1 - 2y
					float rsz = (float)( ( 1 - Math.Sqrt(2) / 2 ) *
						( rc.Height - 2 * sz - Math.Sqrt(2) * sz ) );
					StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
					sf.Alignment = sf.LineAlignment = StringAlignment.Center;
					if (!string.IsNullOrEmpty(ns)) {
						// Built with a negative height and then normalised, so the circle's
						// bottom-left corner sits at the padded bottom-left of the cell.
						RectangleF t = new RectangleF(rc.Left + sz + smallsz,rc.Bottom - sz - smallsz,
													  2 * rsz - smallsz,-2 * rsz + smallsz);
						t.Y += t.Height;
						t.Height = -t.Height;
						g.FillEllipse(wb,t);
						// One extra pixel each way keeps the centred text from being clipped by
						// rounding.
						t.Width ++;t.Height ++;
						g.DrawString(ns,nfont,cb,t,sf);
					}
					if (!string.IsNullOrEmpty(nb)) {
						RectangleF t = new RectangleF(rc.Right - sz - smallsz,rc.Top + sz + smallsz,
													  -2 * rsz + smallsz,2 * rsz - smallsz);
						t.X += t.Width;
						t.Width = -t.Width;
						g.FillEllipse(wb,t);
						t.Width ++;t.Height ++;
						g.DrawString(nb,nfont,cb,t,sf);
					}
					lp.Dispose();wb.Dispose();
				}else if (pg.NumberType == NumberType.Kenken) {
					if (ns != string.Empty)
						g.DrawString(ns,nfont,cb,rc.Left,rc.Top);
				}else if (pg.NumberType == NumberType.Arrow) {
					// A horizontal arrow takes the top quarter of the cell and the number the
					// lower three quarters; a vertical arrow takes the right quarter and the
					// number the left three quarters.
					RectangleF larect = rc,srect = rc;
					StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
					sf.LineAlignment = sf.Alignment = StringAlignment.Center;
					StringFormat lnf = (StringFormat)sf.Clone();

					float lh = rc.Height;
					if (nb == "←" || nb == "→") {
						larect.Y += larect.Height / 4;
						larect.Height *= (3.0f/4.0f);
						srect.Height /= 4;
						lnf.LineAlignment = StringAlignment.Near;
						lh = rc.Height * 3.0f / 4.0f;
					} else if (nb == "↑" || nb == "↓") {
						larect.Width *= 3.0f/4.0f;
						srect.X += larect.Width;
						srect.Width /= 4;
						lnf.Alignment = StringAlignment.Far;
						lh = rc.Height * 3.0f / 4.0f;
					}
					Font lfont = GridTool.CreateSquareNumberFont(g,larect.Width,lh,
						PuzzleGrid.GetPlace(n_.a));
					g.DrawString(ns,lfont,cb,larect,sf);
					lfont.Dispose();
					if (nb != string.Empty) {
						Font sfont = new Font(Program.BasicFontName,rc.Height / 2.0f,GraphicsUnit.Pixel);
						g.DrawString(nb,sfont,cb,srect,lnf);
						sfont.Dispose();
					}
				}else {
					// A black number on a '■' or '●' cell is drawn in white so it stays visible on
					// the dark shape.
					if (g_ != null) {
						if (g_.c == '■' ||
							g_.c == '●') {
								if (n_.color == PencilColor.Black) {
									cb.Dispose();
									cb = new SolidBrush(Color.White);
								}
							}
					}

					// 文字種に関わらず一律下側に配置するのでStringAlignment.Farを基本に
					//////////////////////////////////////////////////////////////////////
					// 枠外の時は"横幅に合うようにする"
					StringFormat sf = ( StringFormat )
						StringFormat.GenericTypographic.Clone();
					sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
					sf.Trimming = StringTrimming.None;
					sf.Alignment = sf.LineAlignment = StringAlignment.Center;
					Point pos = new Point(x,y);
					bool drawn = false;
					// Shogi and Chess labels outside the main grid are shrunk to fit the cell but
					// never enlarged.
					if (pg.NumberType == NumberType.Shogi || pg.NumberType == NumberType.Chess) {
						if (!pg.IsOnMainGrid(pos)) {
							SizeF m = g.MeasureString(ns,font);
							SizeF scale = new SizeF(rc.Width / m.Width,rc.Height / m.Height);
							// 複数行はしない
							if (scale.Width > 1)
								scale.Width = 1;
							if (scale.Height > 1)
								scale.Height = 1;
							if (scale.Width < 1 || scale.Height < 1) {
								// スケール変更
								// 次の行列の積を見て納得できなかったのでヤケで
								// T(-x,-y)*S(a,b)*T(x,y)
								System.Drawing.Drawing2D.Matrix rt = new System.Drawing.Drawing2D.Matrix();
								rt.Translate(-m.Width / 2,-m.Height / 2,
											System.Drawing.Drawing2D.MatrixOrder.Append);
								rt.Scale(scale.Width,scale.Height,System.Drawing.Drawing2D.MatrixOrder.Append);
								rt.Translate(( m.Width - rc.Width / 2 ) * scale.Width + rc.Left,
											(m.Height - rc.Height / 2) * scale.Height + rc.Top,
											System.Drawing.Drawing2D.MatrixOrder.Append);
								g.Transform = rt;
								g.DrawString(ns,font,cb,new RectangleF(0,0,rc.Width,rc.Height),sf);
								g.ResetTransform();
							}else {
								g.DrawString(ns,font,cb,rc,sf);
							}
							drawn = true;
						}
					}
					// All remaining number types, and Shogi/Chess inside the main grid, are drawn
					// centred with the number font.
					if (!drawn) {
						Rectangle crc = rc;
						crc.Height ++;
						crc.Width ++;  // 中央値の処理をしているので…
						g.DrawString(ns,nfont,cb,crc,sf);
					}
				}
				cb.Dispose();
			}
			//  線や座標記号などの特殊な周りの表示は別処理
			if (g_ != null) {

				// 文字は文字だが逐一チェックで潰す文字はここでチェック
				// 対象となるのは"すうどく"で表示をサポートしていない文字のみ
				///////////////////////////////////////////////////////////
				if (!(d.nocross && g_.c == '╳') &&
					!(d.no_alphabet &&
					( ( g_.c >= 'a' && g_.c <= 'z' ) || ( g_.c >= 0xff41 && g_.c <= 0xff5a ) ||
					  ( g_.c >= 'A' && g_.c <= 'Z' ) || ( g_.c >= 0xff21 && g_.c <= 0xff3a ) )) &&
					!(d.no_katakana && ( ( g_.c >= 0xff66 && g_.c <= 0xff9d ) ||
					  ( g_.c >= 0x30a1 && g_.c <= 0x30f6 ) || g_.c == 0x30fc)) &&
					!(d.no_numeric && ( ( g_.c >= '0' && g_.c <= '9' ) || ( g_.c >= 0xff10 && g_.c <= 0xff19 ) )) &&
					!(d.no_symbol && Char.IsSymbol(g_.c)) &&
					!(d.no_unicode && g_.c >= d.uni_begin && g_.c <= d.uni_end) &&
					!d.without_char[(int)g_.charcolor]) {
					Rectangle crc = rc;
					crc.Width ++;
					crc.Height ++;
					GridTool.DrawPuzzleChar(g,font,GridTool.FromPencilColor(g_.charcolor),
						crc,g_.c,g_.charrotate);
				}
			}
			// Decides whether any border is drawn for this cell. Nothing is drawn beyond the
			// margins or in the four corner blocks, where a side margin meets the top or bottom
			// margin.
			bool iscircle = true;
			// 余白の外側は描かない
			if (x < -pg.Margin.Left || y < -pg.Margin.Top)
				iscircle = false;
			if (x > pg.Size.Width + pg.Margin.Right || y > pg.Size.Height + pg.Margin.Bottom)
				iscircle = false;
			// 四隅の余白も描かない
			int ry = ( pg.AllSize.Height - pg.Margin.Vertical );
			int rx = ( pg.AllSize.Width - pg.Margin.Horizontal );
			if (x < 0 && ( y < 0 || y > ry ))
				iscircle = false;
			if (x > rx && ( y < 0 || y > ry ))
				iscircle = false;

			if (iscircle) {
				// Dot style puts one dot on each grid corner from 0 to Size in both axes. The dot
				// is twice as wide on the frame when twice_frame is on, and on every d.grids-th
				// line when twice_block is on.
				if (d.border == OutputData.Border.Dot) {
					if (x >= 0 && x <= pg.Size.Width && y >= 0 && y <= pg.Size.Height) {
						// 中央は枠線はない
						bool big = false;
						if (d.twice_frame) {
							if (x == 0 || y == 0 || x == pg.Size.Width || y == pg.Size.Height)
								big = true;
						}
						if (d.twice_block) if (x % d.grids == 0 || y % d.grids == 0) big = true;
						float t = thick;
						if (big) t *= 2;
						// 真ん中に点
						RectangleF t2 = new RectangleF(rc.X - t / 2,rc.Y - t / 2,
												 t,t);
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						g.FillEllipse(Brushes.Black,t2);
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
					}
				}else {
					// 上下線
					DrawFrame df = DrawFrame.None;
					// シンプルな線
					if (d.border == OutputData.Border.All) {
						// With every border drawn, top edges are drawn in the margins as well as
						// the main grid, except in the corner margin blocks.
						if (x >= 0 || y >= 0) {
							if (!(x < 0 && y > pg.Size.Height) &&
								!(x >= pg.Size.Width && y < 0) &&
								!(x >= pg.Size.Width && y > pg.Size.Height) &&
								x < pg.Size.Width + pg.Margin.Right)
								df = DrawFrame.Normal;
						}
					}else if (y >= 0 &&
							 y <= pg.Size.Height && x >= 0 && x < pg.Size.Width) {
						if (d.border == OutputData.Border.Main) {
							df = DrawFrame.Normal;
						}else { // d.border == OutputData.Border.Frame
							if (y == 0 || y == pg.Size.Height)
								df = DrawFrame.Normal;
						}
					}
					// ×印のマスとの境界の処理
					if (d.nocross) {
						bool a = IsCrossChar(cx, cy);
						bool b = IsCrossChar(cx,cy-1);
						if (a && b != false) {
							df = DrawFrame.None;
						} else if (a && !b) {
							df = d.twice_frame ? DrawFrame.DownRight : DrawFrame.Normal;
						} else if (!a && b) {
							df = d.twice_frame ? DrawFrame.UpLeft : DrawFrame.Normal;
						}
					}
					if (df != DrawFrame.None) {
						int addsz = 0;
						// At the frame and at the outer margin edge the strip is doubled and
						// pushed outward. It also extends by addsz = 1.5·thick at both ends (3 for
						// thick 2) so the corners meet.
						if (d.twice_frame) {
							if (y == 0 || y == -pg.Margin.Top) {
								df = DrawFrame.UpLeft;
								addsz = thick * 3 / 2;
							}else if (y == pg.Size.Height || y == pg.Size.Height + pg.Margin.Bottom) {
								df = DrawFrame.DownRight;
								addsz = thick * 3 / 2;
							}
						}
						// Every d.grids-th row line inside the main grid is drawn double and
						// centred; numGrids cannot go below 1.
						if (df == DrawFrame.Normal && d.twice_block)
							if (y % d.grids == 0)
								if (y >= 0 && y <= pg.Size.Height)
									df = DrawFrame.Center;
						
						Rectangle r = new Rectangle();
						// With thick 3: Normal covers Top−1..Top+1; UpLeft starts at Top+1−6+1 =
						// Top−4 and is 6 high (Top−4..Top+1); DownRight covers Top−1..Top+4.
						switch(df) {
						case DrawFrame.UpLeft:
							r.X = rc.Left - addsz;
							r.Y = rc.Top + thick / 2 - thick * 2 + thick % 2;
							r.Width = rc.Width + addsz * 2;
							r.Height = thick * 2;
							break;
						case DrawFrame.DownRight:
							r.X = rc.Left - addsz;
							r.Y = rc.Top - thick / 2;
							r.Width = rc.Width + addsz * 2 + thick % 2;
							r.Height = thick * 2;
							break;
						case DrawFrame.Center:
							r.X = rc.Left - thick;
							r.Y = rc.Top - thick / 2;
							r.Width = rc.Width + thick * 2;
							r.Height = thick * 2;
							break;
						default:
							r.X = rc.Left;
							r.Y = rc.Top - thick / 2;
							r.Width = rc.Width;
							r.Height = thick;
							break;
						}
						g.FillRectangle(
										Brushes.Black,
										r
										);
					}
					// 左右線
					df = DrawFrame.None;
					// The left-edge counterpart of the top-edge rules above, with x and y swapped.
					if (d.border == OutputData.Border.All) {
						if (x >= 0 || y >= 0) {
							if (!(x < 0 && y > pg.Size.Height) &&
								!(x < 0 && y >= pg.Size.Height) &&
								!(y >= pg.Size.Height && x > pg.Size.Width) &&
								y < pg.Size.Height + pg.Margin.Bottom)
								df = DrawFrame.Normal;
						}
					}else if (x >= 0 && x <= pg.Size.Width && y >= 0 && y < pg.Size.Height) {
						if (d.border == OutputData.Border.Main) {
							df = DrawFrame.Normal;
						}else { // d.border == OutputData.Border.Frame
							if (x == 0 || x == pg.Size.Width)
								df = DrawFrame.Normal;
						}
					}
					// ×印のマスとの境界の処理
					if (d.nocross) {
						// Compares this cell with the cell to its left.
						bool a = IsCrossChar(cx, cy);
						bool b = IsCrossChar(cx-1,cy);
						if (a && b != false) {
							df = DrawFrame.None;
						} else if (a && !b) {
							df = d.twice_frame ? DrawFrame.DownRight : DrawFrame.Normal;
						} else if (!a && b) {
							df = d.twice_frame ? DrawFrame.UpLeft : DrawFrame.Normal;
						}
					}
					if (df != DrawFrame.None) {
						int addsz = 0;
						if (d.twice_frame) {
							if (x == 0 || x == -pg.Margin.Left) {
								df = DrawFrame.UpLeft;
								addsz = thick * 3 / 2;
							}else if (x == pg.Size.Width || x == pg.Size.Width + pg.Margin.Right) {
								df = DrawFrame.DownRight;
								addsz = thick * 3 / 2;
							}
						}
						if (df == DrawFrame.Normal && d.twice_block)
							if (x % d.grids == 0)
								if (x >= 0 && x <= pg.Size.Width)
									df = DrawFrame.Center;
						
						Rectangle r = new Rectangle();
						switch(df) {
						case DrawFrame.UpLeft:
							r.X = rc.Left + thick / 2 - thick * 2 + thick % 2;
							r.Y = rc.Top - addsz;
							r.Width = thick * 2;
							r.Height = rc.Height + addsz * 2;
							break;
						case DrawFrame.DownRight:
							r.X = rc.Left - thick / 2;
							r.Y = rc.Top - addsz;
							r.Width = thick * 2;
							r.Height = rc.Height + addsz * 2 + thick % 2;
							break;
						case DrawFrame.Center:
							r.X = rc.Left - thick / 2;
							r.Y = rc.Top - thick;
							r.Width = thick * 2;
							r.Height = rc.Height + thick * 2;
							break;
						default:
							r.X = rc.Left - thick / 2;
							r.Y = rc.Top;
							r.Width = thick;
							r.Height = rc.Height;
							break;
						}
						g.FillRectangle(
										Brushes.Black,
										r
										);
					}
				}
			}
			// The cell's lines are drawn over the grid lines, as on the screen.
			if (g_ != null) {
				// Each coloured cell line is drawn with width cell/LINERATE, unless its colour is
				// excluded; index 0 is always excluded.
				if (!d.without_line[(int)g_.leftlinecolor]) {
					using(Pen p = new Pen(GridTool.FromPencilColor(g_.leftlinecolor),rc.Width / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						g.DrawLine(p,rc.Left,rc.Top,rc.Left,rc.Bottom);
					}
				}
				if (!d.without_line[(int)g_.toplinecolor]) {
					using(Pen p = new Pen(GridTool.FromPencilColor(g_.toplinecolor),rc.Height / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						g.DrawLine(p,rc.Left,rc.Top,rc.Right,rc.Top);
					}
				}
				if (!d.without_line[(int)g_.ctoplinecolor]) {
					using (Pen p = new Pen(GridTool.FromPencilColor(g_.ctoplinecolor), rc.Width / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						float midx = rc.Left + rc.Width / 2.0f;
						g.DrawLine(p, midx, rc.Top, midx, rc.Top + rc.Height / 2.0f);
					}
				}
				if (!d.without_line[(int)g_.cbottomlinecolor]) {
					using (Pen p = new Pen(GridTool.FromPencilColor(g_.cbottomlinecolor), rc.Width / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						float midx = rc.Left + rc.Width / 2.0f;
						g.DrawLine(p, midx, rc.Top + rc.Height / 2.0f, midx, rc.Bottom);
					}
				}
				if (!d.without_line[(int)g_.cleftlinecolor]) {
					using (Pen p = new Pen(GridTool.FromPencilColor(g_.cleftlinecolor), rc.Height / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						float midy = rc.Top + rc.Height / 2.0f;
						g.DrawLine(p, rc.Left, midy, rc.Left + rc.Width / 2.0f, midy);
					}
				}
				if (!d.without_line[(int)g_.crightlinecolor]) {
					using (Pen p = new Pen(GridTool.FromPencilColor(g_.crightlinecolor), rc.Height / GridTool.LINERATE)) {
						p.StartCap = p.EndCap = System.Drawing.Drawing2D.LineCap.Square;
						float midy = rc.Top + rc.Height / 2.0f;
						g.DrawLine(p, rc.Left + rc.Width / 2.0f, midy, rc.Right, midy);
					}
				}
			}
		}
		/// <summary>
		/// Padding around the whole picture so the outer strips fit. Both border styles use the
		/// line thickness, doubled when twice_frame is on; for example, thick 3 with twice_frame
		/// gives 6 on every side and a Horizontal of 12.
		/// </summary>
		private Padding GetLineMargin(int thick)
		{
			if (d.border == OutputData.Border.Dot) {
				int t;
				if (d.twice_frame) t = thick * 2;
				else
					t = thick;
				return new Padding(t);
			}else {
				if (d.twice_frame) thick *= 2;
				return new Padding(thick);
			}
		}
		/// <summary>
		/// Returns false only when x is outside 0..Size.Width−1 and y is also outside
		/// 0..Size.Height.
		/// </summary>
		private bool IsOnOutputGrid(int x, int y)
		{
			if (x < 0 || x >= pg.Size.Width)
				if (y < 0 || y > pg.Size.Height)
					return false;
			return true;
		}
		#region デザイナでが自動生成したコード
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputForm));
			this.grpSize = new System.Windows.Forms.GroupBox();
			this.numImgPx = new System.Windows.Forms.NumericUpDown();
			this.lblPx = new System.Windows.Forms.Label();
			this.numGridSz = new System.Windows.Forms.NumericUpDown();
			this.lblScale1 = new System.Windows.Forms.Label();
			this.rdoFixGrid = new System.Windows.Forms.RadioButton();
			this.rdoFitImage = new System.Windows.Forms.RadioButton();
			this.grpBorder = new System.Windows.Forms.GroupBox();
			this.chkNoCross = new System.Windows.Forms.CheckBox();
			this.rdoBorderFrame = new System.Windows.Forms.RadioButton();
			this.rdoBorderMain = new System.Windows.Forms.RadioButton();
			this.lblThick = new System.Windows.Forms.Label();
			this.lblGrids = new System.Windows.Forms.Label();
			this.numGrids = new System.Windows.Forms.NumericUpDown();
			this.chkTwiceBlock = new System.Windows.Forms.CheckBox();
			this.chkTwiceFrame = new System.Windows.Forms.CheckBox();
			this.lblScale2 = new System.Windows.Forms.Label();
			this.numThick = new System.Windows.Forms.NumericUpDown();
			this.rdoBorderDot = new System.Windows.Forms.RadioButton();
			this.rdoBorderAll = new System.Windows.Forms.RadioButton();
			this.grpOutput = new System.Windows.Forms.GroupBox();
			this.btnLineUncheck = new System.Windows.Forms.Button();
			this.btnLineCheck = new System.Windows.Forms.Button();
			this.btnCharUncheck = new System.Windows.Forms.Button();
			this.btnCharCheck = new System.Windows.Forms.Button();
			this.lblLineColor = new System.Windows.Forms.Label();
			this.lblCharColor = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.lblTo = new System.Windows.Forms.Label();
			this.numUni2 = new System.Windows.Forms.NumericUpDown();
			this.numUni1 = new System.Windows.Forms.NumericUpDown();
			this.chkUnichar = new System.Windows.Forms.CheckBox();
			this.chkSymbol = new System.Windows.Forms.CheckBox();
			this.chkNumeric = new System.Windows.Forms.CheckBox();
			this.chkKatakana = new System.Windows.Forms.CheckBox();
			this.chkAlpha = new System.Windows.Forms.CheckBox();
			this.pgb = new System.Windows.Forms.ProgressBar();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnPage = new System.Windows.Forms.Button();
			this.printdlg = new System.Windows.Forms.PrintDialog();
			this.pdoc = new System.Drawing.Printing.PrintDocument();
			this.pagedlg = new System.Windows.Forms.PageSetupDialog();
			this.grpCharSize = new System.Windows.Forms.GroupBox();
			this.rdoCharMedium = new System.Windows.Forms.RadioButton();
			this.rdoCharSmall = new System.Windows.Forms.RadioButton();
			this.rdoCharBig = new System.Windows.Forms.RadioButton();
			this.lblMsg = new System.Windows.Forms.Label();
			this.btnPreview = new System.Windows.Forms.Button();
			this.preview = new System.Windows.Forms.PrintPreviewDialog();
			this.chkPrintGuide = new System.Windows.Forms.CheckBox();
			this.grpSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numImgPx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numGridSz)).BeginInit();
			this.grpBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numGrids)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numThick)).BeginInit();
			this.grpOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numUni2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numUni1)).BeginInit();
			this.grpCharSize.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpSize
			// 
			resources.ApplyResources(this.grpSize, "grpSize");
			this.grpSize.Controls.Add(this.numImgPx);
			this.grpSize.Controls.Add(this.lblPx);
			this.grpSize.Controls.Add(this.numGridSz);
			this.grpSize.Controls.Add(this.lblScale1);
			this.grpSize.Controls.Add(this.rdoFixGrid);
			this.grpSize.Controls.Add(this.rdoFitImage);
			this.grpSize.Name = "grpSize";
			this.grpSize.TabStop = false;
			// 
			// numImgPx
			// 
			resources.ApplyResources(this.numImgPx, "numImgPx");
			this.numImgPx.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
			this.numImgPx.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numImgPx.Name = "numImgPx";
			this.numImgPx.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
			// 
			// lblPx
			// 
			resources.ApplyResources(this.lblPx, "lblPx");
			this.lblPx.Name = "lblPx";
			// 
			// numGridSz
			// 
			resources.ApplyResources(this.numGridSz, "numGridSz");
			this.numGridSz.DecimalPlaces = 2;
			this.numGridSz.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            65536});
			this.numGridSz.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
			this.numGridSz.Name = "numGridSz";
			this.numGridSz.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			// 
			// lblScale1
			// 
			resources.ApplyResources(this.lblScale1, "lblScale1");
			this.lblScale1.Name = "lblScale1";
			// 
			// rdoFixGrid
			// 
			resources.ApplyResources(this.rdoFixGrid, "rdoFixGrid");
			this.rdoFixGrid.Name = "rdoFixGrid";
			this.rdoFixGrid.UseVisualStyleBackColor = true;
			// 
			// rdoFitImage
			// 
			resources.ApplyResources(this.rdoFitImage, "rdoFitImage");
			this.rdoFitImage.Checked = true;
			this.rdoFitImage.Name = "rdoFitImage";
			this.rdoFitImage.TabStop = true;
			this.rdoFitImage.UseVisualStyleBackColor = true;
			// 
			// grpBorder
			// 
			resources.ApplyResources(this.grpBorder, "grpBorder");
			this.grpBorder.Controls.Add(this.chkNoCross);
			this.grpBorder.Controls.Add(this.rdoBorderFrame);
			this.grpBorder.Controls.Add(this.rdoBorderMain);
			this.grpBorder.Controls.Add(this.lblThick);
			this.grpBorder.Controls.Add(this.lblGrids);
			this.grpBorder.Controls.Add(this.numGrids);
			this.grpBorder.Controls.Add(this.chkTwiceBlock);
			this.grpBorder.Controls.Add(this.chkTwiceFrame);
			this.grpBorder.Controls.Add(this.lblScale2);
			this.grpBorder.Controls.Add(this.numThick);
			this.grpBorder.Controls.Add(this.rdoBorderDot);
			this.grpBorder.Controls.Add(this.rdoBorderAll);
			this.grpBorder.Name = "grpBorder";
			this.grpBorder.TabStop = false;
			// 
			// chkNoCross
			// 
			resources.ApplyResources(this.chkNoCross, "chkNoCross");
			this.chkNoCross.Name = "chkNoCross";
			this.chkNoCross.UseVisualStyleBackColor = true;
			// 
			// rdoBorderFrame
			// 
			resources.ApplyResources(this.rdoBorderFrame, "rdoBorderFrame");
			this.rdoBorderFrame.Name = "rdoBorderFrame";
			this.rdoBorderFrame.UseVisualStyleBackColor = true;
			// 
			// rdoBorderMain
			// 
			resources.ApplyResources(this.rdoBorderMain, "rdoBorderMain");
			this.rdoBorderMain.Name = "rdoBorderMain";
			this.rdoBorderMain.UseVisualStyleBackColor = true;
			// 
			// lblThick
			// 
			resources.ApplyResources(this.lblThick, "lblThick");
			this.lblThick.Name = "lblThick";
			// 
			// lblGrids
			// 
			resources.ApplyResources(this.lblGrids, "lblGrids");
			this.lblGrids.Name = "lblGrids";
			// 
			// numGrids
			// 
			resources.ApplyResources(this.numGrids, "numGrids");
			this.numGrids.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numGrids.Name = "numGrids";
			this.numGrids.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// chkTwiceBlock
			// 
			resources.ApplyResources(this.chkTwiceBlock, "chkTwiceBlock");
			this.chkTwiceBlock.Name = "chkTwiceBlock";
			this.chkTwiceBlock.UseVisualStyleBackColor = true;
			// 
			// chkTwiceFrame
			// 
			resources.ApplyResources(this.chkTwiceFrame, "chkTwiceFrame");
			this.chkTwiceFrame.Name = "chkTwiceFrame";
			this.chkTwiceFrame.UseVisualStyleBackColor = true;
			// 
			// lblScale2
			// 
			resources.ApplyResources(this.lblScale2, "lblScale2");
			this.lblScale2.Name = "lblScale2";
			// 
			// numThick
			// 
			resources.ApplyResources(this.numThick, "numThick");
			this.numThick.DecimalPlaces = 2;
			this.numThick.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.numThick.Name = "numThick";
			this.numThick.Value = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			// 
			// rdoBorderDot
			// 
			resources.ApplyResources(this.rdoBorderDot, "rdoBorderDot");
			this.rdoBorderDot.Name = "rdoBorderDot";
			this.rdoBorderDot.UseVisualStyleBackColor = true;
			// 
			// rdoBorderAll
			// 
			resources.ApplyResources(this.rdoBorderAll, "rdoBorderAll");
			this.rdoBorderAll.Checked = true;
			this.rdoBorderAll.Name = "rdoBorderAll";
			this.rdoBorderAll.TabStop = true;
			this.rdoBorderAll.UseVisualStyleBackColor = true;
			// 
			// grpOutput
			// 
			resources.ApplyResources(this.grpOutput, "grpOutput");
			this.grpOutput.Controls.Add(this.btnLineUncheck);
			this.grpOutput.Controls.Add(this.btnLineCheck);
			this.grpOutput.Controls.Add(this.btnCharUncheck);
			this.grpOutput.Controls.Add(this.btnCharCheck);
			this.grpOutput.Controls.Add(this.lblLineColor);
			this.grpOutput.Controls.Add(this.lblCharColor);
			this.grpOutput.Controls.Add(this.label8);
			this.grpOutput.Controls.Add(this.label7);
			this.grpOutput.Controls.Add(this.lblTo);
			this.grpOutput.Controls.Add(this.numUni2);
			this.grpOutput.Controls.Add(this.numUni1);
			this.grpOutput.Controls.Add(this.chkUnichar);
			this.grpOutput.Controls.Add(this.chkSymbol);
			this.grpOutput.Controls.Add(this.chkNumeric);
			this.grpOutput.Controls.Add(this.chkKatakana);
			this.grpOutput.Controls.Add(this.chkAlpha);
			this.grpOutput.Name = "grpOutput";
			this.grpOutput.TabStop = false;
			// 
			// btnLineUncheck
			// 
			resources.ApplyResources(this.btnLineUncheck, "btnLineUncheck");
			this.btnLineUncheck.Image = global::PzlPaint.Properties.Resources.uncheck;
			this.btnLineUncheck.Name = "btnLineUncheck";
			this.btnLineUncheck.UseVisualStyleBackColor = true;
			this.btnLineUncheck.Click += new System.EventHandler(this.OnClickOnAllUncheck);
			// 
			// btnLineCheck
			// 
			resources.ApplyResources(this.btnLineCheck, "btnLineCheck");
			this.btnLineCheck.Image = global::PzlPaint.Properties.Resources.check;
			this.btnLineCheck.Name = "btnLineCheck";
			this.btnLineCheck.UseVisualStyleBackColor = true;
			this.btnLineCheck.Click += new System.EventHandler(this.OnClickAllCheck);
			// 
			// btnCharUncheck
			// 
			resources.ApplyResources(this.btnCharUncheck, "btnCharUncheck");
			this.btnCharUncheck.Image = global::PzlPaint.Properties.Resources.uncheck;
			this.btnCharUncheck.Name = "btnCharUncheck";
			this.btnCharUncheck.UseVisualStyleBackColor = true;
			this.btnCharUncheck.Click += new System.EventHandler(this.OnClickOnAllUncheck);
			// 
			// btnCharCheck
			// 
			resources.ApplyResources(this.btnCharCheck, "btnCharCheck");
			this.btnCharCheck.Image = global::PzlPaint.Properties.Resources.check;
			this.btnCharCheck.Name = "btnCharCheck";
			this.btnCharCheck.UseVisualStyleBackColor = true;
			this.btnCharCheck.Click += new System.EventHandler(this.OnClickAllCheck);
			// 
			// lblLineColor
			// 
			resources.ApplyResources(this.lblLineColor, "lblLineColor");
			this.lblLineColor.Name = "lblLineColor";
			// 
			// lblCharColor
			// 
			resources.ApplyResources(this.lblCharColor, "lblCharColor");
			this.lblCharColor.Name = "lblCharColor";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label7.Name = "label7";
			// 
			// lblTo
			// 
			resources.ApplyResources(this.lblTo, "lblTo");
			this.lblTo.Name = "lblTo";
			// 
			// numUni2
			// 
			resources.ApplyResources(this.numUni2, "numUni2");
			this.numUni2.Hexadecimal = true;
			this.numUni2.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numUni2.Name = "numUni2";
			this.numUni2.Value = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numUni2.ValueChanged += new System.EventHandler(this.OnUniValChanged);
			// 
			// numUni1
			// 
			resources.ApplyResources(this.numUni1, "numUni1");
			this.numUni1.Hexadecimal = true;
			this.numUni1.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numUni1.Name = "numUni1";
			this.numUni1.ValueChanged += new System.EventHandler(this.OnUniValChanged);
			// 
			// chkUnichar
			// 
			resources.ApplyResources(this.chkUnichar, "chkUnichar");
			this.chkUnichar.Name = "chkUnichar";
			this.chkUnichar.UseVisualStyleBackColor = true;
			// 
			// chkSymbol
			// 
			resources.ApplyResources(this.chkSymbol, "chkSymbol");
			this.chkSymbol.Name = "chkSymbol";
			this.chkSymbol.UseVisualStyleBackColor = true;
			// 
			// chkNumeric
			// 
			resources.ApplyResources(this.chkNumeric, "chkNumeric");
			this.chkNumeric.Name = "chkNumeric";
			this.chkNumeric.UseVisualStyleBackColor = true;
			// 
			// chkKatakana
			// 
			resources.ApplyResources(this.chkKatakana, "chkKatakana");
			this.chkKatakana.Name = "chkKatakana";
			this.chkKatakana.UseVisualStyleBackColor = true;
			// 
			// chkAlpha
			// 
			resources.ApplyResources(this.chkAlpha, "chkAlpha");
			this.chkAlpha.Name = "chkAlpha";
			this.chkAlpha.UseVisualStyleBackColor = true;
			// 
			// pgb
			// 
			resources.ApplyResources(this.pgb, "pgb");
			this.pgb.Maximum = 1000;
			this.pgb.Name = "pgb";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OnClickOK);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnClickCancel);
			// 
			// btnPage
			// 
			resources.ApplyResources(this.btnPage, "btnPage");
			this.btnPage.Name = "btnPage";
			this.btnPage.UseVisualStyleBackColor = true;
			this.btnPage.Click += new System.EventHandler(this.OnClickPage);
			// 
			// printdlg
			// 
			this.printdlg.Document = this.pdoc;
			this.printdlg.UseEXDialog = true;
			// 
			// pdoc
			// 
			this.pdoc.DocumentName = "PuzzlePaint2";
			this.pdoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);
			this.pdoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
			// 
			// pagedlg
			// 
			this.pagedlg.Document = this.pdoc;
			// 
			// grpCharSize
			// 
			resources.ApplyResources(this.grpCharSize, "grpCharSize");
			this.grpCharSize.Controls.Add(this.rdoCharMedium);
			this.grpCharSize.Controls.Add(this.rdoCharSmall);
			this.grpCharSize.Controls.Add(this.rdoCharBig);
			this.grpCharSize.Name = "grpCharSize";
			this.grpCharSize.TabStop = false;
			// 
			// rdoCharMedium
			// 
			resources.ApplyResources(this.rdoCharMedium, "rdoCharMedium");
			this.rdoCharMedium.Checked = true;
			this.rdoCharMedium.Name = "rdoCharMedium";
			this.rdoCharMedium.TabStop = true;
			this.rdoCharMedium.UseVisualStyleBackColor = true;
			// 
			// rdoCharSmall
			// 
			resources.ApplyResources(this.rdoCharSmall, "rdoCharSmall");
			this.rdoCharSmall.Name = "rdoCharSmall";
			this.rdoCharSmall.UseVisualStyleBackColor = true;
			// 
			// rdoCharBig
			// 
			resources.ApplyResources(this.rdoCharBig, "rdoCharBig");
			this.rdoCharBig.Name = "rdoCharBig";
			this.rdoCharBig.UseVisualStyleBackColor = true;
			// 
			// lblMsg
			// 
			resources.ApplyResources(this.lblMsg, "lblMsg");
			this.lblMsg.Name = "lblMsg";
			// 
			// btnPreview
			// 
			resources.ApplyResources(this.btnPreview, "btnPreview");
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.UseVisualStyleBackColor = true;
			this.btnPreview.Click += new System.EventHandler(this.OnClickPrintPreview);
			// 
			// preview
			// 
			resources.ApplyResources(this.preview, "preview");
			this.preview.Document = this.pdoc;
			this.preview.Name = "preview";
			// 
			// chkPrintGuide
			// 
			resources.ApplyResources(this.chkPrintGuide, "chkPrintGuide");
			this.chkPrintGuide.Name = "chkPrintGuide";
			this.chkPrintGuide.UseVisualStyleBackColor = true;
			// 
			// OutputForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.chkPrintGuide);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.grpCharSize);
			this.Controls.Add(this.btnPage);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.pgb);
			this.Controls.Add(this.grpOutput);
			this.Controls.Add(this.grpBorder);
			this.Controls.Add(this.grpSize);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutputForm";
			this.ShowInTaskbar = false;
			this.grpSize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numImgPx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numGridSz)).EndInit();
			this.grpBorder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numGrids)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numThick)).EndInit();
			this.grpOutput.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numUni2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numUni1)).EndInit();
			this.grpCharSize.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.GroupBox grpSize;
		private System.Windows.Forms.Label lblScale1;
		private System.Windows.Forms.RadioButton rdoFixGrid;
		private System.Windows.Forms.RadioButton rdoFitImage;
		private System.Windows.Forms.NumericUpDown numImgPx;
		private System.Windows.Forms.Label lblPx;
		private System.Windows.Forms.NumericUpDown numGridSz;

		private System.Windows.Forms.GroupBox grpBorder;
		private System.Windows.Forms.Label lblThick;
		private System.Windows.Forms.Label lblGrids;
		private System.Windows.Forms.NumericUpDown numGrids;
		private System.Windows.Forms.CheckBox chkTwiceBlock;
		private System.Windows.Forms.CheckBox chkTwiceFrame;
		private System.Windows.Forms.Label lblScale2;
		private System.Windows.Forms.NumericUpDown numThick;
		private System.Windows.Forms.RadioButton rdoBorderDot;
		private System.Windows.Forms.RadioButton rdoBorderAll;

		private System.Windows.Forms.GroupBox grpOutput;
		private System.Windows.Forms.Label lblLineColor;
		private System.Windows.Forms.Label lblCharColor;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblTo;
		/// <summary>
		/// Both range spinners are hexadecimal from 0 to FFFF; OnUniValChanged keeps numUni1 ≤
		/// numUni2.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numUni2;
		private System.Windows.Forms.NumericUpDown numUni1;
		private System.Windows.Forms.CheckBox chkUnichar;
		private System.Windows.Forms.CheckBox chkSymbol;
		private System.Windows.Forms.CheckBox chkNumeric;
		private System.Windows.Forms.CheckBox chkKatakana;
		private System.Windows.Forms.CheckBox chkAlpha;

		/// <summary>
		/// Its Maximum is 1000, so progress values are in tenths of a percent.
		/// </summary>
		private System.Windows.Forms.ProgressBar pgb;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.Button btnCharUncheck;
		private System.Windows.Forms.Button btnCharCheck;
		private System.Windows.Forms.Button btnLineUncheck;
		private System.Windows.Forms.Button btnLineCheck;

		private System.Windows.Forms.Button btnPage;
		private System.Windows.Forms.PrintDialog printdlg;
		/// <summary>
		/// The print dialog, page setup and preview all share this document, so the printer, page
		/// settings and PrintPage drawing are the same for each.
		/// </summary>
		private System.Drawing.Printing.PrintDocument pdoc;
		private System.Windows.Forms.PageSetupDialog pagedlg;
		private System.Windows.Forms.RadioButton rdoBorderFrame;
		private System.Windows.Forms.RadioButton rdoBorderMain;
		private System.Windows.Forms.CheckBox chkNoCross;
		private System.Windows.Forms.GroupBox grpCharSize;
		private System.Windows.Forms.RadioButton rdoCharMedium;
		private System.Windows.Forms.RadioButton rdoCharSmall;
		private RadioButton rdoCharBig;
		private Label lblMsg;
		private Button btnPreview;
		private PrintPreviewDialog preview;
		private CheckBox chkPrintGuide;
		#endregion
	}
}
