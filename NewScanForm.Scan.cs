using System.ComponentModel;
using System.Drawing;

namespace PzlPaint
{
    public partial class NewScanForm
    {
        /// <summary>
        /// Sets the colour intent and the resolution (rate, dpi) of the scan; for the final scan,
        /// while the worker runs, also the area chosen in the preview, scaled from the preview
        /// rate. The device throws on a value it refuses.
        /// </summary>
        private void SetProperty(WIA.Item item, bool grayscale, int rate)
        {
            Rectangle rc = pctbox.RotateSelRect;
            int[] area = { rc.X, rc.Y, rc.Width, rc.Height };
            foreach (WIA.Property prp in item.Properties)
            {
                switch (prp.PropertyID)
                {
                    // WIA_IPS_CUR_INTENT: 1 colour, 2 greyscale
                    case 6146:
                        prp.Value = grayscale ? 2 : 1;
                        break;

                    // WIA_IPS_XRES, WIA_IPS_YRES
                    case 6147:
                    case 6148:
                        prp.Value = rate;
                        break;

                    // WIA_IPS_XPOS, WIA_IPS_YPOS, WIA_IPS_XEXTENT, WIA_IPS_YEXTENT, in pixels
                    case 6149:
                    case 6150:
                    case 6151:
                    case 6152:
                        if (worker.IsBusy)
                        {
                            prp.Value = area[prp.PropertyID - 6149] * rate / srate;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        private void OnRunWork(object sender, DoWorkEventArgs e)
        {
            SetProgText(Common.Properties.Resources.str_ScanImage);
            WIA.Item item = device_info.Connect().Items[1];
            // The final scan takes the highest rate up to 300 that the device accepts.
            for (int rate = 300; rate >= srate; rate -= 25)
            {
                try
                {
                    SetProperty(item, grayscale, rate);
                }
                catch
                {
                    continue;
                }
                break;
            }
            WIA.ImageFile img = new WIA.CommonDialog().ShowTransfer(item, BmpFormatID, false);

            SetProgText(Common.Properties.Resources.str_LoadImage);
            PixelInfo pi;
            if (pctbox.Rotate == 0)
            {
                pi = GetPixelInfo(img);
            }
            else
            {
                // The scan is turned as the preview was; Rotate / 90 is that turn's RotateFlipType.
                Bitmap bmp = (Bitmap)Image.FromStream(new System.IO.MemoryStream(img.FileData.BinaryData as byte[]));
                bmp.RotateFlip((RotateFlipType)(pctbox.Rotate / 90));
                byte[] binbuf;
                pi = BitmapEx.CreateImageBuffer(bmp, out binbuf, ProgressCallback);
            }
            if (pi == null)
            {
                e.Result = Common.Properties.Resources.str_ConvError;
                return;
            }

            GridAnalyzer ga = new GridAnalyzer();
            e.Result = ga.Analyze(pi, lineloose, recnum, ProgressCallback, SetProgText);
            squaresize = ga.SquareSize;
            gridsize = ga.GridSize;
            resimg = ga.ResImage;
            numbers = ga.Numbers;
        }
    }
}
