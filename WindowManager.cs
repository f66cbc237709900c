using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// Keeps a window's client area at a given width:height ratio.
    /// </summary>
    public static class WindowManager
    {
        private const int WMSZ_TOP = 3, WMSZ_TOPLEFT = 4, WMSZ_TOPRIGHT = 5, WMSZ_BOTTOM = 6;

        /// <summary>
        /// Sets the client size to the ratio, keeping its area, so a window dragged larger or
        /// smaller on any side stays larger or smaller.
        /// </summary>
        public static void LockAspect(Form form, int width, int height)
        {
            Size cs = form.ClientSize;
            double k = Math.Sqrt((double)cs.Width * cs.Height / (width * height));
            form.ClientSize = new Size((int)(k * width), (int)(k * height));
        }

        /// <summary>
        /// For WM_SIZING: corrects the dragged window RECT in LParam to the ratio. Dragging the
        /// top or bottom edge sets the width; any other edge or corner sets the height, moving the
        /// edge that is being dragged.
        /// </summary>
        public static void LockAspect(Form form, int width, int height, ref Message m)
        {
            RECT r = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
            int fw = form.Width - form.ClientSize.Width;
            int fh = form.Height - form.ClientSize.Height;
            int edge = m.WParam.ToInt32();
            if (edge == WMSZ_TOP || edge == WMSZ_BOTTOM)
            {
                r.right = r.left + (r.bottom - r.top - fh) * width / height + fw;
            }
            else
            {
                int h = (r.right - r.left - fw) * height / width + fh;
                if (edge == WMSZ_TOPLEFT || edge == WMSZ_TOPRIGHT)
                    r.top = r.bottom - h;
                else
                    r.bottom = r.top + h;
            }
            Marshal.StructureToPtr(r, m.LParam, false);
            m.Result = (IntPtr)1;
        }
    }
}
