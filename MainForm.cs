/*
 * Runs the puzzle editor's main window: an MDI container whose PuzzleForm children all draw one
 * shared PuzzleGrid, alongside five floating tool windows whose current choices it exposes as
 * properties. OnShown reads window layout, recent files, custom palette characters and a few flags
 * from a "Key : value" settings file, and OnClosing writes the same file back. Saving and loading
 * run on a BackgroundWorker behind a modal ProgressForm, whose Tag carries the file name in and
 * the result out; both workers show error prompts through Invoke, and the load worker also creates
 * windows that way. The binary puzzle format holds a signature, a version word, grid geometry,
 * trace images, cell numbers, each window's drawing history and a trailer of view settings.
 * Toolbar handlers switch tool, rotation, zoom and number style, and four generators derive cell
 * numbers from the active window's characters.
 */
using Microsoft.VisualBasic;
using PzlPaint;
using PzlPaint.SubForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#pragma warning disable CA1416 // Validate platform compatibility

namespace PzlPaint
{

    /// <summary>
    /// Every PuzzleForm it creates is built around the same pg instance, so grid geometry and
    /// numbers changed here show in all windows once they are refreshed.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Win32 message id that RedrawWindow sends to suspend or resume painting of this window.
        /// </summary>
        private const uint WM_SETREDRAW = 0x000b;

        PaletteForm pltform;
        GridForm gridform;
        ColorForm colorform;
        NumberForm numform;
        DictEditForm dictform;

        /// <summary>
        /// Single grid model passed to every PuzzleForm and to GridForm; loading, the New commands
        /// and the generators change it in place, then UpdatePuzzleForms or ResetPuzzleForms
        /// refreshes the windows.
        /// </summary>
        PuzzleGrid pg;
        PzlDictionary pzldic;

        /// <summary>
        /// Path of the current file, or null for data never saved or loaded; SaveFile asks for a
        /// path whenever it is null, and UpdateWindowTitle then shows a placeholder name.
        /// </summary>
        string filename;
        /// <summary>
        /// Most recent first, at most eight entries as kept by AppendRecentFile; written as
        /// RecentFile1, RecentFile2 and so on when the form closes.
        /// </summary>
        List<string> recentfiles;
        /// <summary>
        /// When true, OnClickNewScan skips its prompt before scanning over existing trace images;
        /// saved as NoScanMsg.
        /// </summary>
        bool dontshow_scan;

        /// <summary>
        /// While true, OnPuzzleFormSizeChanged ignores size changes, so tab button state is not
        /// recomputed in the middle of a window-state change; OnMdiButtonClick and
        /// PuzzleFormSizeLock set and clear it.
        /// </summary>
        bool pzlformsizelock;

        /// <summary>
        /// Worker of the most recent save; a new SaveFile cancels the previous one before replacing
        /// it.
        /// </summary>
        BackgroundWorker saveworker;

        /// <summary>
        /// Set from the index of the clicked tool button in OnCursorButtonClick and exposed through
        /// CursorType.
        /// </summary>
        CursorType cursortype;
        /// <summary>
        /// Set by OnRotateButtonClick and exposed through CharRotate.
        /// </summary>
        CharRotate crotate;


