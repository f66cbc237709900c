using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PzlPaint;
using PzlPaint.SubForm;
using Xunit;

namespace PzlPaint.Tests
{
    public class ScanTests
    {
        // A printed page: an nx x ny grid of cell-pixel cells turned by angle degrees, with the
        // numbers given as (x, y, number) triples drawn at the top left of their cells.
        static Bitmap Page(int nx, int ny, int cell, float angle, params int[] numbers)
        {
            var bmp = new Bitmap(nx * cell + 200, ny * cell + 200);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.Black, 3))
            using (var font = new Font(FontFamily.GenericSansSerif, 32, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                g.TranslateTransform(100, 100);
                g.RotateTransform(angle);
                for (int i = 0; i <= nx; i++)
                    g.DrawLine(pen, i * cell, 0, i * cell, ny * cell);
                for (int i = 0; i <= ny; i++)
                    g.DrawLine(pen, 0, i * cell, nx * cell, i * cell);
                for (int i = 0; i < numbers.Length; i += 3)
                    g.DrawString(numbers[i + 2].ToString(), font, Brushes.Black, numbers[i] * cell + 4, numbers[i + 1] * cell + 3);
            }
            return bmp;
        }

        static object Analyze(Bitmap page, GridAnalyzer ga, bool recnum)
        {
            byte[] binbuf;
            return ga.Analyze(BitmapEx.CreateImageBuffer(page, out binbuf), false, recnum, (s, p) => true, s => { });
        }

        [Fact]
        public void NewImageFormFindsTheGridOfASlightlyTurnedPage()
        {
            string file = Path.GetTempFileName() + ".png";
            Page(10, 8, 40, 2f).Save(file);
            var form = new NewImageForm();
            // A failed analysis shows a message box; closing it lets the test fail instead of hang.
            var timer = new Timer { Interval = 5000 };
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Close(); };
            timer.Start();
            typeof(NewImageForm).GetField("txtFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new TextBox { Text = file });
            typeof(NewImageForm).GetMethod("OnClickOK", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            timer.Dispose();
            File.Delete(file);

            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(new Size(10, 8), form.SquareSize);
            Assert.InRange(form.GridSize.Width, 39.5f, 40.5f);
            Assert.InRange(form.GridSize.Height, 39.5f, 40.5f);
            Assert.InRange(form.ResImage.Width, 399, 406);
        }

        [Fact]
        public void NumbersAreReadFromTheirCells()
        {
            var ga = new GridAnalyzer();
            Assert.Equal(true, Analyze(Page(3, 2, 100, 0, 0, 0, 7, 2, 1, 25), ga, true));
            Assert.Equal(new[,] { { 7, -1 }, { -1, -1 }, { -1, 25 } }, ga.Numbers);
        }

        [Fact]
        public void ABlankPageFailsTheAnalysis()
        {
            Assert.Equal(PzlPaint.Common.Properties.Resources.str_FailAnalyze, Analyze(new Bitmap(200, 200), new GridAnalyzer(), false));
        }
    }
}
