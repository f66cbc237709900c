using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PzlPaint;
using Xunit;

namespace PzlPaint.Tests
{
    public class OutputTests
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        // Saves a 3 x 3 puzzle with a red 'A' and a blue left line in cell (1,1) at 40 px a cell
        // through OutputForm's image output; leaveOut checks the colour button of red characters.
        static Bitmap Output(bool leaveOut)
        {
            var grids = new ShowGridData[3, 3];
            grids[1, 1] = new ShowGridData { c = 'A', charcolor = PencilColor.Red, leftlinecolor = PencilColor.Blue };
            string file = Path.Combine(Path.GetTempPath(), "pzlpaint-output-test.png");
            using (var f = new OutputForm(false, new PuzzleGrid(new Size(3, 3), new Padding(0)), grids))
            {
                T<RadioButton>(f, "rdoFixGrid").Checked = true;
                T<NumericUpDown>(f, "numGridSz").Value = 40;
                ((CheckBox[,])typeof(OutputForm).GetField("withoutcolor", Any).GetValue(f))[0, (int)PencilColor.Red - 1].Checked = leaveOut;
                typeof(OutputForm).GetMethod("UpdateOutputData", Any).Invoke(f, null);
                object d = typeof(OutputForm).GetField("d", Any).GetValue(null);
                d.GetType().GetField("savename").SetValue(d, file);
                typeof(OutputForm).GetField("w", Any).SetValue(f, new BackgroundWorker { WorkerReportsProgress = true });
                typeof(OutputForm).GetMethod("OnWorkOutPicture", Any).Invoke(f, new object[] { null, new DoWorkEventArgs(null) });
            }
            using (var b = new Bitmap(file))
                return new Bitmap(b);
        }

        static TC T<TC>(Form f, string name) => (TC)typeof(OutputForm).GetField(name, Any).GetValue(f);

        static int RedPixels(Bitmap b)
        {
            int n = 0;
            for (int y = 42; y < 80; y++)
                for (int x = 44; x < 80; x++)
                    if (b.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) n++;
            return n;
        }

        [Fact]
        public void ImageOutputDrawsTheCharacterAndTheLineInTheirCell()
        {
            using (var b = Output(false))
            {
                Assert.Equal(new Size(122, 122), b.Size);
                Assert.True(RedPixels(b) > 20);
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(42, 60).ToArgb());
            }
        }

        [Fact]
        public void ACharacterColourLeftOutIsNotDrawn()
        {
            using (var b = Output(true))
            {
                Assert.Equal(0, RedPixels(b));
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(42, 60).ToArgb());
            }
        }
    }
}
