/*
 * Tests a PuzzleForm's edit history in a running main window. One test adds an entry of each kind
 * and saves two windows. It then loads the file back and checks the entries, the cells they
 * rebuild and the grid number. The others check that Undo and Redo rebuild the cells, and that
 * erasing a later entry keeps the current one. Program.WaitIdle follows each step that rebuilds
 * the cells, before the cells are read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace PzlPaint.Tests
{
    public class EditDataTests
    {
        [Fact]
        public void SaveAndLoadBringBackEveryKindOfEntryInEveryWindow()
        {
            string path = Path.Combine(Path.GetTempPath(), "kinds.pzl");
            MainForm main = Program.Start();
            try
            {
                // Gives cell (4, 4) the number 7, which the fill entry below uses to find its
                // cell.
                main.PuzzleGrid.SetNumber(4, 4, new SquareNumber(7, SquareNumber.NO_NUMBER));
                var pf = (PuzzleForm)main.ActiveMdiChild;
                // Given from (3, 1) to (1, 1); after loading, its points come back as (1, 1) and
                // (3, 1), and the middle cell (2, 1) holds the character.
                pf.AppendHistory('ア', PencilColor.Red, CharRotate.R90, new Point(3, 1), new Point(1, 1));
                // Its second character lands one row down, at (0, 6).
                pf.AppendHistory("ねこ", PencilColor.Blue, CharRotate.R180, new Point(0, 5));
                // Sets the line colours of the cells it joins, such as the bottom of (2, 0) and
                // the top of (2, 1).
                pf.AppendHistory(new PointF(2.5f, 0.5f), new PointF(2.5f, 3.5f), PencilColor.Green);
                // Puts X in every cell numbered 7, here (4, 4).
                pf.AppendHistory(7, 'X', PencilColor.Black, CharRotate.R0);
                pf.Memo = "memo";
                // A second window, so the save and load cover two, found below by the first
                // window's memo.
                Program.Call(main, "OnClickAddWindow", main, EventArgs.Empty);
                main.FilePath = path;
                Program.Call(main, "OnClickSaveFile", main, EventArgs.Empty);

                Assert.True(main.LoadFile(path));
                Program.WaitIdle(main);
                Assert.Equal(2, main.MdiChildren.Length);
                var loaded = main.MdiChildren.Cast<PuzzleForm>().Single(f => f.Memo == "memo");
                var items = loaded.HistoryListBox.Items;
                // One item sits at index 0 ahead of the four entries, so they are items 1 to 4.
                Assert.Equal(5, items.Count);
                var stamp = (StampGridData)items[1];
                Assert.Equal(new object[] { 'ア', PencilColor.Red, CharRotate.R90, new Point(1, 1), new Point(3, 1) },
                    new object[] { stamp.c, stamp.color, stamp.rotate, stamp.spt, stamp.ept });
                var key = (KeywordGridData)items[2];
                Assert.Equal(new object[] { "ねこ", PencilColor.Blue, CharRotate.R180, new Point(0, 5) },
                    new object[] { key.text, key.color, key.rotate, key.spt });
                var line = (LineGridData)items[3];
                Assert.Equal(new object[] { new PointF(2.5f, 0.5f), new PointF(2.5f, 3.5f), PencilColor.Green },
                    new object[] { line.spt, line.ept, line.color });
                var fill = (FillCharGridData)items[4];
                Assert.Equal(new object[] { (ushort)7, 'X', PencilColor.Black, CharRotate.R0 },
                    new object[] { fill.number, fill.c, fill.color, fill.rotate });

                // Indexed [x, y], so [0, 6] is column 0, row 6.
                ShowGridData[,] cells = loaded.TempGridData;
                Assert.Equal('ア', cells[2, 1].c);
                Assert.Equal('こ', cells[0, 6].c);
                Assert.Equal(PencilColor.Green, cells[2, 1].ctoplinecolor);
                Assert.Equal(PencilColor.Green, cells[2, 0].cbottomlinecolor);
                Assert.Equal('X', cells[4, 4].c);
                Assert.Equal(7, main.PuzzleGrid.GetNumber(4, 4).a);
            }
            finally
            {
                main.Dispose();
            }
        }

        [Fact]
        public void UndoRebuildsWithoutTheLastEntryAndRedoPutsItBack()
        {
            MainForm main = Program.Start();
            try
            {
                var pf = (PuzzleForm)main.ActiveMdiChild;
                pf.AppendHistory('A', PencilColor.Black, CharRotate.R0, new Point(0, 0), new Point(0, 0));
                // B spans (0, 0) to (1, 0), overwriting A at (0, 0).
                pf.AppendHistory('B', PencilColor.Black, CharRotate.R0, new Point(0, 0), new Point(1, 0));

                pf.Undo();
                Program.WaitIdle(main);
                Assert.Equal('A', pf.TempGridData[0, 0].c);
                // Cell (1, 0) was only ever written by B, so it is empty again.
                Assert.Null(pf.TempGridData[1, 0]);
                Assert.True(pf.CanRedo);

                pf.Redo();
                Assert.Equal('B', pf.TempGridData[0, 0].c);
                Assert.Equal('B', pf.TempGridData[1, 0].c);
                Assert.False(pf.CanRedo);
                // Redo moves back to B without adding an entry: index 0 plus A and B.
                Assert.Equal(3, pf.HistoryListBox.Items.Count);
            }
            finally
            {
                main.Dispose();
            }
        }

        // Erasing a selected entry that lies after the current one leaves the current entry, and
        // the cells it set, as they were.
        [Fact]
        public void ErasingAnEntryAfterTheCurrentOneKeepsTheCurrentEntry()
        {
            MainForm main = Program.Start();
            try
            {
                var pf = (PuzzleForm)main.ActiveMdiChild;
                pf.AppendHistory('A', PencilColor.Black, CharRotate.R0, new Point(0, 0), new Point(0, 0));
                pf.AppendHistory('B', PencilColor.Black, CharRotate.R0, new Point(1, 0), new Point(1, 0));
                pf.Undo();
                Program.WaitIdle(main);

                // Index 2 is B, which lies after A, the current entry since the Undo.
                pf.HistoryListBox.SetSelected(2, true);
                Program.Call(pf, "OnClickEraseSel", pf, EventArgs.Empty);
                Program.WaitIdle(main);
                Assert.Equal(2, pf.HistoryListBox.Items.Count);
                // Null-conditional, because a cell nothing wrote is null.
                Assert.Equal('A', pf.TempGridData[0, 0]?.c);
            }
            finally
            {
                main.Dispose();
            }
        }
    }
}
