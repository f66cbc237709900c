/*
 * Draws test pages with GDI+ and feeds them to the grid finders. NewImageForm reads a picture
 * file, NewScanForm reads one through the PZLPAINT_SCANNER_IMAGE variable and recognises numbers,
 * and GridAnalyzer is given a blank buffer directly. Page writes each page to a temp file that the
 * caller deletes after the form has read it. Private handlers run through the test Program helper,
 * with AnswerDialogs closing any message box so that a failure cannot hang.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PzlPaint;
using PzlPaint.SubForm;
using Xunit;

namespace PzlPaint.Tests
{
    public class ScanTests
    {
        // A printed page: an nx x ny grid of cell-pixel cells turned by angle degrees, with the
        // numbers given as (x, y, number) triples drawn at the top left of their cells; with a
        // step, their digits are drawn one by one that many pixels apart. The string format is
        // given because the program changes the shared default one.
        static string Page(int nx, int ny, int cell, float angle, int step, params int[] numbers)
        {
            string file = Path.GetTempFileName() + ".png";
            using (var bmp = new Bitmap(nx * cell + 200, ny * cell + 200))
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.Black, 3))
            using (var font = new Font(FontFamily.GenericSansSerif, 32, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                // The bitmap has a 100 px white margin on every side of the grid; the transform
                // moves the origin there and turns everything about the grid's top left corner.
                g.TranslateTransform(100, 100);
                g.RotateTransform(angle);
                for (int i = 0; i <= nx; i++)
                    g.DrawLine(pen, i * cell, 0, i * cell, ny * cell);
                for (int i = 0; i <= ny; i++)
                    g.DrawLine(pen, 0, i * cell, nx * cell, i * cell);
                for (int i = 0; i < numbers.Length; i += 3)
                {
                    string n = numbers[i + 2].ToString();
                    // With step 0 the whole number is drawn once. Otherwise each digit gets its
                    // own DrawString, shifted d × step px right: for example, 38 with step 15 puts
                    // '3' at x + 4 and '8' at x + 19.
                    for (int d = 0; d < (step == 0 ? 1 : n.Length); d++)
                        g.DrawString(step == 0 ? n : n.Substring(d, 1), font, Brushes.Black, numbers[i] * cell + 4 + d * step, numbers[i + 1] * cell + 3, new StringFormat());
                }
                bmp.Save(file);
            }
            return file;
        }

        [Fact]
        public void NewImageFormFindsTheGridOfASlightlyTurnedPage()
        {
            string file = Page(10, 8, 40, 2f, 0);
            var form = new NewImageForm();
            Program.Field<TextBox>(form, "txtFile").Text = file;
            using (Program.AnswerDialogs())
                Program.Call(form, "OnClickOK", form, EventArgs.Empty);
            File.Delete(file);

            Assert.Equal(DialogResult.OK, form.DialogResult);
            // The 10 × 8 grid at 40 px, turned 2°, must be found with its cell count and a cell
            // size within half a pixel of 40. The result image must be about 10 × 40 = 400 px
            // wide.
            Assert.Equal(new Size(10, 8), form.SquareSize);
            Assert.InRange(form.GridSize.Width, 39.5f, 40.5f);
            Assert.InRange(form.GridSize.Height, 39.5f, 40.5f);
            Assert.InRange(form.ResImage.Width, 399, 406);
        }

        [Fact]
        public void NewImageFormReadsAGreyPageWhosePaletteRunsFromWhite()
        {
            string png = Page(10, 8, 40, 2f, 0), file = png + ".bmp";
            using (var page = new Bitmap(png))
            using (var bmp = new Bitmap(page.Width, page.Height, PixelFormat.Format8bppIndexed))
            {
                ColorPalette palette = bmp.Palette;
                // Index k holds grey 255 − k, so index 0 is white and index 255 is black.
                for (int k = 0; k < 256; k++)
                    palette.Entries[k] = Color.FromArgb(255 - k, 255 - k, 255 - k);
                bmp.Palette = palette;
                BitmapData bd = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.WriteOnly, bmp.PixelFormat);
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                        Marshal.WriteByte(bd.Scan0, y * bd.Stride + x, (byte)(255 - page.GetPixel(x, y).G));
                bmp.UnlockBits(bd);
                bmp.Save(file, ImageFormat.Bmp);
            }
            var form = new NewImageForm();
            Program.Field<TextBox>(form, "txtFile").Text = file;
            using (Program.AnswerDialogs())
                Program.Call(form, "OnClickOK", form, EventArgs.Empty);
            File.Delete(png);
            File.Delete(file);

            Assert.Equal(new Size(10, 8), form.SquareSize);
            // A point 20 px into the result lies in the first cell, which is white on the page, so
            // it must come out bright even though the byte stored there is 0.
            Assert.InRange(form.ResImage.GetPixel(20, 20).R, (byte)200, (byte)255);
        }

        static int[,] Scan(string file, Action<ScanPictureBox> frame = null)
        {
            // The variable is set only around the constructor and cleared right after, so later
            // NewScanForm instances find no picture.
            Environment.SetEnvironmentVariable("PZLPAINT_SCANNER_IMAGE", file);
            var form = new NewScanForm(new Size(10, 10));
            Environment.SetEnvironmentVariable("PZLPAINT_SCANNER_IMAGE", null);
            using (Program.AnswerDialogs())
                Program.Call(form, "OnClickPreview", form, EventArgs.Empty);
            if (frame != null)
                frame(Program.Field<ScanPictureBox>(form, "pctbox"));
            typeof(NewScanForm).GetField("recnum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
            var e = new DoWorkEventArgs(null);
            // OnRunWork runs directly on this thread with the form as sender, and its outcome is
            // left in e.Result.
            Program.Call(form, "OnRunWork", form, e);
            File.Delete(file);

            Assert.Equal(true, e.Result);
            // Every page here has 3 × 2 cells. Numbers is indexed [x, y], with -1 for a cell that
            // has no number.
            Assert.Equal(new Size(3, 2), form.SquareSize);
            return form.Numbers;
        }

        [Fact]
        public void ScannerReadsTheGridAndTheNumbersInItsCells()
        {
            // Page(3, 2, 100, 0, 0, ...) is an unturned 3 × 2 grid of 100 px cells, with 7 in cell
            // (0,0) and 25 in cell (2,1). These come back as Numbers[0,0] and Numbers[2,1].
            Assert.Equal(new[,] { { 7, -1 }, { -1, -1 }, { -1, 25 } }, Scan(Page(3, 2, 100, 0, 0, 0, 0, 7, 2, 1, 25)));
        }

        [Fact]
        public void DraggingTheFrameOutPastTheImageEdgeKeepsItOnThePage()
        {
            Assert.Equal(new[,] { { 7, -1 }, { -1, -1 }, { -1, 25 } }, Scan(Page(3, 2, 100, 0, 0, 0, 0, 7, 2, 1, 25), box =>
            {
                // The form is shown so the mouse handlers can run, and it is hidden again before
                // the scan runs.
                box.FindForm().Show();
                // The top left handle, dragged 30 pixels out each way and released.
                Program.Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                box.Capture = true;
                Program.Call(box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, -29, -29, 0));
                box.Capture = false;
                Program.Call(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, -29, -29, 0));
                box.FindForm().Hide();
                Assert.Equal(new Rectangle(Point.Empty, box.Image.Size), box.SelectionRect);
            }));
        }

        [Fact]
        public void ScannerReadsTwoDigitsThatTouch()
        {
            // Step 15 with a 32 px font draws each two-digit number's digits closer than normal
            // spacing, so the digits run together.
            Assert.Equal(new[,] { { 38, -1 }, { -1, -1 }, { -1, 47 } }, Scan(Page(3, 2, 100, 0, 15, 0, 0, 38, 2, 1, 47)));
        }

        [Fact]
        public void WithoutAPictureThereIsNoScanner()
        {
            // No scanner variable is set here, so the form finds no device.
            Assert.False(new NewScanForm(new Size(10, 10)).IsFoundDevice);
        }

        [Fact]
        public void ABlankPageFailsTheAnalysis()
        {
            byte[] binbuf;
            // A new 200 × 200 Bitmap that nothing draws on holds no grid, so Analyze must return
            // the failure text resource.
            PixelInfo pi = BitmapEx.CreateImageBuffer(new Bitmap(200, 200), out binbuf);
            Assert.Equal(PzlPaint.Common.Properties.Resources.str_FailAnalyze, new GridAnalyzer().Analyze(pi, false, false, (s, p) => true, s => { }));
        }
    }
}
