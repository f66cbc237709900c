using System.Drawing;
using System.Windows.Forms;
using PzlPaint;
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
    }
}
