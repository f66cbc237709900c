using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class PaletteTests
    {
        static void Keys(PaletteForm f, string keys)
        {
            foreach (char k in keys)
                f.PressKey(new KeyPressEventArgs(k));
        }

        // A letter A-F is a column key only; as the row key it resets the selection to (0,0).
        [Fact]
        public void AHexLetterAsTheRowKeyResetsTheSelection()
        {
            using (var f = new PaletteForm(null))
            {
                f.Show();
                Keys(f, "3A");
                Assert.Equal('ア', f.SelectChar);
            }
        }

        // Picking a character onto a custom page while a column key waits for its row stores nothing.
        [Fact]
        public void SettingACharacterOnACustomPageWhileTheRowKeyWaitsStoresNothing()
        {
            using (var f = new PaletteForm(null))
            {
                f.Show();
                Program.Field<TabControl>(f, "tabChar").SelectedIndex = 3;
                Keys(f, "3");
                f.SelectChar = 'x';
                Assert.Equal('\0', f.GetCustomChar(0, 3, 0));
            }
        }

        static bool Ink(char c, CharRotate rotate, int x, int y)
        {
            using (var b = new Bitmap(40, 40))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    GridTool.DrawPuzzleChar(g, SystemFonts.DefaultFont, Color.Black, new RectangleF(0, 0, 40, 40), c, rotate);
                }
                return b.GetPixel(x, y).GetBrightness() < 0.5f;
            }
        }

        // '◣' fills the lower-left corner, as does '◢' turned right; '◖' turned right is a half disc
        // standing on the cell's lower edge.
        [Fact]
        public void TrianglesAndHalfDiscsTurnWithTheirRotation()
        {
            Assert.True(Ink('◣', CharRotate.R0, 5, 35));
            Assert.False(Ink('◣', CharRotate.R0, 35, 5));
            Assert.True(Ink('◢', CharRotate.R90, 5, 35));
            Assert.True(Ink('◖', CharRotate.R90, 30, 35));
        }
    }
}
