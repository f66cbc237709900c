// Stand-in for WIA (Windows Image Acquisition), the COM library NewScanForm scans through; there
// is no scanner here. When the environment variable PZLPAINT_SCANNER_IMAGE names a picture file,
// DeviceManager offers one scanner whose flatbed holds that picture as a page seen at 300 dpi;
// otherwise it offers none. ShowTransfer returns the area set on the item at the set
// resolution, in colour (24 bpp) or grey (8 bpp), as BMP data.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
    public class DeviceManager
    {
        /// <summary>
        /// The resolution at which the flatbed's pixels are the picture's pixels.
        /// </summary>
        internal const float PageDpi = 300;

        public DeviceInfos DeviceInfos = new DeviceInfos();

        public DeviceManager()
        {
            string file = Environment.GetEnvironmentVariable("PZLPAINT_SCANNER_IMAGE");
            if (File.Exists(file))
            {
                DeviceInfos.Add(new DeviceInfo { path = file, Properties = { { "Name", "Picture scanner (" + Path.GetFileName(file) + ")" } } });
            }
        }
    }

    public class DeviceInfos : List<DeviceInfo>
    {
    }

    public class DeviceInfo
    {
        public WiaDeviceType Type = WiaDeviceType.ScannerDeviceType;
        public Dictionary<string, object> Properties = new Dictionary<string, object>();
        internal string path;

        public Device Connect()
        {
            return new Device((Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(path))));
        }
    }

    public class Device
    {
        public List<Property> Properties;
        public Items Items;

        internal Device(Bitmap page)
        {
            // WIA_DPS_HORIZONTAL_BED_SIZE and WIA_DPS_VERTICAL_BED_SIZE, in thousandths of an inch.
            Properties = new List<Property> {
                new Property(3074, (int)(page.Width * 1000 / DeviceManager.PageDpi), v => false),
                new Property(3075, (int)(page.Height * 1000 / DeviceManager.PageDpi), v => false) };
            Items = new Items { item = new Item(page) };
        }
    }

    public class Items
    {
        internal Item item;

        /// <summary>
        /// Indexed from 1, as WIA collections are; the flatbed is the only item.
        /// </summary>
        public Item this[int index]
        {
            get { return index == 1 ? item : null; }
        }
    }

    public class Property
    {
        public int PropertyID;
        internal int value;
        private Func<int, bool> accepts;

        internal Property(int id, int value, Func<int, bool> accepts)
        {
            PropertyID = id;
            this.value = value;
            this.accepts = accepts;
        }

        /// <summary>
        /// Throws, as a device does, on a value the device refuses.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                if (!accepts(value))
                {
                    throw new ArgumentException("The scanner refuses " + value + " for property " + PropertyID + ".");
                }
                this.value = value;
            }
        }
    }

    public class Item
    {
        private static readonly int[] resolutions = { 75, 100, 150, 200, 300, 600 };

        internal Bitmap page;
        public List<Property> Properties;

        internal Item(Bitmap page)
        {
            this.page = page;
            // WIA_IPS_CUR_INTENT (1 colour, 2 grey), WIA_IPS_XRES, WIA_IPS_YRES (dpi), WIA_IPS_XPOS,
            // WIA_IPS_YPOS, WIA_IPS_XEXTENT, WIA_IPS_YEXTENT (pixels at the resolution). A new
            // resolution resets the area to the whole bed.
            Properties = new List<Property> {
                new Property(6146, 1, v => v == 1 || v == 2),
                new Property(6147, 100, v => Array.IndexOf(resolutions, v) >= 0 && Reset(0, v)),
                new Property(6148, 100, v => Array.IndexOf(resolutions, v) >= 0 && Reset(1, v)),
                new Property(6149, 0, v => v >= 0 && v < BedPixels(0)),
                new Property(6150, 0, v => v >= 0 && v < BedPixels(1)),
                new Property(6151, BedPixels(0), v => v > 0 && Get(6149) + v <= BedPixels(0)),
                new Property(6152, BedPixels(1), v => v > 0 && Get(6150) + v <= BedPixels(1)) };
        }

        internal int Get(int id)
        {
            return Properties.Find(p => p.PropertyID == id).Value;
        }

        /// <summary>
        /// The bed's width (axis 0) or height (axis 1) in pixels at the current resolution, or at res.
        /// </summary>
        internal int BedPixels(int axis, int res = 0)
        {
            if (res == 0)
            {
                res = Properties == null ? 100 : Get(6147 + axis);
            }
            return (int)((axis == 0 ? page.Width : page.Height) * res / DeviceManager.PageDpi);
        }

        private bool Reset(int axis, int res)
        {
            Properties.Find(p => p.PropertyID == 6149 + axis).value = 0;
            Properties.Find(p => p.PropertyID == 6151 + axis).value = BedPixels(axis, res);
            return true;
        }
    }

    public class CommonDialog : ICommonDialog
    {
        /// <summary>
        /// Scans the item's area; the result is BMP data whatever FormatID asks.
        /// </summary>
        public dynamic ShowTransfer(Item Item, string FormatID = "{00000000-0000-0000-0000-000000000000}", bool CancelError = false)
        {
            int xres = Item.Get(6147), yres = Item.Get(6148);
            int w = Item.Get(6151), h = Item.Get(6152);
            bool grey = Item.Get(6146) == 2;
            Bitmap page = Item.page;
            Bitmap scan = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(scan))
            {
                g.Clear(Color.White);
                g.DrawImage(page, new Rectangle(0, 0, w, h),
                    Item.Get(6149) * DeviceManager.PageDpi / xres, Item.Get(6150) * DeviceManager.PageDpi / yres,
                    w * DeviceManager.PageDpi / xres, h * DeviceManager.PageDpi / yres, GraphicsUnit.Pixel);
            }

            // BMP: file header, info header, for grey a 256-entry grey palette, then the rows bottom-up.
            int depth = grey ? 8 : 24;
            int stride = (w * depth + 31) / 32 * 4;
            int offset = 54 + (grey ? 1024 : 0);
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((ushort)0x4D42);
            bw.Write(offset + stride * h);
            bw.Write(0);
            bw.Write(offset);
            bw.Write(40);
            bw.Write(w);
            bw.Write(h);
            bw.Write((ushort)1);
            bw.Write((ushort)depth);
            bw.Write(0);
            bw.Write(stride * h);
            bw.Write((int)(xres / 0.0254));
            bw.Write((int)(yres / 0.0254));
            bw.Write(0);
            bw.Write(0);
            for (int i = 0; grey && i < 256; i++)
            {
                bw.Write(i * 0x010101);
            }
            BitmapData bd = scan.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte[] src = new byte[w * 3];
            byte[] row = new byte[stride];
            for (int y = h - 1; y >= 0; y--)
            {
                Marshal.Copy(bd.Scan0 + y * bd.Stride, src, 0, src.Length);
                for (int x = 0; x < w; x++)
                {
                    if (grey)
                    {
                        row[x] = (byte)((src[x * 3] * 114 + src[x * 3 + 1] * 587 + src[x * 3 + 2] * 299) / 1000);
                    }
                    else
                    {
                        Array.Copy(src, x * 3, row, x * 3, 3);
                    }
                }
                bw.Write(row);
            }
            scan.UnlockBits(bd);

            return new ImageFile { FileData = new Vector { BinaryData = ms.ToArray() }, Width = w, Height = h, PixelDepth = depth };
        }
    }

    public class ImageFile
    {
        public Vector FileData;
        public int Width;
        public int Height;
        public int PixelDepth;
    }

    public class Vector
    {
        public object BinaryData;
    }
}
