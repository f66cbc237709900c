using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// TabPage painted through a back buffer, so the palette pages do not flicker.
    /// </summary>
    public class BufferdTabPage : TabPage
    {
        public BufferdTabPage(string text)
            : base(text)
        {
            DoubleBuffered = true;
        }
    }
}
