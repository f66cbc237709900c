using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PzlPaint;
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
            using (var mf = new MainForm())
            {
                ((ToolStripMenuItem)typeof(MainForm).GetField("tsOverChar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mf)).Checked = true;
                mf.PuzzleGrid.SetNumber(0, 0, new SquareNumber(1, SquareNumber.NO_NUMBER));
                mf.PuzzleGrid.SetNumber(1, 0, new SquareNumber(2, SquareNumber.NO_NUMBER));
                var pf = (PuzzleForm)mf.MdiChildren[0];
                typeof(PuzzleForm).GetField("mainform", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pf, mf);
                while (pf.IsBusy) Thread.Sleep(10);
                pf.AppendHistory(1, 'ア', PencilColor.Black, CharRotate.R0);
                pf.AppendHistory(2, 'ア', PencilColor.Black, CharRotate.R0);
                Assert.Equal(2, pf.GetListData().Count);
                Assert.NotEqual(string.Empty, pf.Memo);
            }
        }
    }
}