        /// <summary>
        /// Settings live in a fixed subfolder of the roaming application-data folder; OnClosing
        /// creates that folder before writing, and OnShown treats a missing file like any other
        /// read error.
        /// </summary>
        public string SettingPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + "RENVIZA Software" + Path.DirectorySeparatorChar + "PzlPaint2.dat";
            }
        }
        /// <summary>
        /// Setting this before the form loads makes OnLoad open that file.
        /// </summary>
        public string FilePath
        {
            set
            {
                filename = value;
            }
        }

        /// <summary>
        /// Mirrors the tsOverChar menu check, which OnShown restores from the ForbidFill settings
        /// line and OnClosing saves.
        /// </summary>
        public bool ForbidFill
        {
            get
            {
                return tsOverChar.Checked;
            }
        }

        public PuzzleGrid PuzzleGrid
        {
            get
            {
                return pg;
            }
        }

        public MainForm()
        {
            InitializeComponent();

            this.Icon = Properties.Resources.icon_main;

            filename = null;
            recentfiles = new List<string>();

            pzldic = new PzlDictionary();

            pg = new PuzzleGrid();

            // ZoomRate entries become percent labels, for example 0.25 becomes "25%"; index 4 is
            // the 1.0 entry, so windows start at 100%. The list must be filled before AppendWindow
            // because CreatePuzzleForm copies SelectedIndex into each new window.
            foreach (float z in MainForm.ZoomRate)
            {
                tcZoomRate.Items.Add(string.Format("{0:g}%", 100f * z));
            }
            tcZoomRate.SelectedIndex = 4;

            // The first puzzle window is created here, before the tool windows below exist.
            AppendWindow();

            // GridForm and DictEditForm receive the shared grid and dictionary; GridForm's
            // ValueChanged event pushes edited dimensions back into pg.
            colorform = new ColorForm(toolWinColor);
            pltform = new PaletteForm(toolWinPalette);
            gridform = new GridForm(pg, toolWinGrid);
            numform = new NumberForm(toolWinNumber);
            dictform = new DictEditForm(pzldic, toolWinDict);
            gridform.ValueChanged += OnGridFormValueChanged;

            UpdateWindowTitle();

            // Removes the first two toolbar items, which InitializeComponent adds as tbBuy and
            // toolStripSeparator11; their handlers stay wired but the items are no longer shown.
            tool.Items.RemoveAt(0);
            tool.Items.RemoveAt(0);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Default positions are applied first so any window the settings file does not name
            // still has a sensible place.
            ResetWindowsPosition(false);

            List<RecentFileData> list = new List<RecentFileData>();
            FormWindowState customState = FormWindowState.Normal;

            FileStream fstream = null;
            try
            {
                fstream = new FileStream(this.SettingPath, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fstream);
                string buff;

                while ((buff = sr.ReadLine()) != null)
                {
                    // Each line is split at its first colon only, so a value that holds its own
                    // colon survives; for example "RecentFile2 : C:\a.pzl" gives key "recentfile2"
                    // and value "C:\a.pzl". A line with no colon makes Substring throw, which ends
                    // reading in the catch below.
                    int sep = buff.IndexOf(':');
                    string[] items = { buff.Substring(0, sep).Trim(), buff.Substring(sep + 1).Trim() };
                    var key = items[0].ToLower();

                    if (key == "mainform")
                    {
                        // SetWinState may maximize the main window; customState keeps that state
                        // so it can be applied again after the other windows are placed.
                        SetWinState(this, items[1]);
                        customState = this.WindowState;
                    }
                    else if (key == "paletteform")
                    {
                        SetWinState(pltform, items[1]);
                    }
                    else if (key == "dictionaryform")
                    {
                        SetWinState(dictform, items[1]);
                    }
                    else if (key == "colorform")
                    {
                        SetWinState(colorform, items[1]);
                    }
                    else if (key == "numberform")
                    {
                        SetWinState(numform, items[1]);
                    }
                    else if (key == "gridform")
                    {
                        SetWinState(gridform, items[1]);
                    }
                    else if (key == "customchar")
                    {
                        var nums = items[1].Split(',');
                        // Value is page, x, y and the character code in hexadecimal, the format
                        // OnClosing writes.
                        pltform.SetCustomChar(int.Parse(nums[0]), int.Parse(nums[1]), int.Parse(nums[2]), (char)Convert.ToInt32(nums[3], 16));
                    }
                    else if (key.StartsWith("recentfile"))
                    {
                        // "recentfile" has ten characters, so the rest of the key is the slot
                        // number; "recentfile3" yields 3.
                        int pos = int.Parse(key.Substring(10));
                        RecentFileData rdata = new RecentFileData(pos, items[1]);
                        // With the entry as its own comparer, BinarySearch returns the complement
                        // of the insertion point when the slot is absent, so ~ yields the index
                        // that keeps the list sorted by slot whatever order the lines come in. A
                        // repeated slot returns a non-negative index whose complement is negative,
                        // Insert throws, and the catch below takes over.
                        list.Insert(~list.BinarySearch(rdata, rdata), rdata);
                    }
                    else if (key == "registkey")
                    {
                        RegForm.RegistKey = items[1];
                    }
                    else if (key == "forbidfill")
                    {
                        // An unparsable value falls back to false instead of throwing.
                        if (!bool.TryParse(items[1], out bool b))
                            b = false;
                        tsOverChar.Checked = b;
                    }
                    else if (key == "noscanmsg")
                    {
                        if (!bool.TryParse(items[1], out dontshow_scan))
                            dontshow_scan = false;
                    }
                }

                // Recent files are copied only after the whole file has been read, so an error on
                // any line leaves the list empty.
                foreach (RecentFileData rdata in list)
                    recentfiles.Add(rdata.path);
            }
            catch (Exception)
            {
                // Any failure, such as a missing file, a malformed line or a bad number, stops
                // reading and lays the windows out afresh with four tool windows shown; settings
                // applied before the failure stay applied.
                ResetWindowsPosition(true);
            }
            finally
            {
                if (fstream != null)
                    fstream.Close();
            }

            // Reapplies the main window state read from the file, or Normal when no MainForm line
            // was read.
            this.WindowState = customState;

            // If RegForm.IsRegisted returns false, the RegForm dialog is shown and any result
            // other than OK ends the application.
            if (!RegForm.IsRegisted())
            {
                RegForm rf = new RegForm();
                if (rf.ShowDialog() != DialogResult.OK)
                    Application.Exit();
            }
        }

        /// <summary>
        /// param is "flag,left,top,width,height" as written by GetWinStateAsText. For the main form
        /// the flag means maximized and the bounds are its restored size; for a tool window it
        /// means visible. "True,10,20,300,200" on the palette places it at (10,20), sizes it
        /// 300×200 and shows it.
        /// </summary>
        void SetWinState(Form form, string param)
        {
            var nums = param.Split(',');
            bool ismaximized = bool.Parse(nums[0]);
            form.Bounds = new Rectangle(int.Parse(nums[1]), int.Parse(nums[2]), int.Parse(nums[3]), int.Parse(nums[4]));
            if (form is MainForm)
            {
                if (ismaximized)
                    form.WindowState = FormWindowState.Maximized;
            }
            else
                form.Visible = ismaximized;
        }

        /// <summary>
        /// Centres the main window in the working area, stacks the palette, dictionary and colour
        /// windows upward from its bottom-right corner with 5-pixel gaps, and puts the number and
        /// grid windows down its left edge below caption, toolbar and tab strip. showalltool shows
        /// four of the windows; gridform keeps its current visibility.
        /// </summary>
        void ResetWindowsPosition(bool showalltool)
        {
            Rectangle r;
            Rectangle workingRect = SystemInformation.WorkingArea;
            r = new Rectangle((workingRect.Width - this.Width) / 2, (SystemInformation.WorkingArea.Height - this.Height) / 2, this.Width, this.Height);
            this.Bounds = r;
            pltform.Location = new Point(r.Right - pltform.Width, r.Bottom - pltform.Height);
            dictform.Location = new Point(r.Right - dictform.Width, pltform.Top - dictform.Height - 5);
            colorform.Location = new Point(r.Right - colorform.Width, dictform.Top - colorform.Height - 5);
            numform.Location = new Point(r.Left, r.Top + SystemInformation.CaptionHeight + this.tool.Height + mditab.Height + 5);
            gridform.Location = new Point(r.Left, numform.Bottom + 5);
            if (showalltool)
                pltform.Visible = dictform.Visible = colorform.Visible = numform.Visible = true;
        }

        /// <summary>
        /// Produces the line SetWinState reads back. A maximized main form is switched to Normal
        /// first so Left, Top, Width and Height record the restored bounds rather than the
        /// screen-filling ones; this changes the window state while the form is closing.
        /// </summary>
        string GetWinStateAsText(string name, Form form)
        {
            bool ismaximized = form.Visible;
            if (form is MainForm)
            {
                if (form.WindowState == FormWindowState.Maximized)
                {
                    ismaximized = true;
                    form.WindowState = FormWindowState.Normal;
                }
                else
                    ismaximized = false;
            }

            return string.Format("{0} : {1},{2},{3},{4},{5}", name, ismaximized, form.Left, form.Top, form.Width, form.Height);
        }

        // ディクショナリー
        public PzlDictionary PuzzleDictionary
        {
            get
            {
                return pzldic;
            }
        }

        /// <summary>
        /// Forwarded from the dictionary window; OnWorkSaveFile writes the same two values into the
        /// file trailer.
        /// </summary>
        public bool NumcroDicMode
        {
            get
            {
                return dictform.NumcroMode;
            }
        }
        public List<int> SelectedDicID
        {
            get
            {
                return dictform.SelectedDicID;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Tab buttons and the palette menu check are synced with the state set up in the
            // constructor.
            this.mditab.UpdateButtonState(this.ActiveMdiChild);
            toolWinPalette.Checked = pltform.Visible;

            // Called with the grid's current type so its menu item is checked and its image shown
            // from the start.
            SetNumberType(pg.NumberType);
            // A path given through FilePath before loading is opened here.
            if (filename != null)
                LoadFile(filename);
        }

        // *** フォーム 関連メソッド

        private void OnGridFormValueChanged(Size size, SizeF gridsize, Padding margin)
        {
            // The grid window's edits replace size, cell size and margin of the shared grid; every
            // puzzle window then reloads from it.
            pg.Size = size;
            pg.GridSize = gridsize;
            pg.Margin = margin;
            UpdatePuzzleForms();
        }

        void OnMdiButtonClick(CaptionButton type)
        {
            // Lock stays on for the whole change so size events raised by minimize, restore or
            // close do not update the tab buttons half way.
            pzlformsizelock = true;
            Form f = this.ActiveMdiChild;
            if (type == CaptionButton.Minimize)
            {
                if (f != null)
                    f.WindowState = FormWindowState.Minimized;
            }
            else if (type == CaptionButton.Restore)
            {
                if (f != null)
                    f.WindowState = FormWindowState.Normal;
            }
            else if (type == CaptionButton.Close && this.MdiChildren.Length > 1)
            {
                if (f != null)
                    f.Close();
                f = this.ActiveMdiChild;
            }

            mditab.UpdateButtonState(f);
            pzlformsizelock = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // CheckDirtyFile returning true means the user cancelled or the save failed, so
            // closing is cancelled and no settings are written.
            if (CheckDirtyFile())
            {
                e.Cancel = true;
                return;
            }

            // ウィンドウ状態保存
            string settingfile = this.SettingPath;
            // FileMode.Create below rewrites the file from scratch; write errors are swallowed by
            // the empty catch so the application still closes.
            Directory.CreateDirectory(Path.GetDirectoryName(settingfile));
            FileStream fstream = null;
            try
            {
                fstream = new FileStream(settingfile, FileMode.Create, FileAccess.Write);
                StreamWriter bw = new StreamWriter(fstream);
                // The RegistKey line is written only when RegForm reports registration.
                if (RegForm.IsRegisted())
                    bw.WriteLine("RegistKey : " + RegForm.RegistKey);
                bw.WriteLine(GetWinStateAsText("MainForm", this));
                bw.WriteLine(GetWinStateAsText("PaletteForm", pltform));
                bw.WriteLine(GetWinStateAsText("DictionaryForm", dictform));
                bw.WriteLine(GetWinStateAsText("ColorForm", colorform));
                bw.WriteLine(GetWinStateAsText("NumberForm", numform));
                bw.WriteLine(GetWinStateAsText("GridForm", gridform));

                int ch;
                // One CustomChar line per palette slot whose code is above zero, in hexadecimal;
                // page 0, x 2, y 3 holding 0x41 gives "CustomChar : 0,2,3,41".
                for (int page = 0; page < PaletteForm.cpage_count; page++)
                {
                    for (int x = 0; x < PaletteForm.chars_x; x++)
                    {
                        for (int y = 0; y < PaletteForm.chars_y; y++)
                        {
                            ch = pltform.GetCustomChar(page, x, y);
                            if (ch > 0)
                                bw.WriteLine(string.Format("CustomChar : {0},{1},{2},{3:X}", page, x, y, ch));
                        }
                    }
                }

                // Slots are numbered from 1 in list order, so OnShown rebuilds the list in the
                // same most-recent-first order.
                int ipos = 1;
                foreach (var s in recentfiles)
                    bw.WriteLine(string.Format("RecentFile{0} : {1}", ipos++, s));

                bw.WriteLine(string.Format("ForbidFill : {0}", tsOverChar.Checked));
                bw.WriteLine(string.Format("NoScanMsg : {0}", dontshow_scan));

                bw.Flush();
            }
            catch (Exception)
            { }
            finally
            {
                if (fstream != null)
                    fstream.Close();
            }
        }

        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);
            mditab.UpdateButtonState(ActiveMdiChild);
            PuzzleForm p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
            {
                // Setting SelectedIndex raises OnZoomRateChanged, which writes the same index back
                // to this window and updates the zoom buttons.
                this.tcZoomRate.SelectedIndex = p.ZoomRate;
                UpdateUndoRedo();
            }
        }

        /// <summary>
        /// Leaves both buttons unchanged when the active child is not a PuzzleForm.
        /// </summary>
        public void UpdateUndoRedo()
        {
            PuzzleForm p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
            {
                this.tbUndo.Enabled = p.CanUndo;
                this.tbRedo.Enabled = p.CanRedo;
            }
        }

        public bool PuzzleFormSizeLock
        {
            set
            {
                pzlformsizelock = value;
            }
        }

        void OnPuzzleFormSizeChanged(object sender, EventArgs e)
        {
            if (pzlformsizelock)
                return;

            // Only PuzzleForms subscribe to this handler, in CreatePuzzleForm, so the cast holds.
            PuzzleForm pf = (PuzzleForm)sender;
            mditab.UpdateButtonState(pf);
        }


        public PuzzleForm CreatePuzzleForm()
        {
            // Title counts current puzzle windows plus one: with two open the new one is
            // "Puzzle3". After Puzzle1 of Puzzle1 and Puzzle2 closes, the next title is again
            // "Puzzle2".
            int exists_pzls = 0;
            foreach (var f in this.MdiChildren)
                if (f is PuzzleForm)
                    exists_pzls++;
            exists_pzls++;
            return CreatePuzzleForm("Puzzle" + exists_pzls);
        }

        public PuzzleForm CreatePuzzleForm(string title)
        {
            // Every window shares pg; a new window starts maximized when the active one is, and
            // takes the current zoom index.
            var form = new PuzzleForm(pg);
            form.SizeChanged += OnPuzzleFormSizeChanged;
            if (this.ActiveMdiChild != null && this.ActiveMdiChild.WindowState == FormWindowState.Maximized)
                form.WindowState = FormWindowState.Maximized;
            form.ZoomRate = this.tcZoomRate.SelectedIndex;
            form.MdiParent = this;
            form.Text = title;
            // The window is shown before its tab is added, so the tab strip sees a live form.
            form.Show();
            mditab.AppendTab(form);
            return form;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // WM_ACTIVATEAPP is passed on as WM_NCACTIVATE with its own wParam, so a switch
                // between applications arrives as a caption-activation message.
                case 0x001C:            // WM_ACTIVATEAPP
                    m.Msg = 0x0086;     // WM_NCACTIVATE
                    break;

                case 0x0086:            // WM_NCACTIVATE
                    // wParam 1 asks for the caption to be drawn as active, which keeps the main
                    // title bar active while focus sits in a tool window.
                    m.WParam = (IntPtr)1;
                    break;
            }
            base.WndProc(ref m);
        }

        void UpdatePuzzleForms()
        {
            // Each PuzzleForm reloads from pg; other MDI children are skipped.
            foreach (var f in MdiChildren)
            {
                PuzzleForm pf = f as PuzzleForm;
                if (pf != null)
                    pf.UpdatePuzzleData();
            }
        }

        void ResetPuzzleForms()
        {
            var wstate = FormWindowState.Normal;
            // The foreach walks the array MdiChildren returned at that moment; the outer loop
            // repeats until no child remains. Puzzle windows close without the save prompt, and a
            // maximized child makes the replacement window maximized.
            while (this.MdiChildren.Length > 0)
            {
                foreach (var f in this.MdiChildren)
                {
                    if (f.WindowState == FormWindowState.Maximized)
                        wstate = FormWindowState.Maximized;

                    if (f is PuzzleForm)
                        ((PuzzleForm)f).CloseWithoutConfirm();
                    else
                        f.Close();
                    f.Dispose();
                }
                mditab.ResetTabs();
            }

            // One fresh window replaces them, the grid window's numbers are refreshed and the file
            // name is cleared so the next save asks for a path.
            PuzzleForm pf = CreatePuzzleForm();
            pf.WindowState = wstate;

            this.gridform.UpdateNumbers();
            filename = null;
            UpdateWindowTitle();
        }

        bool IsDirty
        {
            get
            {
                // True as soon as any puzzle window reports unsaved changes.
                foreach (var f in this.MdiChildren)
                {
                    var p = f as PuzzleForm;
                    if (p != null && p.IsDirty)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when the caller should stop: Cancel, or Yes followed by a save that fails
        /// or is cancelled. No, a successful save, or no unsaved changes returns false.
        /// </summary>
        bool CheckDirtyFile()
        {
            if (this.IsDirty)
            {
                var dret = MessageBox.Show(PzlPaint.Properties.Resources.str_SaveFileMsg, PzlPaint.Properties.Resources.str_Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dret == DialogResult.Cancel)
                    return true;
                if (dret == DialogResult.Yes && SaveFile(false) == false)
                    return true;
            }
            return false;
        }

        private void ClearDirty()
        {
            foreach (var f in this.MdiChildren)
            {
                var p = f as PuzzleForm;
                if (p != null)
                    p.ClearDirty();
            }
        }

        /// <summary>
        /// Packs a float into 16 bits: integer part shifted left 7, hundredths in the low 7 bits.
        /// 30.5 gives (30 &lt;&lt; 7) | 50 = 3890. Only 9 bits remain for the integer part, so
        /// values up to 511 keep it intact.
        /// </summary>
        ushort FloatToFixInt(float f)
        {
            ushort intn = (ushort)f;
            ushort flon = (ushort)((f - intn) * 100);
            return (ushort)((intn << 7) | flon);
        }

        /// <summary>
        /// Bit 15 flags a fractional part and the low bits hold the integer part, so 3.5 becomes
        /// 0x8003 and 4 becomes 0x0004. ReadLinePos turns the flag into +0.5, so whole and half
        /// values round-trip exactly.
        /// </summary>
        ushort WriteLinePos(float f)
        {
            byte n = (f == (int)f) ? (byte)0 : (byte)1;
            return (ushort)((n << 15) | (ushort)f);
        }

        void WriteLinePos(BinaryWriter bw, PointF pt)
        {
            bw.Write(WriteLinePos(pt.X));
            bw.Write(WriteLinePos(pt.Y));
        }

        private void OnWorkSaveFile(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; e.Argument is the ProgressForm, whose Tag holds the
            // target path on entry and the bool result on exit.
            BackgroundWorker worker = (BackgroundWorker)sender;
            ProgressForm pform = (ProgressForm)e.Argument;
            string filename = (string)pform.Tag;
            pform.Tag = false;  // a cancelled save returns before the result is set below

            bool retry = true;
            bool saved = false;
            // Each pass rewrites the file from the start; on an error the user picks Retry for
            // another pass or Cancel to stop with saved false.
            while (retry)
            {
                FileStream fstream = null;
                try
                {
                    fstream = new FileStream(filename, FileMode.Create, FileAccess.Write);
                    BinaryWriter bw = new BinaryWriter(fstream);
                    // シグネチャ
                    bw.Write(Encoding.ASCII.GetBytes("PzlPaint"));
                    // パズルデータバージョン(2)
                    bw.Write((ushort)0x0201);

                    // パズルグリッド設定保存(2+1+18)
                    bw.Write((ushort)pg.Size.Width);
                    // Geometry block follows the signature and version word: cell counts, cell
                    // width and height in FloatToFixInt form, then margins left, top, right,
                    // bottom, each as an unsigned 16-bit value.
                    bw.Write((ushort)pg.Size.Height);
                    bw.Write(FloatToFixInt(pg.GridSize.Width));
                    bw.Write(FloatToFixInt(pg.GridSize.Height));
                    bw.Write((ushort)pg.Margin.Left);
                    bw.Write((ushort)pg.Margin.Top);
                    bw.Write((ushort)pg.Margin.Right);
                    bw.Write((ushort)pg.Margin.Bottom);

                    // トレース画像保存
                    int n = Math.Min(pg.TraceImages.Count, 255);
                    bw.Write((byte)n);
                    foreach (var ti in pg.TraceImages)
                    {
                        bw.Write((ushort)ti.pos.X);
                        bw.Write((ushort)ti.pos.Y);
                        // Each image is encoded as PNG in memory so its length is known before its
                        // bytes are written.
                        MemoryStream mstr = new MemoryStream();
                        ti.image.Save(mstr, ImageFormat.Png);
                        bw.Write((uint)mstr.Length);
                        bw.Write(mstr.ToArray());
                        n--;
                        if (n == 0)
                            break;
                    }

                    bw.Write((byte)pg.NumberType);

                    // Number block: a zero count goes in first, then one 9-byte record per
                    // numbered cell (x, y, a, b, colour); afterwards the stream seeks back to put
                    // the real count over the zero and then returns to the end.
                    long pos = fstream.Position;
                    int itemsCount = 0;
                    bw.Write(0);       // ダミー       数字保存
                    for (int y = 0; y < pg.AllSize.Height; y++)
                    {
                        // Checked once per row; returning here skips the rest of the file and the
                        // result in pform.Tag stays false.
                        if (worker.CancellationPending)
                            return;

                        for (int x = 0; x < pg.AllSize.Width; x++)
                        {
                            var sqnum = pg.GetNumber(x, y);
                            if (sqnum == null)
                                continue;
                            bw.Write((ushort)x);
                            bw.Write((ushort)y);
                            bw.Write((short)sqnum.a);
                            bw.Write((short)sqnum.b);
                            bw.Write((byte)sqnum.color);
                            itemsCount++;
                        }
                    }
                    long pos2 = fstream.Position;
                    fstream.Seek(pos, SeekOrigin.Begin);
                    bw.Write(itemsCount);     // 数字データ数
                    fstream.Seek(pos2, SeekOrigin.Begin);

                    // Total history entries over all windows, written before the windows so the
                    // reader knows the full count; it is also the progress denominator.
                    int allcnt = 0;
                    foreach (var f in this.MdiChildren)
                        if (f is PuzzleForm)
                            allcnt += ((PuzzleForm)f).GetListData().Count;

                    bw.Write(allcnt);

                    int nowcnt = 0;
                    foreach (var f in this.MdiChildren)
                    {
                        if (f is PuzzleForm)
                        {
                            var pf = (PuzzleForm)f;
                            // Per window: title and memo as BinaryWriter length-prefixed strings,
                            // entry count, then the entries.
                            bw.Write(pf.Text);
                            bw.Write(pf.Memo);
                            var list = pf.GetListData();
                            bw.Write(list.Count);  // 数字データ数
                            foreach (var d in list)
                            {
                                if (worker.CancellationPending)
                                    return;

                                // Each record is a type byte, a 16-bit payload length and the
                                // payload; the length lets a reader skip types it does not know.
                                // An entry of none of the four types writes nothing but is still
                                // in list.Count; the loader treats entry 0 as such a sentinel and
                                // rebuilds it.
                                if (d is StampGridData)
                                {
                                    // タイプ CharPos 個数 StartPos EndPos 文字 色 方向
                                    var sdat = (StampGridData)d;
                                    bw.Write((byte)1);
                                    // 12 = four 16-bit coordinates (8) + character (2) + colour
                                    // and rotation bytes (2).
                                    bw.Write((ushort)12);
                                    bw.Write((short)sdat.spt.X); bw.Write((short)sdat.spt.Y);
                                    bw.Write((short)sdat.ept.X); bw.Write((short)sdat.ept.Y);
                                    bw.Write((ushort)sdat.c);
                                    bw.Write((byte)sdat.color);
                                    bw.Write((byte)sdat.rotate);
                                }
                                else if (d is KeywordGridData)
                                {
                                    // タイプ CharPos サイズ テキスト長 テキスト StartPos 色 方向
                                    var sdat = (KeywordGridData)d;
                                    byte[] bytes = Encoding.Unicode.GetBytes(sdat.text);
                                    bw.Write((byte)2);
                                    // Length covers start point (4), text byte count (2) and
                                    // colour and rotation (2) plus the UTF-16 text; three
                                    // characters add 6 bytes, giving 14.
                                    bw.Write((ushort)(8 + bytes.Length));
                                    bw.Write((short)sdat.spt.X); bw.Write((short)sdat.spt.Y);
                                    bw.Write((ushort)bytes.Length);
                                    bw.Write(bytes);
                                    bw.Write((byte)sdat.color);
                                    bw.Write((byte)sdat.rotate);
                                }
                                else if (d is LineGridData)
                                {
                                    // タイプ LinePos(f字⇔2) サイズ StartPos EndPos 色
                                    var sdat = (LineGridData)d;
                                    bw.Write((byte)3);
                                    // 9 = four packed coordinates of 2 bytes each (8) + colour
                                    // (1).
                                    bw.Write((ushort)9);

                                    WriteLinePos(bw, sdat.spt);
                                    WriteLinePos(bw, sdat.ept);
                                    bw.Write((byte)sdat.color);
                                }
                                else if (d is FillCharGridData)
                                {
                                    // タイプ 塗りつぶしCharGrid(f字⇔4) サイズ 数字 文字 色 方向
                                    var sdat = (FillCharGridData)d;
                                    bw.Write((byte)4);
                                    // 6 = number (2, read back as UInt16) + character (2) + colour
                                    // and rotation (2).
                                    bw.Write((ushort)6);
                                    bw.Write(sdat.number);
                                    bw.Write((ushort)sdat.c);
                                    bw.Write((byte)sdat.color);
                                    bw.Write((byte)sdat.rotate);
                                }
                                nowcnt++;
                                // Progress is reported every 100 entries on a 0..1000 scale: entry
                                // 300 of 1200 reports 250.
                                if (nowcnt % 100 == 0)
                                    pform.SetProgress(1000 * nowcnt / allcnt);
                            }
                        }
                    }

                    // Trailer, read only when the version's low nibble is at least 1: navi, grid
                    // and guide flags, character size code, dictionary ids, numcro mode.
                    bw.Write((byte)(this.tbShowNavi.Checked ? 1 : 0));
                    bw.Write((byte)(this.tbShowGrid.Checked ? 1 : 0));
                    bw.Write((byte)(this.tbShowGuide.Checked ? 1 : 0));
                    // Size codes are 3 large, 1 small, 0 hidden and 2 medium; LoadFile maps them
                    // back to the same menu items.
                    byte size;
                    if (toolCharLarge.Checked)
                        size = 3;
                    else if (toolCharSmall.Checked)
                        size = 1;
                    else if (toolCharHide.Checked)
                        size = 0;
                    else
                        size = 2;

                    bw.Write(size);

                    var ids = dictform.SelectedDicID;
                    bw.Write((ushort)ids.Count);
                    foreach (var id in ids)
                        bw.Write((ushort)id);

                    bw.Write((byte)(dictform.NumcroMode ? 1 : 0));

                    saved = true;
                    retry = false;
                }
                catch (ThreadAbortException)
                {
                    // スレッドが中止された（保存をキャンセルした）
                    retry = false;
                }
                catch (Exception ex)
                {
                    // The prompt must run on the UI thread, hence Invoke; ShowErrorMessage returns
                    // true for Cancel, which ends the loop.
                    retry = !(bool)this.Invoke(new ShowErrorMessageHandler(ShowErrorMessage), filename + Environment.NewLine + ex.Message);
                }
                finally
                {
                    if (fstream != null)
                        fstream.Close();
                }
            }
            // SaveFile reads this bool from Tag after the dialog closes.
            pform.Tag = saved;
        }

        float FixIntToFloat(ushort n)
        {
            // Inverse of FloatToFixInt: 3890 gives 3890 >> 7 = 30 plus (3890 & 0x7f) / 100 = 0.5,
            // so 30.5.
            return (n >> 7) + (n & 0x7f) / 100.0f;
        }

        float ReadLinePos(ushort n)
        {
            // Low 15 bits are the integer part; a set bit 15 adds 0.5, so 0x8003 reads as 3.5.
            float f = n & 0x7fff;
            if ((n >> 15) == 1)
                f += 0.5f;
            return f;
        }
        PointF ReadLinePos(BinaryReader br)
        {
            return new PointF(ReadLinePos(br.ReadUInt16()), ReadLinePos(br.ReadUInt16()));
        }

        bool SaveFile(bool saveas)
        {
            string filename = null;
            // A file dialog is shown only for Save As or when no file is open; cancelling it
            // returns false without saving.
            if (this.filename == null || saveas)
            {
                SaveFileDialog sdlg = new SaveFileDialog();
                sdlg.Filter = PzlPaint.Properties.Resources.PzlFilter + PzlPaint.Common.Properties.Resources.AllFilter;
                if (sdlg.ShowDialog() == DialogResult.Cancel)
                    return false;
                filename = sdlg.FileName;
            }
            else
                filename = this.filename;

            if (saveworker != null)
            {
                // A save still in progress is asked to cancel; it stops at its next cancellation
                // check.
                saveworker.CancelAsync();
                saveworker = null;
            }

            saveworker = new BackgroundWorker();
            saveworker.WorkerReportsProgress = true;
            saveworker.WorkerSupportsCancellation = true;
            saveworker.DoWork += OnWorkSaveFile;
            // OnWorkSaveFile reads its ProgressForm from e.Argument and the path from its Tag, so
            // the form is expected to start the worker passing itself.
            ProgressForm pform = new ProgressForm(saveworker);
            pform.Tag = filename;
            pform.ShowDialog(this);

            // The handler replaced the path in Tag with a bool before its first write, so this
            // cast holds for completed and cancelled saves.
            bool issaved = (bool)pform.Tag;
            if (issaved)
            {
                // Only a successful save updates recent files, the current path, the dirty flags
                // and the title.
                AppendRecentFile(filename);
                this.filename = filename;
                ClearDirty();
                UpdateWindowTitle();
            }
            return issaved;
        }
        private void OnClickSaveFile(object sender, EventArgs e)
        {
            // Only the Save As item forces the dialog; the toolbar button and Save item reuse the
            // current path.
            bool sa = sender == tsSaveAs;
            SaveFile(sa);
        }

        private void OnWorkLoadFile(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Same Tag protocol as saving: path in, PzlFileSetting out, or null on failure.
            ProgressForm pform = (ProgressForm)e.Argument;
            string filename = (string)pform.Tag;

            PzlFileSetting pzls = new PzlFileSetting();
            bool retry = true;
            while (retry)
            {
                FileStream fstream = null;
                try
                {
                    fstream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(fstream);

                    // シグネチャ
                    var sigByte = br.ReadBytes(8);
                    // The first 8 bytes must equal the ASCII signature; a shorter file leaves
                    // ReadBytes with fewer bytes, indexing fails, and the catch reports it.
                    var sigByteControl = Encoding.ASCII.GetBytes("PzlPaint");
                    for (int i = 0; i < 8; i++)
                    {
                        if (sigByte[i] != sigByteControl[i])
                            throw new Exception(PzlPaint.Properties.Resources.str_NotPzlFile);
                    }

                    // パズルデータバージョン
                    pzls.version = br.ReadUInt16();
                    // The high byte must be 2; the low nibble decides whether the view-settings
                    // trailer follows.
                    if ((pzls.version >> 8) != 2)
                        throw new Exception(PzlPaint.Properties.Resources.str_WrongVer);

                    // パズルグリッド設定取得
                    pg.Size = new Size(br.ReadUInt16(), br.ReadUInt16());
                    // Cell sizes are stored in FloatToFixInt form.
                    pg.GridSize = new SizeF(FixIntToFloat(br.ReadUInt16()), FixIntToFloat(br.ReadUInt16()));
                    pg.Margin = new Padding(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16());

                    // トレース画像読込
                    pg.ResetTraceImages();
                    // The grid's existing trace images were cleared just above, so the file's
                    // images replace them.
                    int n = br.ReadByte();
                    for (int i = 0; i < n; i++)
                    {
                        Point pt = new Point(br.ReadUInt16(), br.ReadUInt16());
                        uint size = br.ReadUInt32();
                        // An image length larger than the bytes left means the file is not a valid
                        // puzzle file, so it fails before reading that many bytes.
                        if (size > fstream.Length - fstream.Position)
                            throw new Exception(PzlPaint.Properties.Resources.str_NotPzlFile);
                        // The image reads its stream for as long as it lives, so the stream stays open.
                        MemoryStream mstr = new MemoryStream(br.ReadBytes((int)size));
                        Image img = Image.FromStream(mstr);
                        pg.TraceImages.Add(new TraceImage(img, pt));
                    }

                    pg.NumberType = (NumberType)br.ReadByte();

                    // Each number record is 9 bytes, so a count above remaining bytes / 9 is
                    // rejected; 90 bytes left allows at most 10 records.
                    int datas = br.ReadInt32();
                    if (datas > (fstream.Length - fstream.Position) / 9)
                        throw new Exception(PzlPaint.Properties.Resources.str_NotPzlFile);
                    pg.ResetNumber();
                    for (int i = 0; i < datas; i++)
                    {
                        int x = br.ReadUInt16();
                        int y = br.ReadUInt16();
                        var sqnum = new SquareNumber(br.ReadInt16(), br.ReadInt16(), (PencilColor)br.ReadByte());
                        pg.SetNumber(x, y, sqnum, false);
                    }

                    // データ
                    GridData gd = null;
                    // Total entries over all windows, as written by the save.
                    int allcnt = br.ReadInt32();
                    // j counts entries, not windows: the loop's own increment counts each window's
                    // sentinel and the j++ inside counts each record, so the loop ends after the
                    // window holding the last entry.
                    for (int j = 0; j < allcnt; j++)
                    {
                        if (j % 10 == 0)
                            pform.SetProgress(1000 * j / allcnt);

                        PuzzleForm pzlfm = null;
                        // Windows are created on the UI thread; the strings are read inside the
                        // delegate, and Invoke waits, so reads stay in file order.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            pzlfm = CreatePuzzleForm(br.ReadString());
                            pzlfm.Memo = br.ReadString();
                        }));

                        // The lambda captures the variable gd, so each Invoke appends whatever gd
                        // holds at that moment; the first call appends the fresh GridData sentinel
                        // as entry 0, later calls append each decoded record.
                        var ev = new MethodInvoker(() => pzlfm.AppendHistory(gd, false, false));
                        gd = new GridData();    // 0は番兵
                        this.Invoke(ev);

                        int n2 = br.ReadInt32();
                        // Starts at 1 because entry 0 is the sentinel and has no record in the
                        // file.
                        for (int i = 1; i < n2; i++)
                        {
                            byte type = br.ReadByte();
                            ushort size = br.ReadUInt16();
                            switch (type)
                            {
                                case 1:
                                    {
                                        var dat = new StampGridData();
                                        dat.spt = new Point(br.ReadInt16(), br.ReadInt16());
                                        dat.ept = new Point(br.ReadInt16(), br.ReadInt16());
                                        dat.c = (char)br.ReadUInt16();
                                        dat.color = (PencilColor)br.ReadByte();
                                        dat.rotate = (CharRotate)br.ReadByte();
                                        gd = dat;
                                        break;
                                    }
                                case 2:
                                    {
                                        var dat = new KeywordGridData();
                                        dat.spt = new Point(br.ReadInt16(), br.ReadInt16());
                                        var bytes = (int)br.ReadUInt16();
                                        dat.text = Encoding.Unicode.GetString(br.ReadBytes(bytes));
                                        dat.color = (PencilColor)br.ReadByte();
                                        dat.rotate = (CharRotate)br.ReadByte();
                                        gd = dat;
                                        break;
                                    }
                                case 3:
                                    {
                                        var dat = new LineGridData();
                                        dat.spt = ReadLinePos(br);
                                        dat.ept = ReadLinePos(br);
                                        dat.color = (PencilColor)br.ReadByte();
                                        gd = dat;
                                        break;
                                    }
                                case 4:
                                    {
                                        var dat = new FillCharGridData();
                                        dat.number = br.ReadUInt16();
                                        dat.c = (char)br.ReadUInt16();
                                        dat.color = (PencilColor)br.ReadByte();
                                        dat.rotate = (CharRotate)br.ReadByte();
                                        gd = dat;
                                        break;
                                    }
                                default:
                                    {
                                        // Unknown type: its payload is skipped using the stored
                                        // length and nothing is appended, though the entry still
                                        // counts toward j.
                                        gd = null;
                                        fstream.Seek(size, SeekOrigin.Current);
                                        break;
                                    }
                            }
                            if (gd != null)
                                this.Invoke(ev);

                            j++;
                        }

                        // Rebuilding the history does not count as an unsaved change.
                        pzlfm.ClearDirty();
                    }

                    // Version 0x0201 written by OnWorkSaveFile has low nibble 1, so its trailer is
                    // read here.
                    if ((pzls.version & 0xf) >= 0x01)
                    {
                        pzls.shownavi = br.ReadByte() == 1;
                        pzls.showgrid = br.ReadByte() == 1;
                        pzls.showguide = br.ReadByte() == 1;
                        pzls.charsize = br.ReadByte();

                        pzls.seldics = new int[br.ReadUInt16()];
                        for (ushort k = 0; k < pzls.seldics.Length; k++)
                            pzls.seldics[k] = br.ReadUInt16();

                        pzls.numcromode = br.ReadByte() == 1;
                    }
                    retry = false;
                }
                catch (Exception ex)
                {
                    retry = !(bool)this.Invoke(new ShowErrorMessageHandler(ShowErrorMessage), filename + Environment.NewLine + ex.Message);
                    // A null setting tells LoadFile the load failed.
                    pzls = null;
                }
                finally
                {
                    if (fstream != null)
                        fstream.Close();
                }
            }
            pform.Tag = pzls;
        }

        delegate bool ShowErrorMessageHandler(string errmsg);

        /// <summary>
        /// Retry returns false and Cancel returns true, so callers read the result as "stop
        /// retrying".
        /// </summary>
        bool ShowErrorMessage(string errmsg)
        {
            if (MessageBox.Show(this, errmsg, PzlPaint.Properties.Resources.str_FileReadErr, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry)
                return false;
            return true;
        }

        private void OnClickLoadFile(object sender, EventArgs e)
        {
            // Unsaved changes are offered for saving first; cancelling aborts the open.
            if (CheckDirtyFile())
                return;

            var dlg = new OpenFileDialog();
            dlg.Filter = PzlPaint.Properties.Resources.PzlFilter + PzlPaint.Common.Properties.Resources.AllFilter;

            // The dialog starts in the current file's folder when a file is open.
            if (this.filename != null)
                dlg.InitialDirectory = Path.GetDirectoryName(this.filename);

            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;
            LoadFile(dlg.FileName);
        }

        public bool LoadFile(string path)
        {
            bool maximized = false;
            // All puzzle windows close without a prompt before loading; callers run CheckDirtyFile
            // first.
            foreach (var f in this.MdiChildren)
            {
                if (f is PuzzleForm)
                {
                    PuzzleForm p = (PuzzleForm)f;
                    p.CloseWithoutConfirm();
                    maximized |= p.WindowState == FormWindowState.Maximized;
                    p.CloseWithoutConfirm();
                }
            }

            var worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += OnWorkLoadFile;
            ProgressForm pform = new ProgressForm(worker);
            pform.Tag = path;
            pform.ShowDialog(this);

            // A null or non-PzlFileSetting Tag means failure, which falls through to
            // ResetPuzzleForms.
            PzlFileSetting retval = pform.Tag as PzlFileSetting;
            if (retval != null)
            {
                AppendRecentFile(path);
                this.filename = path;

                // Painting is suspended while every loaded window is maximized so each change is
                // not drawn separately; Refresh repaints once afterwards.
                this.RedrawWindow = false;
                foreach (var f in this.MdiChildren)
                {
                    if (f is PuzzleForm)
                    {
                        PuzzleForm p = (PuzzleForm)f;
                        p.WindowState = FormWindowState.Maximized;
                    }
                }
                this.RedrawWindow = true;
                this.Refresh();

                this.gridform.UpdateNumbers();
                UpdateUndoRedo();
                UpdateWindowTitle();
                SetNumberType(pg.NumberType);
                if ((retval.version & 0xf) >= 1)
                {
                    this.tbShowNavi.Checked = retval.shownavi;
                    this.tbShowGrid.Checked = retval.showgrid;
                    this.tbShowGuide.Checked = retval.showguide;
                    // Same codes the save writes; any unknown value selects medium. PerformClick
                    // runs OnClickCharSize so the radio checks update and windows redraw.
                    switch (retval.charsize)
                    {
                        case 0:
                            this.toolCharHide.PerformClick();
                            break;
                        case 1:
                            this.toolCharSmall.PerformClick();
                            break;
                        case 3:
                            this.toolCharLarge.PerformClick();
                            break;
                        default:
                            this.toolCharMedium.PerformClick();
                            break;
                    }
                    // Dictionary selection and numcro mode are restored only for files with a
                    // trailer.
                    this.dictform.SelectDictionary(retval.seldics);
                    this.dictform.NumcroMode = retval.numcromode;
                }

                return true;
            }
            else
            {
                ResetPuzzleForms();
                return false;
            }
        }

        public void UpdateWindowTitle(bool dirty = false)
        {
            StringBuilder sb = new StringBuilder();
            // Gives "file name*" plus " - " and the application name, or the placeholder name when
            // no file is open; dirty lets a caller force the asterisk.
            if (filename != null)
                sb.Append(Path.GetFileName(filename));
            else
                sb.Append(PzlPaint.Properties.Resources.str_NewData);
            if (dirty || this.IsDirty)
                sb.Append("*");

            sb.Append(" - " + PzlPaint.Properties.Resources.str_PzlPaint);
            this.Text = sb.ToString();
        }

        // 新規空きマス目
        private void OnClickNewBlank(object sender, EventArgs e)
        {
            // Unsaved changes are offered for saving first; cancelling keeps the current data.
            if (CheckDirtyFile())
                return;

            // Blank puzzle defaults: 10×10 cells of 30 units, no margin, no trace images, no
            // numbers.
            pg.Size = new Size(10, 10);
            pg.Margin = new Padding(0);
            pg.GridSize = new SizeF(30, 30);
            pg.ResetTraceImages();
            pg.ResetNumber();
            ResetPuzzleForms();
        }
        
        /// <summary>
        /// Clamps cell counts to 5..1000 and cell size to 0.5..200, then shows one warning if
        /// anything changed; a 3×1200 request becomes 5×1000.
        /// </summary>
        private void AdjustImage(Size ss, SizeF gs)
        {
            bool adjusted = false;
            int[] sic = { ss.Width, ss.Height };
            for (int i = 0; i < 2; i++)
            {
                if (sic[i] < 5)
                {
                    sic[i] = 5;
                    adjusted = true;
                }
                else if (sic[i] > 1000)
                {
                    sic[i] = 1000;
                    adjusted = true;
                }
            }
            pg.Size = new Size(sic[0], sic[1]);

            float[] fgs = { gs.Width, gs.Height };
            for (int i = 0; i < 2; i++)
            {
                if (fgs[i] < 0.5f)
                {
                    fgs[i] = 0.5f;
                    adjusted = true;
                }
                else if (fgs[i] > 200f)
                {
                    fgs[i] = 200f;
                    adjusted = true;
                }
            }
            pg.GridSize = new SizeF(fgs[0], fgs[1]);
            if (adjusted)
                MessageBox.Show(PzlPaint.Properties.Resources.str_NewImgFailed, PzlPaint.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // 新規画像から
        private void OnClickNewImage(object sender, EventArgs e)
        {
            var idlg = new NewImageForm();
            if (idlg.ShowDialog(this) == DialogResult.Cancel)
                return;

            // The dialog's result image becomes the only trace image, at the grid origin.
            AdjustImage(idlg.SquareSize, idlg.GridSize);
            pg.Margin = new Padding(0);
            pg.ResetNumber();
            pg.ResetTraceImages();

            pg.TraceImages.Add(new TraceImage(idlg.ResImage, new Point(0, 0)));

            gridform.UpdateNumbers();
            ResetPuzzleForms();
        }
        private void OnClickNewScan(object sender, EventArgs e)
        {
            var dlg = new NewScanForm(pg.Size);
            // The dialog is constructed with the current grid size; when it finds no device the
            // command ends with a notice.
            if (!dlg.IsFoundDevice)
            {
                MessageBox.Show(PzlPaint.Common.Properties.Resources.str_NoScanner, PzlPaint.Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // If the dialog's result is already Ignore, both the prompt and ShowDialog are skipped
            // and its results are used as they stand.
            if (dlg.DialogResult != DialogResult.Ignore)
            {
                // The prompt appears only when trace images exist and the user has not turned it
                // off; its DontShow choice is kept in dontshow_scan.
                if (!dontshow_scan && pg.TraceImages.Count > 0)
                {
                    var df = new PreScanForm();
                    var r = df.ShowDialog();
                    dontshow_scan = df.DontShow;
                    if (r != DialogResult.Yes)
                        return;
                }
                if (dlg.ShowDialog() == DialogResult.Cancel)
                    return;
            }

            // A scan at the origin redefines the grid; one elsewhere only enlarges it to fit. Grid
            // 10×10 with BeginPos (8,0) and a 5×5 scan becomes 13×10.
            if (dlg.BeginPos.X == 0 && dlg.BeginPos.Y == 0)
            {
                AdjustImage(dlg.SquareSize, dlg.GridSize);
                pg.Margin = new Padding(0);
                pg.ResetNumber();
            }
            else
            {
                pg.Size = new Size(Math.Max(pg.Size.Width, dlg.BeginPos.X + dlg.SquareSize.Width),
                                    Math.Max(pg.Size.Height, dlg.BeginPos.Y + dlg.SquareSize.Height));
            }

            if (dlg.Numbers != null)
            {
                int sx = dlg.BeginPos.X;
                int sy = dlg.BeginPos.Y;
                int w = dlg.Numbers.GetLength(0);
                int h = dlg.Numbers.GetLength(1);

                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        // Positive values become numbers with b set to short.MinValue; zero or
                        // negative clears that cell.
                        if (dlg.Numbers[x, y] > 0)
                            pg.SetNumber(sx + x, sy + y, new SquareNumber(dlg.Numbers[x, y], short.MinValue), true);
                        else
                            pg.SetNumber(sx + x, sy + y, null, true);
                    }
                }
            }

            // A trace image at the same position is replaced; the break right after Remove keeps
            // the enumeration valid.
            foreach (var ti in pg.TraceImages)
            {
                if (ti.pos.Equals(dlg.BeginPos))
                {
                    pg.TraceImages.Remove(ti);
                    break;
                }
            }
            pg.TraceImages.Add(new TraceImage(dlg.ResultImage, dlg.BeginPos));

            gridform.UpdateNumbers();
            ResetPuzzleForms();
        }

        // ツールウィンドウメニュー
        private void OnToolWinCheckChanged(object sender, EventArgs e)
        {
            // CheckOnClick or programmatic changes to these menu items show or hide the matching
            // tool window.
            if (sender == toolWinPalette)
                pltform.Visible = toolWinPalette.Checked;
            else if (sender == toolWinGrid)
                gridform.Visible = toolWinGrid.Checked;
            else if (sender == toolWinColor)
                colorform.Visible = toolWinColor.Checked;
            else if (sender == toolWinNumber)
                numform.Visible = toolWinNumber.Checked;
            else if (sender == toolWinDict)
                dictform.Visible = toolWinDict.Checked;
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The whole client area is repainted after a resize.
            Invalidate();
        }

        private void OnPzlWinsOpening(object sender, EventArgs e)
        {
            // Items after tsSepPzlWin are rebuilt on each opening: old window entries are removed,
            // then one is added per tab holding a PuzzleForm, with the selected tab checked.
            var f = tsSepPzlWin.Owner;
            int index = f.Items.IndexOf(tsSepPzlWin) + 1;

            while (tsPzlWins.DropDownItems.Count > index)
                tsPzlWins.DropDownItems.RemoveAt(index);

            foreach (TabPage page in mditab.TabControl.TabPages)
            {
                if (page.Tag is PuzzleForm)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = page.Text;
                    item.Tag = page;
                    item.Click += OnClickWinItem;
                    if (mditab.TabControl.SelectedTab == page)
                    {
                        item.Checked = true;
                    }
                    tsPzlWins.DropDownItems.Add(item);
                }
            }
        }

        private void OnClickWinItem(object sender, EventArgs e)
        {
            var tsitem = (ToolStripMenuItem)sender;
            // Selecting the tab activates its window; the page travels in the menu item's Tag.
            mditab.TabControl.SelectedTab = (TabPage)tsitem.Tag;
        }

        public CursorType CursorType
        {
            get
            {
                return cursortype;
            }
        }

        public CharRotate CharRotate
        {
            get
            {
                return crotate;
            }
        }

        /// <summary>
        /// Checks only the clicked button and returns its index; a sender not in the array unchecks
        /// all and returns 0.
        /// </summary>
        int ChangeToolRadioButton(object sender, ToolStripButton[] buttons)
        {
            int selecteditem = 0;

            for (int i = 0; i < buttons.Length; i++)
            {
                if (sender == buttons[i])
                {
                    selecteditem = i;
                    buttons[i].Checked = true;
                }
                else
                {
                    buttons[i].Checked = false;
                }
            }

            return selecteditem;
        }

        void OnCursorButtonClick(object sender, EventArgs e)
        {
            // Array order defines the CursorType numbering: index 0 tbPan becomes (CursorType)0,
            // so the array and enum must stay in the same order.
            var btns = new ToolStripButton[] { tbPan, tbPen, tbInput, tbDictionary, tbFill, tbNumber, tbLine, tbImage, tbText };
            int sel = ChangeToolRadioButton(sender, btns);
            cursortype = (CursorType)sel;
        }

        void OnRotateButtonClick(object sender, EventArgs e)
        {
            // Index 1, 2 and 3 map to R90, R180 and R270; anything else to R0.
            var btns = new ToolStripButton[] { tbR0, tbR90, tbR180, tbR270 };
            int sel = ChangeToolRadioButton(sender, btns);
            switch (sel)
            {
                case 1:
                    crotate = CharRotate.R90;
                    break;
                case 2:
                    crotate = CharRotate.R180;
                    break;
                case 3:
                    crotate = CharRotate.R270;
                    break;
                default:
                    crotate = CharRotate.R0;
                    break;
            }
        }

        private void OnZoomRateChanged(object sender, EventArgs e)
        {
            // The active window stores the index, which OnMdiChildActivate reads back when the
            // window is activated.
            PuzzleForm p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
                p.ZoomRate = tcZoomRate.SelectedIndex;
            UpdateZoomButton();
        }

        private void OnZoomInClick(object sender, EventArgs e)
        {
            // The ends of the list disable the matching button in UpdateZoomButton, which keeps
            // the index in range.
            tcZoomRate.SelectedIndex++;
            UpdateZoomButton();
        }

        private void OnZoomOutClick(object sender, EventArgs e)
        {
            tcZoomRate.SelectedIndex--;
            UpdateZoomButton();
        }

        private void UpdateZoomButton()
        {
            // Zoom in is disabled on the last entry and zoom out on the first.
            tbZoomIn.Enabled = (tcZoomRate.SelectedIndex != tcZoomRate.Items.Count - 1);
            tbZoomOut.Enabled = (tcZoomRate.SelectedIndex != 0);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // KeyPreview is on, so typed characters reach this form before the child; they go to
            // the palette unless the number window is in number mode.
            if (!numform.IsNumMode)
                pltform.PressKey(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Modifier sets are compared exactly, so Ctrl+Shift+S falls to the Shift+Control
            // branch and not to Ctrl+S.
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.S:
                        this.tsSave.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.O:
                        this.toolOpen.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.N:
                        this.tsNewBlank.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.P:
                        this.tsPrint.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.Z:
                        this.tbUndo.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.Y:
                        this.tbRedo.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.Q:

                        break;

                    case Keys.R:
                        break;
                }

                // Pressing Control alone arrives as KeyCode ControlKey with Modifiers Control, so
                // spuit mode turns on while it is held; OnKeyUp turns it off.
                if (e.KeyCode == Keys.ControlKey)
                {
                    PuzzleForm pzl = this.ActiveMdiChild as PuzzleForm;
                    if (pzl != null)
                        pzl.SetSpuitMode(true);
                }
            }
            else if (e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    // Shift with numpad plus or minus passes false; the same keys without
                    // modifiers pass true.
                    case Keys.Add:
                        numform.IncNumber(false);
                        e.Handled = true;
                        break;
                    case Keys.Subtract:
                        numform.DecNumber(false);
                        e.Handled = true;
                        break;
                }
            }
            else if (e.Modifiers == (Keys.Shift | Keys.Control))
            {
                switch (e.KeyCode)
                {
                    case Keys.S:
                        this.tsSaveAs.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.N:
                        this.tsFromFile.PerformClick();
                        e.Handled = true;
                        break;

                    case Keys.P:
                        this.tsImage.PerformClick();
                        e.Handled = true;
                        break;
                }
            }
            else if (e.Modifiers == (Keys.Control | Keys.Alt))
            {
                switch (e.KeyCode)
                {
                    case Keys.N:
                        this.tsFromScanner.PerformClick();
                        e.Handled = true;
                        break;
                }
            }
            else
            {
                // Unmodified keys act only when CheckNumberMode returns false for the key. Prior
                // and Next are Page Up and Page Down.
                if (!numform.CheckNumberMode(e.KeyCode))
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            this.tbR0.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Right:
                            this.tbR90.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Down:
                            this.tbR180.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Left:
                            this.tbR270.PerformClick();
                            e.Handled = true;
                            break;

                        case Keys.Prior:
                            this.tbZoomIn.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Next:
                            this.tbZoomOut.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Add:
                            numform.IncNumber(true);
                            e.Handled = true;
                            break;
                        case Keys.Subtract:
                            numform.DecNumber(true);
                            e.Handled = true;
                            break;
                        case Keys.M:
                            this.tbPan.PerformClick();
                            e.Handled = true;
                            break;

                        case Keys.P:
                            this.tbPen.PerformClick();
                            e.Handled = true;
                            break;

                        case Keys.K:
                            this.tbInput.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.Y:
                            this.tbDictionary.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.I:
                            this.tbFill.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.N:
                            this.tbNumber.PerformClick();
                            e.Handled = true;
                            break;
                        case Keys.L:
                            this.tbLine.PerformClick();
                            e.Handled = true;
                            break;

                        case Keys.T:
                            this.toolWindow.ShowDropDown();
                            e.Handled = true;
                            break;
                        case Keys.W:
                            this.tsPzlWins.ShowDropDown();
                            e.Handled = true;
                            break;
                        case Keys.R:
                            this.toolNew.ShowDropDown();
                            e.Handled = true;
                            break;
                        case Keys.S:
                            this.tbOutput.ShowDropDown();
                            e.Handled = true;
                            break;
                        case Keys.U:
                            this.tsNumType.ShowDropDown();
                            e.Handled = true;
                            break;
                    }
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Releasing Control ends the spuit mode started in OnKeyDown.
            if (e.KeyCode == Keys.ControlKey)
            {
                PuzzleForm pzl = this.ActiveMdiChild as PuzzleForm;
                if (pzl != null)
                    pzl.SetSpuitMode(false);
            }
        }

        public PencilColor SelectColor
        {
            get
            {
                return colorform.SelectColor;
            }
        }

        public char SelectChar
        {
            get
            {
                return pltform.SelectChar;
            }
            set
            {
                pltform.SelectChar = value;
            }
        }

        public SquareNumber SquareNumber
        {
            get
            {
                // A new SquareNumber is built on each read from the number window's two values and
                // the selected colour.
                return new SquareNumber(numform.Number1st, numform.Number2nd, colorform.SelectColor);
            }
            set
            {
                numform.Number = value;
            }
        }

        public void SetStatusText(string text)
        {
            tsState.Text = text;
        }

        private void OnClickNumType(object sender, EventArgs e)
        {
            // Full is the fallback, used for toolNumNormal and any sender not listed.
            var type = NumberType.Full;
            if (sender == toolNumHide)
                type = NumberType.Hide;
            else if (sender == toolNumNumcro)
                type = NumberType.Numcro;
            else if (sender == toolNumCross)
                type = NumberType.Crossword;
            else if (sender == toolNumKakkuro)
                type = NumberType.Kakkuro;
            else if (sender == toolNumKenken)
                type = NumberType.Kenken;
            else if (sender == toolNumShogi)
                type = NumberType.Shogi;
            else if (sender == toolNumChess)
                type = NumberType.Chess;
            else if (sender == toolNumArrow)
                type = NumberType.Arrow;
            SetNumberType(type);
        }

        void SetNumberType(NumberType type)
        {
            // Compared before assigning so only a real change repaints, and only the selected
            // tab's panel.
            if (pg.NumberType != type)
            {
                var p = mditab.TabControl.SelectedTab.Tag as PuzzleForm;
                if (p != null)
                    p.PuzzleGridPanel.Invalidate();
            }

            pg.NumberType = type;

            ToolStripMenuItem t;
            switch (type)
            {
                case NumberType.Hide: t = toolNumHide; break;
                case NumberType.Numcro: t = toolNumNumcro; break;
                case NumberType.Crossword: t = toolNumCross; break;
                case NumberType.Kakkuro: t = toolNumKakkuro; break;
                case NumberType.Kenken: t = toolNumKenken; break;
                case NumberType.Shogi: t = toolNumShogi; break;
                case NumberType.Chess: t = toolNumChess; break;
                case NumberType.Arrow: t = toolNumArrow; break;
                default: t = toolNumNormal; break;
            }
            // Every item but the chosen one is unchecked, and the split button takes the chosen
            // item's image.
            var items = new ToolStripMenuItem[] { toolNumNormal, toolNumHide, toolNumCross, toolNumNumcro, toolNumKakkuro, toolNumKenken, toolNumShogi, toolNumChess, toolNumArrow };
            t.Checked = true;
            tsNumType.Image = t.Image;
            for (int i = 0; i < items.Length; i++)
                if (t != items[i])
                    items[i].Checked = false;
        }


        public CharDrawSize CharSize
        {
            get
            {
                // Checks are tested large, small, hidden; with none of them checked the size is
                // medium.
                if (this.toolCharLarge.Checked)
                    return CharDrawSize.Large;
                else if (this.toolCharSmall.Checked)
                    return CharDrawSize.Small;
                else if (this.toolCharHide.Checked)
                    return CharDrawSize.Hide;
                return CharDrawSize.Medium;
            }
        }


        public bool ShowGrid
        {
            get
            {
                return tbShowGrid.Checked;
            }
        }

        public bool ShowNavi
        {
            get
            {
                return tbShowNavi.Checked;
            }
        }

        public bool ShowGuide
        {
            get
            {
                return tbShowGuide.Checked;
            }
        }

        private void OnShowChanged(object sender, EventArgs e)
        {
            // Repaints only the selected tab's grid panel.
            PuzzleForm pzl = mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            if (pzl != null)
                pzl.PuzzleGridPanel.Invalidate();
        }

        private void OnClickUndo(object sender, EventArgs e)
        {
            var p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
                p.Undo();
        }

        private void OnClickRedo(object sender, EventArgs e)
        {
            var p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
                p.Redo();
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        public bool RedrawWindow
        {
            set
            {
                // wParam 1 resumes painting and 0 suspends it; callers set false, change windows,
                // set true and then repaint.
                SendMessage(this.Handle, WM_SETREDRAW, value ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
            }
        }

        PuzzleForm AppendWindow()
        {
            RedrawWindow = false;

            // Read before the new window is shown: showing a maximised child restores the others.
            FormWindowState state = this.ActiveMdiChild != null ? this.ActiveMdiChild.WindowState : FormWindowState.Normal;
            PuzzleForm pf = CreatePuzzleForm();
            // The new window is already counted, so a count of one means it is the only window and
            // is maximized.
            if (this.MdiChildren.Length <= 1)
                pf.WindowState = FormWindowState.Maximized;
            else
                pf.WindowState = state;
            pf.MdiParent = this;
            pf.Show();
            pf.Activate();

            RedrawWindow = true;

            return pf;
        }

        private void OnClickAddWindow(object sender, EventArgs e)
        {
            AppendWindow();
        }
        private void OnClickDuplicateWin(object sender, EventArgs e)
        {
            var p = this.ActiveMdiChild as PuzzleForm;
            if (p != null)
                DuplicateWindow(p);
        }

        public void DuplicateWindow(PuzzleForm baseform)
        {
            PuzzleForm pf = AppendWindow();
            // A new window is appended first, then filled from baseform.
            pf.Duplicate(baseform);
        }

        private void OnClickWinHorz(object sender, EventArgs e)
        {
            this.LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void OnClickWinVert(object sender, EventArgs e)
        {
            this.LayoutMdi(MdiLayout.TileVertical);
        }

        private void OnClickWinCascade(object sender, EventArgs e)
        {
            this.LayoutMdi(MdiLayout.Cascade);
        }

        // 自動生成(クロスワード型、クロスワード型白マス対応版)
        private void OnClickNumCrossword(object sender, EventArgs e)
        {
            // Numbers each cell that starts a word, row by row from 1 in the selected colour;
            // blocks ('■' or '╳') and cells outside the grid area count as closed sides.
            bool[] isOuter = new bool[4];

            var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            var datas = p.TempGridData;
            pg.ResetNumber();

            int now = 1;
            int x1 = pg.Margin.Left;
            int x2 = x1 + pg.Size.Width;
            int y1 = pg.Margin.Top;
            int y2 = y1 + pg.Size.Height;

            int tmpx = 0;
            int tmpy = 0;
            for (int y = y1; y < y2; y++)
            {
                for (int x = x1; x < x2; x++)
                {
                    if (x >= x1 && y >= y1 && x < x2 && y < y2)
                    {
                        if (datas[x, y] != null && (datas[x, y].c == '■' || datas[x, y].c == '╳'))
                            continue;

                        Array.Clear(isOuter, 0, 4);
                        // isOuter holds up, right, down, left in that order.
                        for (int i = 0; i < 4; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    tmpx = x; tmpy = y - 1;
                                    break;
                                case 1:
                                    tmpx = x + 1; tmpy = y;
                                    break;
                                case 2:
                                    tmpx = x; tmpy = y + 1;
                                    break;
                                case 3:
                                    tmpx = x - 1; tmpy = y;
                                    break;
                            }

                            if (tmpx < x1 || tmpy < y1 || tmpx >= x2 || tmpy >= y2)
                            {
                                isOuter[i] = true;
                                continue;
                            }

                            if (datas[tmpx, tmpy] != null)
                            {
                                if (datas[tmpx, tmpy].c == '■' || datas[tmpx, tmpy].c == '╳')
                                    isOuter[i] = true;
                            }
                        }

                        // Checked case by case, these seven patterns are the cells with a closed
                        // left and open right side, which start an across word, or a closed top
                        // and open bottom side, which start a down word. The top-left cell of an
                        // empty grid has closed top and left and gets 1.
                        if ((isOuter[0] && !isOuter[1] && !isOuter[2] && isOuter[3]) ||
                            (!isOuter[0] && !isOuter[1] && isOuter[2] && isOuter[3]) ||
                            (isOuter[0] && !isOuter[1] && !isOuter[2] && !isOuter[3]) ||
                            (isOuter[0] && isOuter[1] && !isOuter[2] && !isOuter[3]) ||
                            (!isOuter[0] && !isOuter[1] && !isOuter[2] && isOuter[3]) ||
                            (isOuter[0] && !isOuter[1] && isOuter[2] && isOuter[3]) ||
                            (isOuter[0] && isOuter[1] && !isOuter[2] && isOuter[3]))
                        {
                            // b is short.MinValue, as in the other generators.
                            pg.SetNumber(x, y, new SquareNumber(now, short.MinValue, this.SelectColor), false);
                            now++;
                        }
                    }
                }
            }
        }

        // 自動生成(ナンクロ型)
        private void OnClickNumNumcro(object sender, EventArgs e)
        {
            // Shift or Ctrl shuffles the numbers; Ctrl also numbers '■' cells instead of skipping
            // them.
            bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
            bool ctrl = (Control.ModifierKeys & Keys.Control) != 0;

            var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            var datas = p.TempGridData;
            pg.ResetNumber();

            var dict = new Dictionary<char, int>(); //使う文字の種類
            int x1 = pg.Margin.Left;
            int x2 = x1 + pg.Size.Width;
            int y1 = pg.Margin.Top;
            int y2 = y1 + pg.Size.Height;
            int datanum = 0;
            for (int y = y1; y < y2; y++)
            {
                for (int x = x1; x < x2; x++)
                {
                    if (datas[x, y] != null)
                    {
                        if (datas[x, y].c == '■' && !ctrl)
                            continue;
                        // Each distinct character gets the next number in first-seen row order: A,
                        // B, A, C gives 1, 2, 1, 3.
                        if (!dict.ContainsKey(datas[x, y].c))
                        {
                            datanum++;
                            dict[datas[x, y].c] = datanum;
                        }
                        pg.SetNumber(x, y, new SquareNumber(dict[datas[x, y].c], short.MinValue), false);
                    }
                }
            }

            if (shift || ctrl)  // 番号をシャッフルする
            {
                int[] rnd = new int[datanum];
                for (int n = 0; n < datanum; n++)
                    rnd[n] = n;

                // Fisher-Yates shuffle of 0..datanum-1 into a random permutation.
                Random r = new Random();
                int N = rnd.Length;
                while (N > 1)
                {
                    N--;
                    int k = r.Next(N + 1);
                    int value = rnd[k];
                    rnd[k] = rnd[N];
                    rnd[N] = value;
                }

                for (int y = y1; y < y2; y++)
                {
                    for (int x = x1; x < x2; x++)
                    {
                        var num = pg.GetNumber(x, y);
                        if (num != null)
                        {
                            // Remaps through the permutation: with rnd = [2,0,1], number 1 becomes
                            // 3, 2 becomes 1 and 3 becomes 2; equal characters still share a
                            // number.
                            num.a = rnd[num.a - 1] + 1;
                        }
                    }
                }
            }
        }


        // リセット
        private void OnClickNumReset(object sender, EventArgs e)
        {
            pg.ResetNumber();
        }

        // 自動生成(イラストロジック型)
        private void OnClickNumIllulogi(object sender, EventArgs e)
        {
            // Builds picture-logic clues from runs of '■' cells of one colour, first per column
            // then per row, and resizes the margin to hold them.
            var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            var datas = p.TempGridData;

            int x1 = pg.Margin.Left;
            int x2 = x1 + pg.Size.Width;
            int y1 = pg.Margin.Top;
            int y2 = y1 + pg.Size.Height;

            int mx = 0;
            var hints0 = new List<List<SquareNumber>>();
            for (int x = x1; x < x2; x++)
            {
                var nums = new List<SquareNumber>();
                for (int y = y1; y < y2; y++)
                {
                    // The inner do-while advances y past the run; y-- leaves it on the run's last
                    // cell so the for's y++ starts after it. A change of colour ends a run too.
                    if (datas[x, y] != null && datas[x, y].c == '■')
                    {
                        int n = 0;
                        var col = datas[x, y].charcolor;
                        do
                        {
                            n++;
                            y++;
                        } while (y < y2 && datas[x, y] != null && datas[x, y].c == '■' && datas[x, y].charcolor == col);
                        // Insert at 0 reverses the order: runs 2 then 3 from top to bottom give
                        // the list [3, 2], lowest run first.
                        nums.Insert(0, new SquareNumber(n, short.MinValue, col));
                        y--;
                    }
                }
                // A column with no runs gets a single clue of 0, so every list has at least one
                // entry.
                if (nums.Count == 0)
                    nums.Add(new SquareNumber(0, short.MinValue, PencilColor.Black));
                mx = Math.Max(mx, nums.Count);
                hints0.Add(nums);
            }

            int my = 0;
            var hints1 = new List<List<SquareNumber>>();
            for (int y = y1; y < y2; y++)
            {
                var nums = new List<SquareNumber>();
                for (int x = x1; x < x2; x++)
                {
                    if (datas[x, y] != null && datas[x, y].c == '■')
                    {
                        int n = 0;
                        var col = datas[x, y].charcolor;
                        do
                        {
                            n++;
                            x++;
                        } while (x < x2 && datas[x, y] != null && datas[x, y].c == '■' && datas[x, y].charcolor == col);
                        nums.Insert(0, new SquareNumber(n, short.MinValue, col));
                        x--;
                    }
                }
                if (nums.Count == 0)
                    nums.Add(new SquareNumber(0, short.MinValue, PencilColor.Black));
                my = Math.Max(my, nums.Count);
                hints1.Add(nums);
            }

            // Left margin holds the most row clues and top margin the most column clues.
            pg.Margin = new Padding(my, mx, 0, 0);

            var sz = pg.Size;
            for (int x = 0; x < sz.Width; x++)
            {
                int n = hints0[x].Count;
                for (int y = 0; y < mx; y++)
                {
                    // List entry k goes to row -1 - k, so [3, 2] puts 3 at row -1 and 2 at row -2;
                    // rows past the list are cleared up to mx.
                    pg.SetNumber(x, -1 - y, (y >= n) ? null : hints0[x][y], true);
                }
            }
            for (int y = 0; y < pg.Size.Height; y++)
            {
                int n = hints1[y].Count;
                for (int x = 0; x < my; x++)
                    pg.SetNumber(-1 - x, y, (x >= n) ? null : hints1[y][x], true);
            }
            UpdatePuzzleForms();
            gridform.UpdateNumbers();
        }

        // 自動生成(カックロ型)
        private void OnClickNumKakkuro(object sender, EventArgs e)
        {
            // Scans each column bottom to top and each row right to left, summing full-width digit
            // cells; at the first non-digit cell after digits, the sum goes into that cell.
            var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            var datas = p.TempGridData;
            pg.ResetNumber();

            int x1 = pg.Margin.Left;
            int x2 = x1 + pg.Size.Width;
            int y1 = pg.Margin.Top;
            int y2 = y1 + pg.Size.Height;

            for (int x = x1; x < x2; x++)
            {
                int n = 0;
                for (int y = y2 - 1; y >= y1; y--)
                {
                    if (datas[x, y] != null && datas[x, y].c >= '０' && datas[x, y].c <= '９')
                    {
                        // Full-width digits count by their offset from '０': '３' then '５' add up to
                        // 8.
                        n += datas[x, y].c - '０';
                    }
                    else if (n != 0)
                    {
                        // Column sums go into a; a run reaching the grid's top edge has no cell to
                        // hold its sum and is dropped.
                        pg.SetNumber(x, y, new SquareNumber(n, short.MinValue, SelectColor), false);
                        n = 0;
                    }
                }
            }

            for (int y = y1; y < y2; y++)
            {
                int n = 0;
                for (int x = x2 - 1; x >= x1; x--)
                {
                    if (datas[x, y] != null && datas[x, y].c >= '０' && datas[x, y].c <= '９')
                    {
                        n += datas[x, y].c - '０';
                    }
                    else if (n != 0)
                    {
                        // Row sums go into b, on the number a column sum already created in that
                        // cell or on a new one whose a is short.MinValue.
                        var a = pg.GetNumber(x, y);
                        if (a == null)
                        {
                            a = new SquareNumber(short.MinValue, n, SelectColor);
                            pg.SetNumber(x, y, a, false);
                        }
                        else
                            a.b = n;
                        n = 0;
                    }
                }
            }
        }

        private void OnClickOutput(object sender, EventArgs e)
        {
            var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
            var datas = p.TempGridData;
            // The print item opens the output dialog in its simple mode; other senders open the
            // full one.
            bool issimple = sender == this.tsPrint;
            var f = new OutputForm(issimple, pg, datas);
            f.Icon = this.Icon;
            f.ShowDialog();
        }

        private void OnOpenDropDown(object sender, EventArgs e)
        {
            // The drop-down is rebuilt from recentfiles each time it opens.
            toolOpen.DropDown.Items.Clear();

            StringBuilder sb = new StringBuilder(256);
            foreach (string file in recentfiles)
            {
                // Long paths are shortened to fit the 256-character buffer for display; the item's
                // Tag keeps the full path for loading.
                PathCompactPathEx(sb, file, 256, 0);
                ToolStripMenuItem item = new ToolStripMenuItem(sb.ToString());
                item.Click += OnClickRecentFileMenu;
                item.Tag = file;
                toolOpen.DropDown.Items.Add(item);
            }
        }
        [DllImport("shlwapi", EntryPoint = "PathCompactPathEx")]
        static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        private void OnClickRecentFileMenu(object sender, EventArgs e)
        {
            if (CheckDirtyFile())
                return;
            LoadFile((string)((ToolStripMenuItem)sender).Tag);
        }

        /// <summary>
        /// Slot number and path of one RecentFile settings line; it serves as its own comparer so
        /// OnShown can keep entries sorted by slot.
        /// </summary>
        class RecentFileData : IComparer<RecentFileData>
        {
            public int pos;
            public string path;
            public RecentFileData(int p, string s)
            {
                this.pos = p;
                this.path = s;
            }

            public int Compare(RecentFileData x, RecentFileData y)
            {
                // Orders by slot number only; paths do not take part.
                return x.pos - y.pos;
            }
        }

        /// <summary>
        /// Trailer values read by OnWorkLoadFile and applied by LoadFile; version is the raw 16-bit
        /// version word.
        /// </summary>
        class PzlFileSetting
        {
            public int version;
            public bool shownavi;
            public bool showgrid;
            public bool showguide;
            public int charsize;
            public int[] seldics;
            public bool numcromode;
        }

        void AppendRecentFile(string path)
        {
            // Moves an existing path to the front instead of adding a duplicate and trims to
            // eight: opening the fifth of eight entries makes it first and shifts the earlier four
            // down.
            this.recentfiles.Remove(path);
            this.recentfiles.Insert(0, path);
            while (this.recentfiles.Count > 8)
                this.recentfiles.RemoveAt(8);
        }

        private void OnClickExportText(object sender, EventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = PzlPaint.Properties.Resources.TxtFilter + PzlPaint.Properties.Resources.HtmlFilter + PzlPaint.Common.Properties.Resources.AllFilter;
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;

            string path = dlg.FileName;
            string ext = Path.GetExtension(path).ToLower();
            // The extension chosen in the dialog decides the format; .html and .htm write a table,
            // anything else plain text.
            bool ishtml = ext == ".html" || ext == ".htm";

            FileStream fstream = null;
            try
            {
                fstream = new FileStream(path, FileMode.Create, FileAccess.Write);
                // HTML is written as UTF-8 to match the meta tag; plain text as UTF-16.
                StreamWriter sw = new StreamWriter(fstream, ishtml ? System.Text.Encoding.UTF8 : System.Text.Encoding.Unicode);
                if (ishtml)
                {
                    sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">");
                    sw.WriteLine("<html>");
                    sw.WriteLine("<head>");
                    sw.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
                    sw.WriteLine("</head>");
                    sw.WriteLine("<body>");
                    sw.WriteLine("<table>");
                }

                var p = this.mditab.TabControl.SelectedTab.Tag as PuzzleForm;
                if (p != null && p.TempGridData != null)
                {
                    int w = p.TempGridData.GetLength(0);
                    int h = p.TempGridData.GetLength(1);
                    for (int y = 0; y < h; y++)
                    {
                        if (ishtml)
                            sw.WriteLine("<tr>");
                        for (int x = 0; x < w; x++)
                        {
                            var data = p.TempGridData[x, y];
                            if (ishtml)
                                sw.Write("<td>");
                            // Empty cells, character 0 and colour 0 are written as a full-width
                            // space so columns stay aligned; '╳' becomes '✕' in plain text only,
                            // and HTML output escapes the character.
                            if (data == null || data.c == 0 || data.charcolor == 0)
                                sw.Write('　');
                            else if (!ishtml && data.c == '╳')
                                sw.Write('✕');
                            else if (ishtml)
                                sw.Write(System.Net.WebUtility.HtmlEncode(data.c.ToString()));
                            else
                                sw.Write(p.TempGridData[x, y].c);

                            if (ishtml)
                                sw.Write("</td>");
                        }
                        // Each grid row ends with a line break in both formats.
                        sw.WriteLine();
                        if (ishtml)
                            sw.WriteLine("</tr>");
                    }
                }

                if (ishtml)
                {
                    sw.WriteLine("</table>");
                    sw.WriteLine("</body>");
                    sw.WriteLine("</html>");
                }
                sw.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show(path + Environment.NewLine + ex.Message, PzlPaint.Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                if (fstream != null)
                    fstream.Close();
            }
        }

        private void OnClickInfo(object sender, EventArgs e)
        {
            var f = new VerForm();
            f.ShowDialog();
        }

        private void OnClickHelp(object sender, EventArgs e)
        {
            string path = Application.ExecutablePath;
            // Opens help.html beside the executable; a failure to start it is ignored.
            path = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + "help.html";

            try
            {
                Process.Start(path);
            }
            catch (Exception)
            { }
        }

        private void OnClickCharSize(object sender, EventArgs e)
        {
            var tool = new ToolStripMenuItem[]
            {
                toolCharLarge, toolCharMedium, toolCharSmall, toolCharHide
            };
            // Acts as a radio group: only the clicked size stays checked, then windows reload to
            // redraw.
            foreach (var menu in tool)
            {
                if (menu == sender)
                    menu.Checked = true;
                else
                    menu.Checked = false;
            }
            UpdatePuzzleForms();
        }

        private void OnClickUpgrade(object sender, EventArgs e)
        {
            // Opens the two resource strings with the shell's default handler.
            Process.Start(PzlPaint.Properties.Resources.str_DLUrl);
            Process.Start(PzlPaint.Properties.Resources.str_BuyNowAddress);
        }

        /// <summary>
        /// Zoom factors offered in the toolbar; windows store an index into this array, with index
        /// 4 at 100%.
        /// </summary>
        public static readonly float[] ZoomRate = new float[] { 0.1f, 0.25f, 0.5f, 0.8f, 1f, 1.2f, 1.5f, 2f, 4f, 8f };

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, menus, status bar and tab strip and wires their handlers;
        /// IsMdiContainer hosts the puzzle windows and KeyPreview lets OnKeyDown and OnKeyPress see
        /// keys before the focused child.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menu = new System.Windows.Forms.MenuStrip();
            this.status = new System.Windows.Forms.StatusStrip();
            this.tsState = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolNew = new System.Windows.Forms.ToolStripSplitButton();
            this.tsNewBlank = new System.Windows.Forms.ToolStripMenuItem();
            this.tsFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsFromScanner = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbUndo = new System.Windows.Forms.ToolStripButton();
            this.tbRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tbPan = new System.Windows.Forms.ToolStripButton();
            this.tbPen = new System.Windows.Forms.ToolStripButton();
            this.tbInput = new System.Windows.Forms.ToolStripButton();
            this.tbDictionary = new System.Windows.Forms.ToolStripButton();
            this.tbFill = new System.Windows.Forms.ToolStripButton();
            this.tbNumber = new System.Windows.Forms.ToolStripButton();
            this.tbLine = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbR0 = new System.Windows.Forms.ToolStripButton();
            this.tbR90 = new System.Windows.Forms.ToolStripButton();
            this.tbR180 = new System.Windows.Forms.ToolStripButton();
            this.tbR270 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsNumType = new System.Windows.Forms.ToolStripSplitButton();
            this.toolNumNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumHide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumCross = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumNumcro = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumKakkuro = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumKenken = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumShogi = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumChess = new System.Windows.Forms.ToolStripMenuItem();
            this.toolNumArrow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tcZoomRate = new System.Windows.Forms.ToolStripComboBox();
            this.tbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsPzlWins = new System.Windows.Forms.ToolStripSplitButton();
            this.tsmCreateWin = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWinDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmWinHorz = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWinVert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCascadeWin = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSepPzlWin = new System.Windows.Forms.ToolStripSeparator();
            this.toolWindow = new System.Windows.Forms.ToolStripSplitButton();
            this.toolWinPalette = new System.Windows.Forms.ToolStripMenuItem();
            this.toolWinGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.toolWinColor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolWinNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.toolWinDict = new System.Windows.Forms.ToolStripMenuItem();
            this.tool = new System.Windows.Forms.ToolStrip();
            this.tbBuy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolOpen = new System.Windows.Forms.ToolStripSplitButton();
            this.tbOutput = new System.Windows.Forms.ToolStripSplitButton();
            this.tsSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.tsImage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsText = new System.Windows.Forms.ToolStripMenuItem();
            this.tbImage = new System.Windows.Forms.ToolStripButton();
            this.tbText = new System.Windows.Forms.ToolStripButton();
            this.tbTools = new System.Windows.Forms.ToolStripSplitButton();
            this.tbNumReset = new System.Windows.Forms.ToolStripMenuItem();
            this.tbNumCross = new System.Windows.Forms.ToolStripMenuItem();
            this.tbNumNumcro = new System.Windows.Forms.ToolStripMenuItem();
            this.tbNumIllulog = new System.Windows.Forms.ToolStripMenuItem();
            this.tbNumKakkuro = new System.Windows.Forms.ToolStripMenuItem();
            this.tbShowNavi = new System.Windows.Forms.ToolStripButton();
            this.tbShowGrid = new System.Windows.Forms.ToolStripButton();
            this.tbShowGuide = new System.Windows.Forms.ToolStripButton();
            this.tsCharSize = new System.Windows.Forms.ToolStripSplitButton();
            this.toolCharLarge = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCharMedium = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCharSmall = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCharHide = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInfo = new System.Windows.Forms.ToolStripSplitButton();
            this.tsOverChar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.mditab = new MdiTabControl();
            this.status.SuspendLayout();
            this.tool.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menu
            // 
            resources.ApplyResources(this.menu, "menu");
            this.menu.Name = "menu";
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsState});
            resources.ApplyResources(this.status, "status");
            this.status.Name = "status";
            // 
            // tsState
            // 
            this.tsState.Name = "tsState";
            resources.ApplyResources(this.tsState, "tsState");
            // 
            // toolNew
            // 
            this.toolNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsNewBlank,
            this.tsFromFile,
            this.tsFromScanner});
            this.toolNew.Image = global::PzlPaint.Properties.Resources.newblank;
            resources.ApplyResources(this.toolNew, "toolNew");
            this.toolNew.Name = "toolNew";
            this.toolNew.ButtonClick += new System.EventHandler(this.OnClickNewBlank);
            // 
            // tsNewBlank
            // 
            this.tsNewBlank.Image = global::PzlPaint.Properties.Resources.newblank;
            this.tsNewBlank.Name = "tsNewBlank";
            resources.ApplyResources(this.tsNewBlank, "tsNewBlank");
            this.tsNewBlank.Click += new System.EventHandler(this.OnClickNewBlank);
            // 
            // tsFromFile
            // 
            this.tsFromFile.Image = global::PzlPaint.Properties.Resources.newfile;
            this.tsFromFile.Name = "tsFromFile";
            resources.ApplyResources(this.tsFromFile, "tsFromFile");
            this.tsFromFile.Click += new System.EventHandler(this.OnClickNewImage);
            // 
            // tsFromScanner
            // 
            this.tsFromScanner.Image = global::PzlPaint.Properties.Resources.scanner;
            resources.ApplyResources(this.tsFromScanner, "tsFromScanner");
            this.tsFromScanner.Name = "tsFromScanner";
            this.tsFromScanner.Click += new System.EventHandler(this.OnClickNewScan);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tbUndo
            // 
            this.tbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbUndo.Image = global::PzlPaint.Properties.Resources.undo;
            resources.ApplyResources(this.tbUndo, "tbUndo");
            this.tbUndo.Name = "tbUndo";
            this.tbUndo.Click += new System.EventHandler(this.OnClickUndo);
            // 
            // tbRedo
            // 
            this.tbRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRedo.Image = global::PzlPaint.Properties.Resources.redo;
            resources.ApplyResources(this.tbRedo, "tbRedo");
            this.tbRedo.Name = "tbRedo";
            this.tbRedo.Click += new System.EventHandler(this.OnClickRedo);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // tbPan
            // 
            this.tbPan.Checked = true;
            this.tbPan.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tbPan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPan.Image = global::PzlPaint.Properties.Resources.move;
            resources.ApplyResources(this.tbPan, "tbPan");
            this.tbPan.Name = "tbPan";
            this.tbPan.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbPen
            // 
            this.tbPen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbPen.Image = global::PzlPaint.Properties.Resources.pen;
            resources.ApplyResources(this.tbPen, "tbPen");
            this.tbPen.Name = "tbPen";
            this.tbPen.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbInput
            // 
            this.tbInput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbInput.Image = global::PzlPaint.Properties.Resources.keyboard;
            resources.ApplyResources(this.tbInput, "tbInput");
            this.tbInput.Name = "tbInput";
            this.tbInput.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbDictionary
            // 
            this.tbDictionary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbDictionary.Image = global::PzlPaint.Properties.Resources.book;
            resources.ApplyResources(this.tbDictionary, "tbDictionary");
            this.tbDictionary.Name = "tbDictionary";
            this.tbDictionary.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbFill
            // 
            this.tbFill.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbFill.Image = global::PzlPaint.Properties.Resources.fill;
            this.tbFill.Name = "tbFill";
            resources.ApplyResources(this.tbFill, "tbFill");
            this.tbFill.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbNumber
            // 
            this.tbNumber.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbNumber.Image = global::PzlPaint.Properties.Resources.number;
            resources.ApplyResources(this.tbNumber, "tbNumber");
            this.tbNumber.Name = "tbNumber";
            this.tbNumber.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbLine
            // 
            this.tbLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbLine.Image = global::PzlPaint.Properties.Resources.line;
            resources.ApplyResources(this.tbLine, "tbLine");
            this.tbLine.Name = "tbLine";
            this.tbLine.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tbR0
            // 
            this.tbR0.Checked = true;
            this.tbR0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tbR0.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbR0.Image = global::PzlPaint.Properties.Resources.arrow_up;
            resources.ApplyResources(this.tbR0, "tbR0");
            this.tbR0.Name = "tbR0";
            this.tbR0.Click += new System.EventHandler(this.OnRotateButtonClick);
            // 
            // tbR90
            // 
            this.tbR90.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbR90.Image = global::PzlPaint.Properties.Resources.arrow_right;
            resources.ApplyResources(this.tbR90, "tbR90");
            this.tbR90.Name = "tbR90";
            this.tbR90.Click += new System.EventHandler(this.OnRotateButtonClick);
            // 
            // tbR180
            // 
            this.tbR180.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbR180.Image = global::PzlPaint.Properties.Resources.arrow_down;
            resources.ApplyResources(this.tbR180, "tbR180");
            this.tbR180.Name = "tbR180";
            this.tbR180.Click += new System.EventHandler(this.OnRotateButtonClick);
            // 
            // tbR270
            // 
            this.tbR270.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbR270.Image = global::PzlPaint.Properties.Resources.arrow_left;
            resources.ApplyResources(this.tbR270, "tbR270");
            this.tbR270.Name = "tbR270";
            this.tbR270.Click += new System.EventHandler(this.OnRotateButtonClick);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // tsNumType
            // 
            this.tsNumType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsNumType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolNumNormal,
            this.toolNumHide,
            this.toolNumCross,
            this.toolNumNumcro,
            this.toolNumKakkuro,
            this.toolNumKenken,
            this.toolNumShogi,
            this.toolNumChess,
            this.toolNumArrow});
            resources.ApplyResources(this.tsNumType, "tsNumType");
            this.tsNumType.Name = "tsNumType";
            // 
            // toolNumNormal
            // 
            this.toolNumNormal.Image = global::PzlPaint.Properties.Resources.num_center;
            this.toolNumNormal.Name = "toolNumNormal";
            resources.ApplyResources(this.toolNumNormal, "toolNumNormal");
            this.toolNumNormal.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumHide
            // 
            this.toolNumHide.Image = global::PzlPaint.Properties.Resources.num_hide;
            this.toolNumHide.Name = "toolNumHide";
            resources.ApplyResources(this.toolNumHide, "toolNumHide");
            this.toolNumHide.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumCross
            // 
            this.toolNumCross.Image = global::PzlPaint.Properties.Resources.num_cross;
            this.toolNumCross.Name = "toolNumCross";
            resources.ApplyResources(this.toolNumCross, "toolNumCross");
            this.toolNumCross.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumNumcro
            // 
            this.toolNumNumcro.Image = global::PzlPaint.Properties.Resources.num_numcro;
            this.toolNumNumcro.Name = "toolNumNumcro";
            resources.ApplyResources(this.toolNumNumcro, "toolNumNumcro");
            this.toolNumNumcro.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumKakkuro
            // 
            this.toolNumKakkuro.Image = global::PzlPaint.Properties.Resources.num_kakkuro;
            this.toolNumKakkuro.Name = "toolNumKakkuro";
            resources.ApplyResources(this.toolNumKakkuro, "toolNumKakkuro");
            this.toolNumKakkuro.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumKenken
            // 
            this.toolNumKenken.Image = global::PzlPaint.Properties.Resources.num_kenken;
            this.toolNumKenken.Name = "toolNumKenken";
            resources.ApplyResources(this.toolNumKenken, "toolNumKenken");
            this.toolNumKenken.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumShogi
            // 
            this.toolNumShogi.Image = global::PzlPaint.Properties.Resources.num_shogi;
            this.toolNumShogi.Name = "toolNumShogi";
            resources.ApplyResources(this.toolNumShogi, "toolNumShogi");
            this.toolNumShogi.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumChess
            // 
            this.toolNumChess.Image = global::PzlPaint.Properties.Resources.num_chess;
            this.toolNumChess.Name = "toolNumChess";
            resources.ApplyResources(this.toolNumChess, "toolNumChess");
            this.toolNumChess.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolNumArrow
            // 
            this.toolNumArrow.Image = global::PzlPaint.Properties.Resources.num_arrow;
            this.toolNumArrow.Name = "toolNumArrow";
            resources.ApplyResources(this.toolNumArrow, "toolNumArrow");
            this.toolNumArrow.Click += new System.EventHandler(this.OnClickNumType);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tbZoomOut
            // 
            this.tbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomOut.Image = global::PzlPaint.Properties.Resources.zoomout;
            resources.ApplyResources(this.tbZoomOut, "tbZoomOut");
            this.tbZoomOut.Name = "tbZoomOut";
            this.tbZoomOut.Click += new System.EventHandler(this.OnZoomOutClick);
            // 
            // tcZoomRate
            // 
            resources.ApplyResources(this.tcZoomRate, "tcZoomRate");
            this.tcZoomRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcZoomRate.Name = "tcZoomRate";
            this.tcZoomRate.SelectedIndexChanged += new System.EventHandler(this.OnZoomRateChanged);
            // 
            // tbZoomIn
            // 
            this.tbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbZoomIn.Image = global::PzlPaint.Properties.Resources.zoomin;
            resources.ApplyResources(this.tbZoomIn, "tbZoomIn");
            this.tbZoomIn.Name = "tbZoomIn";
            this.tbZoomIn.Click += new System.EventHandler(this.OnZoomInClick);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // tsPzlWins
            // 
            this.tsPzlWins.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsPzlWins.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmCreateWin,
            this.tsmWinDuplicate,
            this.toolStripSeparator8,
            this.tsmWinHorz,
            this.tsmWinVert,
            this.tsmCascadeWin,
            this.tsSepPzlWin});
            this.tsPzlWins.Image = global::PzlPaint.Properties.Resources.editwin;
            resources.ApplyResources(this.tsPzlWins, "tsPzlWins");
            this.tsPzlWins.Name = "tsPzlWins";
            this.tsPzlWins.DropDownOpening += new System.EventHandler(this.OnPzlWinsOpening);
            // 
            // tsmCreateWin
            // 
            this.tsmCreateWin.Image = global::PzlPaint.Properties.Resources.addwin;
            resources.ApplyResources(this.tsmCreateWin, "tsmCreateWin");
            this.tsmCreateWin.Name = "tsmCreateWin";
            this.tsmCreateWin.Click += new System.EventHandler(this.OnClickAddWindow);
            // 
            // tsmWinDuplicate
            // 
            this.tsmWinDuplicate.Image = global::PzlPaint.Properties.Resources.dupwin;
            this.tsmWinDuplicate.Name = "tsmWinDuplicate";
            resources.ApplyResources(this.tsmWinDuplicate, "tsmWinDuplicate");
            this.tsmWinDuplicate.Click += new System.EventHandler(this.OnClickDuplicateWin);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // tsmWinHorz
            // 
            this.tsmWinHorz.Image = global::PzlPaint.Properties.Resources.tilevert;
            resources.ApplyResources(this.tsmWinHorz, "tsmWinHorz");
            this.tsmWinHorz.Name = "tsmWinHorz";
            this.tsmWinHorz.Click += new System.EventHandler(this.OnClickWinHorz);
            // 
            // tsmWinVert
            // 
            this.tsmWinVert.Image = global::PzlPaint.Properties.Resources.tilehorz;
            resources.ApplyResources(this.tsmWinVert, "tsmWinVert");
            this.tsmWinVert.Name = "tsmWinVert";
            this.tsmWinVert.Click += new System.EventHandler(this.OnClickWinVert);
            // 
            // tsmCascadeWin
            // 
            this.tsmCascadeWin.Image = global::PzlPaint.Properties.Resources.cascade;
            resources.ApplyResources(this.tsmCascadeWin, "tsmCascadeWin");
            this.tsmCascadeWin.Name = "tsmCascadeWin";
            this.tsmCascadeWin.Click += new System.EventHandler(this.OnClickWinCascade);
            // 
            // tsSepPzlWin
            // 
            this.tsSepPzlWin.Name = "tsSepPzlWin";
            resources.ApplyResources(this.tsSepPzlWin, "tsSepPzlWin");
            // 
            // toolWindow
            // 
            this.toolWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolWinPalette,
            this.toolWinGrid,
            this.toolWinColor,
            this.toolWinNumber,
            this.toolWinDict});
            this.toolWindow.Image = global::PzlPaint.Properties.Resources.toolwin;
            resources.ApplyResources(this.toolWindow, "toolWindow");
            this.toolWindow.Name = "toolWindow";
            // 
            // toolWinPalette
            // 
            this.toolWinPalette.CheckOnClick = true;
            this.toolWinPalette.Name = "toolWinPalette";
            resources.ApplyResources(this.toolWinPalette, "toolWinPalette");
            this.toolWinPalette.CheckedChanged += new System.EventHandler(this.OnToolWinCheckChanged);
            // 
            // toolWinGrid
            // 
            this.toolWinGrid.CheckOnClick = true;
            this.toolWinGrid.Name = "toolWinGrid";
            resources.ApplyResources(this.toolWinGrid, "toolWinGrid");
            this.toolWinGrid.CheckedChanged += new System.EventHandler(this.OnToolWinCheckChanged);
            // 
            // toolWinColor
            // 
            this.toolWinColor.Name = "toolWinColor";
            resources.ApplyResources(this.toolWinColor, "toolWinColor");
            this.toolWinColor.CheckedChanged += new System.EventHandler(this.OnToolWinCheckChanged);
            // 
            // toolWinNumber
            // 
            this.toolWinNumber.Name = "toolWinNumber";
            resources.ApplyResources(this.toolWinNumber, "toolWinNumber");
            this.toolWinNumber.CheckedChanged += new System.EventHandler(this.OnToolWinCheckChanged);
            // 
            // toolWinDict
            // 
            this.toolWinDict.Name = "toolWinDict";
            resources.ApplyResources(this.toolWinDict, "toolWinDict");
            this.toolWinDict.CheckedChanged += new System.EventHandler(this.OnToolWinCheckChanged);
            // 
            // tool
            // 
            this.tool.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbBuy,
            this.toolStripSeparator11,
            this.toolNew,
            this.toolOpen,
            this.tbOutput,
            this.toolStripSeparator2,
            this.tbUndo,
            this.tbRedo,
            this.toolStripSeparator7,
            this.tbPan,
            this.tbPen,
            this.tbInput,
            this.tbDictionary,
            this.tbFill,
            this.tbNumber,
            this.tbLine,
            this.tbImage,
            this.tbText,
            this.tbTools,
            this.toolStripSeparator3,
            this.tbR0,
            this.tbR90,
            this.tbR180,
            this.tbR270,
            this.toolStripSeparator6,
            this.tbShowNavi,
            this.tbShowGrid,
            this.tbShowGuide,
            this.tsCharSize,
            this.tsNumType,
            this.toolStripSeparator4,
            this.tbZoomOut,
            this.tcZoomRate,
            this.tbZoomIn,
            this.toolStripSeparator5,
            this.tsPzlWins,
            this.toolWindow,
            this.tsInfo});
            resources.ApplyResources(this.tool, "tool");
            this.tool.Name = "tool";
            // 
            // tbBuy
            // 
            this.tbBuy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbBuy.Image = global::PzlPaint.Properties.Resources.cart;
            this.tbBuy.Name = "tbBuy";
            resources.ApplyResources(this.tbBuy, "tbBuy");
            this.tbBuy.Click += new System.EventHandler(this.OnClickUpgrade);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // toolOpen
            // 
            this.toolOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolOpen.Image = global::PzlPaint.Properties.Resources.open;
            resources.ApplyResources(this.toolOpen, "toolOpen");
            this.toolOpen.Name = "toolOpen";
            this.toolOpen.ButtonClick += new System.EventHandler(this.OnClickLoadFile);
            this.toolOpen.DropDownOpening += new System.EventHandler(this.OnOpenDropDown);
            // 
            // tbOutput
            // 
            this.tbOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbOutput.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSave,
            this.tsSaveAs,
            this.tsPrint,
            this.tsImage,
            this.tsText});
            this.tbOutput.Image = global::PzlPaint.Properties.Resources.save;
            resources.ApplyResources(this.tbOutput, "tbOutput");
            this.tbOutput.Name = "tbOutput";
            this.tbOutput.ButtonClick += new System.EventHandler(this.OnClickSaveFile);
            // 
            // tsSave
            // 
            this.tsSave.Image = global::PzlPaint.Properties.Resources.save;
            this.tsSave.Name = "tsSave";
            resources.ApplyResources(this.tsSave, "tsSave");
            this.tsSave.Click += new System.EventHandler(this.OnClickSaveFile);
            // 
            // tsSaveAs
            // 
            this.tsSaveAs.Image = global::PzlPaint.Properties.Resources.saveas;
            this.tsSaveAs.Name = "tsSaveAs";
            resources.ApplyResources(this.tsSaveAs, "tsSaveAs");
            this.tsSaveAs.Click += new System.EventHandler(this.OnClickSaveFile);
            // 
            // tsPrint
            // 
            this.tsPrint.Image = global::PzlPaint.Properties.Resources.print;
            this.tsPrint.Name = "tsPrint";
            resources.ApplyResources(this.tsPrint, "tsPrint");
            this.tsPrint.Click += new System.EventHandler(this.OnClickOutput);
            // 
            // tsImage
            // 
            this.tsImage.Image = global::PzlPaint.Properties.Resources.imgfile;
            this.tsImage.Name = "tsImage";
            resources.ApplyResources(this.tsImage, "tsImage");
            this.tsImage.Click += new System.EventHandler(this.OnClickOutput);
            // 
            // tsText
            // 
            this.tsText.Image = global::PzlPaint.Properties.Resources.textfile;
            this.tsText.Name = "tsText";
            resources.ApplyResources(this.tsText, "tsText");
            this.tsText.Click += new System.EventHandler(this.OnClickExportText);
            // 
            // tbImage
            // 
            this.tbImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbImage.Image = global::PzlPaint.Properties.Resources.images;
            resources.ApplyResources(this.tbImage, "tbImage");
            this.tbImage.Name = "tbImage";
            this.tbImage.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbText
            // 
            this.tbText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbText.Image = global::PzlPaint.Properties.Resources.text;
            resources.ApplyResources(this.tbText, "tbText");
            this.tbText.Name = "tbText";
            this.tbText.Click += new System.EventHandler(this.OnCursorButtonClick);
            // 
            // tbTools
            // 
            this.tbTools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbNumReset,
            this.tbNumCross,
            this.tbNumNumcro,
            this.tbNumIllulog,
            this.tbNumKakkuro});
            this.tbTools.Image = global::PzlPaint.Properties.Resources.gear;
            this.tbTools.Name = "tbTools";
            resources.ApplyResources(this.tbTools, "tbTools");
            // 
            // tbNumReset
            // 
            this.tbNumReset.Name = "tbNumReset";
            resources.ApplyResources(this.tbNumReset, "tbNumReset");
            this.tbNumReset.Click += new System.EventHandler(this.OnClickNumReset);
            // 
            // tbNumCross
            // 
            this.tbNumCross.Name = "tbNumCross";
            resources.ApplyResources(this.tbNumCross, "tbNumCross");
            this.tbNumCross.Click += new System.EventHandler(this.OnClickNumCrossword);
            // 
            // tbNumNumcro
            // 
            this.tbNumNumcro.Name = "tbNumNumcro";
            resources.ApplyResources(this.tbNumNumcro, "tbNumNumcro");
            this.tbNumNumcro.Click += new System.EventHandler(this.OnClickNumNumcro);
            // 
            // tbNumIllulog
            // 
            this.tbNumIllulog.Name = "tbNumIllulog";
            resources.ApplyResources(this.tbNumIllulog, "tbNumIllulog");
            this.tbNumIllulog.Click += new System.EventHandler(this.OnClickNumIllulogi);
            // 
            // tbNumKakkuro
            // 
            this.tbNumKakkuro.Name = "tbNumKakkuro";
            resources.ApplyResources(this.tbNumKakkuro, "tbNumKakkuro");
            this.tbNumKakkuro.Click += new System.EventHandler(this.OnClickNumKakkuro);
            // 
            // tbShowNavi
            // 
            this.tbShowNavi.CheckOnClick = true;
            this.tbShowNavi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShowNavi.Image = global::PzlPaint.Properties.Resources.navi;
            resources.ApplyResources(this.tbShowNavi, "tbShowNavi");
            this.tbShowNavi.Name = "tbShowNavi";
            this.tbShowNavi.Click += new System.EventHandler(this.OnShowChanged);
            // 
            // tbShowGrid
            // 
            this.tbShowGrid.Checked = true;
            this.tbShowGrid.CheckOnClick = true;
            this.tbShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tbShowGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShowGrid.Image = global::PzlPaint.Properties.Resources.grid;
            resources.ApplyResources(this.tbShowGrid, "tbShowGrid");
            this.tbShowGrid.Name = "tbShowGrid";
            this.tbShowGrid.CheckedChanged += new System.EventHandler(this.OnShowChanged);
            // 
            // tbShowGuide
            // 
            this.tbShowGuide.CheckOnClick = true;
            this.tbShowGuide.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbShowGuide.Image = global::PzlPaint.Properties.Resources.guide;
            resources.ApplyResources(this.tbShowGuide, "tbShowGuide");
            this.tbShowGuide.Name = "tbShowGuide";
            this.tbShowGuide.CheckedChanged += new System.EventHandler(this.OnShowChanged);
            // 
            // tsCharSize
            // 
            this.tsCharSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsCharSize.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolCharLarge,
            this.toolCharMedium,
            this.toolCharSmall,
            this.toolCharHide});
            this.tsCharSize.Image = global::PzlPaint.Properties.Resources.A0;
            this.tsCharSize.Name = "tsCharSize";
            resources.ApplyResources(this.tsCharSize, "tsCharSize");
            // 
            // toolCharLarge
            // 
            this.toolCharLarge.CheckOnClick = true;
            this.toolCharLarge.Name = "toolCharLarge";
            resources.ApplyResources(this.toolCharLarge, "toolCharLarge");
            this.toolCharLarge.Click += new System.EventHandler(this.OnClickCharSize);
            // 
            // toolCharMedium
            // 
            this.toolCharMedium.Checked = true;
            this.toolCharMedium.CheckOnClick = true;
            this.toolCharMedium.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolCharMedium.Name = "toolCharMedium";
            resources.ApplyResources(this.toolCharMedium, "toolCharMedium");
            this.toolCharMedium.Click += new System.EventHandler(this.OnClickCharSize);
            // 
            // toolCharSmall
            // 
            this.toolCharSmall.CheckOnClick = true;
            this.toolCharSmall.Name = "toolCharSmall";
            resources.ApplyResources(this.toolCharSmall, "toolCharSmall");
            this.toolCharSmall.Click += new System.EventHandler(this.OnClickCharSize);
            // 
            // toolCharHide
            // 
            this.toolCharHide.CheckOnClick = true;
            this.toolCharHide.Name = "toolCharHide";
            resources.ApplyResources(this.toolCharHide, "toolCharHide");
            this.toolCharHide.Click += new System.EventHandler(this.OnClickCharSize);
            // 
            // tsInfo
            // 
            this.tsInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsInfo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsOverChar,
            this.toolStripSeparator10,
            this.tsHelp,
            this.tsVersion});
            this.tsInfo.Image = global::PzlPaint.Properties.Resources.information;
            resources.ApplyResources(this.tsInfo, "tsInfo");
            this.tsInfo.Name = "tsInfo";
            // 
            // tsOverChar
            // 
            this.tsOverChar.CheckOnClick = true;
            this.tsOverChar.Name = "tsOverChar";
            resources.ApplyResources(this.tsOverChar, "tsOverChar");
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // tsHelp
            // 
            this.tsHelp.Image = global::PzlPaint.Properties.Resources.help;
            this.tsHelp.Name = "tsHelp";
            resources.ApplyResources(this.tsHelp, "tsHelp");
            this.tsHelp.Click += new System.EventHandler(this.OnClickHelp);
            // 
            // tsVersion
            // 
            this.tsVersion.Image = global::PzlPaint.Properties.Resources.main16;
            this.tsVersion.Name = "tsVersion";
            resources.ApplyResources(this.tsVersion, "tsVersion");
            this.tsVersion.Click += new System.EventHandler(this.OnClickInfo);
            // 
            // miHelp
            // 
            this.miHelp.Image = global::PzlPaint.Properties.Resources.help;
            this.miHelp.Name = "miHelp";
            resources.ApplyResources(this.miHelp, "miHelp");
            this.miHelp.Click += new System.EventHandler(this.OnClickHelp);
            // 
            // miVersion
            // 
            this.miVersion.Image = global::PzlPaint.Properties.Resources.information;
            this.miVersion.Name = "miVersion";
            resources.ApplyResources(this.miVersion, "miVersion");
            this.miVersion.Click += new System.EventHandler(this.OnClickInfo);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // mditab
            // 
            resources.ApplyResources(this.mditab, "mditab");
            this.mditab.Name = "mditab";
            this.mditab.MdiClick += new MdiButtonClicked(this.OnMdiButtonClick);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.status);
            this.Controls.Add(this.mditab);
            this.Controls.Add(this.menu);
            this.Controls.Add(this.tool);
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menu;
            this.Name = "MainForm";
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.tool.ResumeLayout(false);
            this.tool.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menu;
        /// <summary>
        /// Tab strip for the MDI children; each tab page's Tag holds its PuzzleForm, which several
        /// handlers read from SelectedTab.
        /// </summary>
        private MdiTabControl mditab;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.StatusStrip status;
        private System.Windows.Forms.ToolStripStatusLabel tsState;
        private System.Windows.Forms.ToolStripSplitButton toolNew;
        private System.Windows.Forms.ToolStripMenuItem tsNewBlank;
        private System.Windows.Forms.ToolStripMenuItem tsFromFile;
        private System.Windows.Forms.ToolStripMenuItem tsFromScanner;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tbUndo;
        private System.Windows.Forms.ToolStripButton tbRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton tbPan;
        private System.Windows.Forms.ToolStripButton tbPen;
        private System.Windows.Forms.ToolStripButton tbInput;
        private System.Windows.Forms.ToolStripButton tbDictionary;
        private System.Windows.Forms.ToolStripButton tbFill;
        private System.Windows.Forms.ToolStripButton tbNumber;
        private System.Windows.Forms.ToolStripButton tbLine;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tbR0;
        private System.Windows.Forms.ToolStripButton tbR90;
        private System.Windows.Forms.ToolStripButton tbR180;
        private System.Windows.Forms.ToolStripButton tbR270;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSplitButton tsNumType;
        private System.Windows.Forms.ToolStripMenuItem toolNumNormal;
        private System.Windows.Forms.ToolStripMenuItem toolNumHide;
        private System.Windows.Forms.ToolStripMenuItem toolNumCross;
        private System.Windows.Forms.ToolStripMenuItem toolNumNumcro;
        private System.Windows.Forms.ToolStripMenuItem toolNumKakkuro;
        private System.Windows.Forms.ToolStripMenuItem toolNumKenken;
        private System.Windows.Forms.ToolStripMenuItem toolNumShogi;
        private System.Windows.Forms.ToolStripMenuItem toolNumChess;
        private System.Windows.Forms.ToolStripMenuItem toolNumArrow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tbZoomOut;
        /// <summary>
        /// SelectedIndex is an index into ZoomRate and is copied to and from the active puzzle
        /// window.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox tcZoomRate;
        private System.Windows.Forms.ToolStripButton tbZoomIn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSplitButton tsPzlWins;
        private System.Windows.Forms.ToolStripMenuItem tsmCreateWin;
        private System.Windows.Forms.ToolStripMenuItem tsmWinDuplicate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem tsmWinHorz;
        private System.Windows.Forms.ToolStripMenuItem tsmWinVert;
        private System.Windows.Forms.ToolStripMenuItem tsmCascadeWin;
        private System.Windows.Forms.ToolStripSeparator tsSepPzlWin;
        private System.Windows.Forms.ToolStripSplitButton toolWindow;
        private System.Windows.Forms.ToolStripMenuItem toolWinPalette;
        private System.Windows.Forms.ToolStripMenuItem toolWinGrid;
        private System.Windows.Forms.ToolStripMenuItem toolWinColor;
        private System.Windows.Forms.ToolStripMenuItem toolWinNumber;
        private System.Windows.Forms.ToolStripMenuItem toolWinDict;
        /// <summary>
        /// Its first two items are removed in the constructor after being added here.
        /// </summary>
        private System.Windows.Forms.ToolStrip tool;
        private System.Windows.Forms.ToolStripSplitButton tbOutput;
        private System.Windows.Forms.ToolStripMenuItem tsSave;
        private System.Windows.Forms.ToolStripMenuItem tsSaveAs;
        private System.Windows.Forms.ToolStripMenuItem tsPrint;
        private System.Windows.Forms.ToolStripMenuItem tsImage;
        private System.Windows.Forms.ToolStripSplitButton tbTools;
        private System.Windows.Forms.ToolStripMenuItem tbNumCross;
        private System.Windows.Forms.ToolStripMenuItem tbNumNumcro;
        private System.Windows.Forms.ToolStripMenuItem tbNumIllulog;
        private System.Windows.Forms.ToolStripMenuItem tbNumKakkuro;
        private System.Windows.Forms.ToolStripMenuItem tbNumReset;
        private System.Windows.Forms.ToolStripButton tbImage;
        private System.Windows.Forms.ToolStripSplitButton toolOpen;
        private System.Windows.Forms.ToolStripButton tbShowGrid;
        private System.Windows.Forms.ToolStripMenuItem tsText;
        private System.Windows.Forms.ToolStripButton tbShowNavi;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miVersion;
        private System.Windows.Forms.ToolStripSplitButton tsInfo;
        /// <summary>
        /// Its check is exposed as ForbidFill and saved in the settings file under that name.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsOverChar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem tsHelp;
        private System.Windows.Forms.ToolStripMenuItem tsVersion;
        private System.Windows.Forms.ToolStripButton tbShowGuide;
        private System.Windows.Forms.ToolStripSplitButton tsCharSize;
        private System.Windows.Forms.ToolStripMenuItem toolCharLarge;
        private System.Windows.Forms.ToolStripMenuItem toolCharMedium;
        private System.Windows.Forms.ToolStripMenuItem toolCharSmall;
        private System.Windows.Forms.ToolStripMenuItem toolCharHide;
        private System.Windows.Forms.ToolStripButton tbText;
        private System.Windows.Forms.ToolStripButton tbBuy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
    }
}
