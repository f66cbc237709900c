// TEMPORARY declarations so the build reaches method bodies; each class moves to its own file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint.SubForm
{
    public class NewImageForm : Form { public Size SquareSize { get; } public SizeF GridSize { get; } public Bitmap ResImage { get; } }
}
namespace PzlPaint
{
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
