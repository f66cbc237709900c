using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class NumberingTests
    {
        // The crossword and numcro numberings set numbers in array coordinates (shift false). With a
        // left and top margin the last column and row of the puzzle still take them.
        [Fact]
        public void NumberSetInArrayCoordinatesReachesTheLastCellBesideLeftAndTopMargins()
        {
            var pg = new PuzzleGrid(new Size(5, 5), new Padding(2, 1, 0, 0));
            var num = new SquareNumber(10, SquareNumber.NO_NUMBER);
            pg.SetNumber(2 + 4, 1 + 4, num, false);
            Assert.Same(num, pg.GetNumber(4, 4, true));
        }

        // Kakkuro numbering puts a run's sum in the cell above it (first number) and in the cell
        // left of it (second number), also when the puzzle has a left and top margin.
        [Fact]
        public void KakkuroSumsGoAboveAndLeftOfTheRunBesideMargins()
        {
            MainForm main = Program.Start();
            try
            {
                var pg = main.PuzzleGrid;
                pg.Margin = new Padding(1, 1, 0, 0);
                var pf = (PuzzleForm)main.ActiveMdiChild;
                pf.UpdatePuzzleData();
                Program.WaitIdle(main);
                pf.TempGridData[1 + 1, 1 + 1] = new ShowGridData { c = '３' };
                pf.TempGridData[1 + 2, 1 + 1] = new ShowGridData { c = '４' };
                Program.Call(main, "OnClickNumKakkuro", null, null);
                Assert.Equal(3, pg.GetNumber(1, 0, true).a);
                Assert.Equal(4, pg.GetNumber(2, 0, true).a);
                Assert.Equal(7, pg.GetNumber(0, 1, true).b);
            }
            finally
            {
                main.Dispose();
            }
        }

        // An arrow-style number as tall as its cell is drawn inside the cell when the panel paints.
        [Fact]
        public void ArrowNumberPutsInkInItsCell()
        {
            MainForm main = Program.Start();
            try
            {
                main.PuzzleGrid.SetNumber(0, 0, new SquareNumber(12, SquareNumber.NO_NUMBER));
                Program.Call(main, "OnClickNumType", Program.Field<ToolStripMenuItem>(main, "toolNumArrow"), null);
                Control panel = ((PuzzleForm)main.ActiveMdiChild).PuzzleGridPanel;
                var cell = (RectangleF)Program.Call(panel, "get_DrawRect");
                SizeF size = main.PuzzleGrid.GridSize;
                int ink = 0;
                using (var b = new Bitmap(panel.Width, panel.Height))
                {
                    using (Graphics g = Graphics.FromImage(b))
                        Program.Call(panel, "OnPaint", new PaintEventArgs(g, panel.ClientRectangle));
                    for (int y = (int)cell.Top + 2; y < cell.Top + size.Height - 2; y++)
                        for (int x = (int)cell.Left + 2; x < cell.Left + size.Width - 2; x++)
                            if (b.GetPixel(x, y).GetBrightness() < 0.5f) ink++;
                }
                Assert.True(ink > 20);
            }
            finally
            {
                main.Dispose();
            }
        }

        // Taking a row off the top margin and a column off the left margin keeps the puzzle's
        // size, so the number in its last cell stays.
        [Fact]
        public void ShrinkingTheTopAndLeftMarginsKeepsTheLastCellsNumber()
        {
            var pg = new PuzzleGrid(new Size(5, 5), new Padding(2, 2, 0, 0));
            var num = new SquareNumber(10, SquareNumber.NO_NUMBER);
            pg.SetNumber(4, 4, num);
            pg.Margin = new Padding(1, 1, 0, 0);
            Assert.Same(num, pg.GetNumber(4, 4, true));
        }
    }
}
