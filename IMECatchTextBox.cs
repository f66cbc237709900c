/*
 * Reads the text an input method is composing from its window messages, keeps it while composition
 * lasts and clears it when composition ends, so CandiText shows what the user is typing before it
 * is committed. Every change goes through SetCandidate, which raises CandidateChanged only when
 * the string really differs.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// TextBox that also follows the text an input method is composing. CandiText is that text,
    /// or Text when nothing is being composed; CandidateChanged is raised when it changes.
    /// </summary>
    public class IMECatchTextBox : TextBox
    {
        private const int WM_IME_ENDCOMPOSITION = 0x010E;
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int GCS_COMPSTR = 0x0008;

        [DllImport("imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        private static extern int ImmGetCompositionStringW(IntPtr hIMC, int dwIndex, byte[] lpBuf, int dwBufLen);

        private string candidate = string.Empty;

        public event EventHandler CandidateChanged;

        public string CandiText
        {
            get { return candidate.Length > 0 ? candidate : Text; }
        }

        protected override void WndProc(ref Message m)
        {
            // Only composition messages whose flags include the composition string are read; every
            // message still reaches the base class, so the box keeps its normal input handling.
            if (m.Msg == WM_IME_COMPOSITION && ((int)m.LParam & GCS_COMPSTR) != 0)
                SetCandidate(GetCompositionString());
            else if (m.Msg == WM_IME_ENDCOMPOSITION)
                SetCandidate(string.Empty);
            base.WndProc(ref m);
        }

        private string GetCompositionString()
        {
            IntPtr himc = ImmGetContext(Handle);
            try
            {
                // A first call with no buffer returns the size needed in bytes, not characters;
                // zero or less means nothing to read.
                int size = ImmGetCompositionStringW(himc, GCS_COMPSTR, null, 0);
                if (size <= 0)
                    return string.Empty;
                byte[] buf = new byte[size];
                ImmGetCompositionStringW(himc, GCS_COMPSTR, buf, size);
                // The bytes are UTF-16 to match the Unicode import, two bytes per character.
                return Encoding.Unicode.GetString(buf);
            }
            finally
            {
                // The context is released on every path, the early empty return included.
                ImmReleaseContext(Handle, himc);
            }
        }

        private void SetCandidate(string text)
        {
            // Repeated messages with unchanged text raise no event, and ending a composition when
            // none is held is silent too.
            if (text == candidate)
                return;
            candidate = text;
            if (CandidateChanged != null)
                CandidateChanged(this, EventArgs.Empty);
        }
    }
}
