// TEMPORARY declarations so the build reaches method bodies; each class moves to its own file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint
{
    public class KeyForm : Form { public string text; public static bool separate; }
    public class KeySearchForm : Form { public KeySearchForm(PzlDictionary d, bool n, bool di, List<int> ids, SquareDicData[] s) { } public string SelectedText { get; } }
    public class TextForm : Form { public TextForm(PuzzleForm pf, MainForm mf, Rectangle r) { } }
    public class IMECatchTextBox : TextBox { public string CandiText { get { return Text; } } public event EventHandler CandidateChanged; }
    public class BufferdTabPage : TabPage { public BufferdTabPage(string t) : base(t) { } }
    public static class WindowManager { public static void LockAspect(Form f, int w, int h) { } public static void LockAspect(Form f, int w, int h, ref Message m) { } }
}
