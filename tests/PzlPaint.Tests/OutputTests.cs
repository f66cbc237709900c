/*
 * Exercises OutputForm's image and print output on a 3 x 3 puzzle with one red character and one
 * blue left line in the middle square. Dialog sets the form up through its private controls.
 * Output runs the image job directly on the test thread, while RunOutput runs it on a
 * BackgroundWorker and pumps messages so that progress, completion and cancel go through the
 * dialog's handlers. The image tests check pixels at 40 px a square, and the print tests render
 * into a PreviewPrintController and look at the page bitmap.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PzlPaint;
using Xunit;

namespace PzlPaint.Tests
{
    public class OutputTests
    {
        /// <summary>
        /// Binding flags for private fields, with Static included so the field d can be read with a
        /// null target.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        // OutputForm on a 3 x 3 puzzle with a red 'A' and a blue left line in cell (1,1), set to a
        // fixed square size; leaveOut checks the colour button of red characters.
        static OutputForm Dialog(bool print, decimal size, bool leaveOut)
        {
            var grids = new ShowGridData[3, 3];
            grids[1, 1] = new ShowGridData { c = 'A', charcolor = PencilColor.Red, leftlinecolor = PencilColor.Blue };
            var f = new OutputForm(print, new PuzzleGrid(new Size(3, 3), new Padding(0)), grids);
            Program.Field<RadioButton>(f, "rdoFixGrid").Checked = true;
            Program.Field<NumericUpDown>(f, "numGridSz").Value = size;
            // withoutcolor is indexed by row 0 and the colour's value less one; checking red's box
            // leaves red characters out.
            Program.Field<CheckBox[,]>(f, "withoutcolor")[0, (int)PencilColor.Red - 1].Checked = leaveOut;
            // Rebuilds the output settings from the controls just changed.
            Program.Call(f, "UpdateOutputData");
            return f;
        }

        // Saves the puzzle at 40 px a square through OutputForm's image output.
        static Bitmap Output(bool leaveOut)
        {
            string file = Path.Combine(Path.GetTempPath(), "pzlpaint-output-test.png");
            using (var f = Dialog(false, 40, leaveOut))
            {
                // The output file name goes into savename on the object held in the static field
                // d, just before the job that writes the file.
                object d = typeof(OutputForm).GetField("d", Any).GetValue(null);
                d.GetType().GetField("savename").SetValue(d, file);
                // WorkerReportsProgress is on, so a ReportProgress call made from the job does not
                // throw InvalidOperationException.
                Program.Call(f, "OnWorkOutPicture", new BackgroundWorker { WorkerReportsProgress = true }, new DoWorkEventArgs(null));
            }
            // Copying into a new Bitmap lets the file-backed one be disposed, since GDI+ keeps its
            // source file open while it lives.
            using (var b = new Bitmap(file))
                return new Bitmap(b);
        }

        // Runs the image output, fit to the given size, on its worker wired as OnClickOK wires it;
        // cancel presses Cancel while it runs. Returns the dialog's result and the worker's error
        // once it ends.
        static DialogResult RunOutput(string file, decimal edge, bool cancel, out System.Exception error)
        {
            System.Exception err = null;
            using (Program.AnswerDialogs())
            using (var f = Dialog(false, 40, false))
            {
                Program.Field<RadioButton>(f, "rdoFitImage").Checked = true;
                Program.Field<NumericUpDown>(f, "numImgPx").Value = edge;
                Program.Call(f, "UpdateOutputData");
                object d = typeof(OutputForm).GetField("d", Any).GetValue(null);
                d.GetType().GetField("savename").SetValue(d, file);
                // Cancellation is enabled so that OnClickCancel can stop this worker.
                var w = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                w.DoWork += (s, e) => Program.Call(f, "OnWorkOutPicture", s, e);
                w.ProgressChanged += (s, e) => Program.Call(f, "OnOutPicturePGChanged", s, e);
                w.RunWorkerCompleted += (s, e) => { err = e.Error; Program.Call(f, "OnCompOutPicture", s, e); };
                typeof(OutputForm).GetField("w", Any).SetValue(f, w);
                w.RunWorkerAsync();
                if (cancel)
                    Program.Call(f, "OnClickCancel", null, null);
                // Pumps messages for up to 3000 × 10 ms, about 30 s, because ProgressChanged and
                // RunWorkerCompleted reach their handlers only through this thread's message loop.
                // err is set once completion has run.
                for (int i = 0; i < 3000 && w.IsBusy; i++) {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                error = err;
                return f.DialogResult;
            }
        }

        [Fact]
        public void CancellingAnImageOutputWritesNoFileAndKeepsTheDialog()
        {
            string file = Path.Combine(Path.GetTempPath(), "pzlpaint-cancel-test.png");
            File.Delete(file);
            System.Exception error;
            // A 4800 px edge makes a large image, so the cancel pressed right after the start
            // finds the job still running. The job must then end with no error and no file, and
            // the dialog must not close with OK.
            Assert.NotEqual(DialogResult.OK, RunOutput(file, 4800, true, out error));
            Assert.Null(error);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void AnImageThatCannotBeSavedIsNoSuccess()
        {
            System.Exception error;
            // The folder in this path does not exist, so the save fails and the result must not be
            // OK.
            Assert.NotEqual(DialogResult.OK, RunOutput(Path.Combine(Path.GetTempPath(), "no-such-folder", "out.png"), 120, false, out error));
        }

        static int RedPixels(Bitmap b)
        {
            int n = 0;
            // The window x 44–79, y 42–79 lies inside square (1,1), a few pixels clear of its grid
            // lines, and only pure red pixels are counted.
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
                // Three 40 px squares give 120 px, and the image is two pixels more than that each
                // way.
                Assert.Equal(new Size(122, 122), b.Size);
                Assert.True(RedPixels(b) > 20);
                // The point x 42, y 60 is just inside the square's left edge at mid height, where
                // the blue left line is drawn.
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(42, 60).ToArgb());
                // The line lies over the black grid line on the cell's left edge at x = 41.
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(41, 60).ToArgb());
            }
        }

        [Fact]
        public void ACharacterColourLeftOutIsNotDrawn()
        {
            using (var b = Output(true))
            {
                Assert.Equal(0, RedPixels(b));
                // Only the character colour is left out; the blue line is still drawn.
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(42, 60).ToArgb());
            }
        }

        // Fit to size makes the 3 x 3 grid as wide as the page's margin bounds, less the border
        // lines' margin.
        [Fact]
        public void FitToSizePrintsAGridThatFitsOnOnePage()
        {
            using (var f = Dialog(true, 1, false))
            {
                Program.Field<RadioButton>(f, "rdoFitImage").Checked = true;
                Program.Call(f, "UpdateOutputData");
                // Printing through a PreviewPrintController renders each page to a bitmap instead
                // of sending it to a printer.
                var doc = Program.Field<PrintDocument>(f, "pdoc");
                var pc = new PreviewPrintController();
                doc.PrintController = pc;
                doc.Print();
                Assert.Single(pc.GetPreviewPageInfo());
            }
        }

        [Fact]
        public void APrintedPageHasTheCharacterInItsSquareOfOneUnit()
        {
            using (var f = Dialog(true, 1, false))
            {
                var doc = Program.Field<PrintDocument>(f, "pdoc");
                var pc = new PreviewPrintController();
                doc.PrintController = pc;
                doc.Print();
                // The red character's middle lies in square (1,1) of the grid at the 1 inch margin; the
                // preview page has 100 pixels per inch.
                var page = (Bitmap)pc.GetPreviewPageInfo()[0].Image;
                // With square size 1, a square is one inch (100 px) or one centimetre (100 / 2.54
                // ≈ 39.4 px), depending on the dialog's inch field.
                float s = Program.Field<bool>(f, "inch") ? 100 : 100 / 2.54f;
                int minx = int.MaxValue, maxx = 0, miny = int.MaxValue, maxy = 0;
                for (int y = 0; y < page.Height; y++)
                    for (int x = 0; x < page.Width; x++) {
                        Color c = page.GetPixel(x, y);
                        // Only strongly red pixels are kept; their bounding box gives the middle
                        // of the character.
                        if (c.R > 200 && c.G < 100 && c.B < 100) {
                            minx = System.Math.Min(minx, x); maxx = System.Math.Max(maxx, x);
                            miny = System.Math.Min(miny, y); maxy = System.Math.Max(maxy, y);
                        }
                    }
                // Square (1,1) starts one square past the 100 px margin. For inches the middle
                // must fall in 200–300 px, and for centimetres in about 139–179 px.
                Assert.InRange((minx + maxx) / 2f, 100 + s, 100 + 2 * s);
                Assert.InRange((miny + maxy) / 2f, 100 + s, 100 + 2 * s);
            }
        }
    }
}
