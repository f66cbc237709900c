using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class FillTests
    {
        // With forbid overwriting on, filling a second group with the character the last fill used
        // is refused, with a note in the memo.
        [Fact]
        public void ForbidOverwritingRefusesTheCharacterOfTheFillJustMade()
        {
            MainForm main = Program.Start();
            try
            {
                Program.Field<ToolStripMenuItem>(main, "tsOverChar").Checked = true;
                main.PuzzleGrid.SetNumber(0, 0, new SquareNumber(1, SquareNumber.NO_NUMBER));
                main.PuzzleGrid.SetNumber(1, 0, new SquareNumber(2, SquareNumber.NO_NUMBER));
                var pf = (PuzzleForm)main.ActiveMdiChild;
                pf.AppendHistory(1, 'ア', PencilColor.Black, CharRotate.R0);
                pf.AppendHistory(2, 'ア', PencilColor.Black, CharRotate.R0);
                Assert.Equal(2, pf.GetListData().Count);
                Assert.NotEqual(string.Empty, pf.Memo);
            }
            finally
            {
                main.Dispose();
            }
        }
    }
}
