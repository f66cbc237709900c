// TEMPORARY declarations so the build reaches method bodies; each class moves to its own file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace PzlPaint.SubForm
{
    public class ColorForm : PuzzleToolForm { public ColorForm(ToolStripMenuItem i) : base(i) { } public PencilColor SelectColor { get { return PencilColor.Black; } } }
    public class ProgressForm : Form { public ProgressForm(BackgroundWorker w) { } public void SetProgress(int n) { } }
    public class VerForm : Form { }
    public class PreScanForm : Form { public bool DontShow { get { return false; } } }
    public class NewImageForm : Form { public Size SquareSize { get; } public SizeF GridSize { get; } public Bitmap ResImage { get; } }
}
namespace PzlPaint
{
    public class RegForm : Form { public static string RegistKey; public static bool IsRegisted() { return false; } }
    public class KeyForm : Form { public string text; public static bool separate; }
    public class KeySearchForm : Form { public KeySearchForm(PzlDictionary d, bool n, bool di, List<int> ids, SquareDicData[] s) { } public string SelectedText { get; } }
    public class TextForm : Form { public TextForm(PuzzleForm pf, MainForm mf, Rectangle r) { } }
    public class IMECatchTextBox : TextBox { public string CandiText { get { return Text; } } public event EventHandler CandidateChanged; }
    public class BufferdTabPage : TabPage { public BufferdTabPage(string t) : base(t) { } }
    public static class WindowManager { public static void LockAspect(Form f, int w, int h) { } public static void LockAspect(Form f, int w, int h, ref Message m) { } }
    public partial class NewScanForm { private void OnRunWork(object sender, DoWorkEventArgs e) { } private void SetProperty(WIA.Item item, bool g, int rate) { } }
}
namespace WIA
{
    public class DeviceManager { public DeviceInfos DeviceInfos; }
    public class DeviceInfos : List<DeviceInfo> { }
    public class DeviceInfo { public WiaDeviceType Type; public Device Connect() { return null; } }
    public class Device { public List<Property> Properties; public Items Items; }
    public class Items { public Item this[int i] { get { return null; } } }
    public class Property { public int PropertyID; public dynamic Value; }
    public class Item { }
    public class CommonDialog { public ImageFile ShowTransfer(Item i, string f, bool c) { return null; } }
    public class ImageFile { public FileData FileData; public int PixelDepth, Width, Height; }
    public class FileData { public object BinaryData; }
}
