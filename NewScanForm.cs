/*
 * Dialog that lists the WIA scanners at construction, takes a preview scan from the chosen one
 * and, on OK, hands further work to a BackgroundWorker whose outcome decides whether the dialog
 * closes with OK. OnClickPreview connects to the selected device, reads its resolution properties,
 * tries scan rates until one is accepted, transfers a BMP and shows it in a ScanPictureBox that
 * the rotate buttons turn. OK and the option check boxes are enabled only when that transfer
 * succeeds. OnClickOK copies control values into fields before starting the worker, and
 * ProgressCallback and SetProgText carry progress and status text back to the UI thread through
 * Invoke. IsFoundDevice reports whether any scanner was listed, since without one the preview box
 * is never created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 168 // 未使用の変数の警告を抑制します

namespace PzlPaint
{
    public partial class NewScanForm : Form
    {
        /// <summary>
        /// Format ID handed to ShowTransfer so the transfer comes back as a BMP; GetPixelInfo
        /// relies on BMP layout.
        /// </summary>
        private const string BmpFormatID = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Backing fields for the read-only properties below, which a caller reads once the dialog
        /// has closed with OK.
        /// </summary>
        private int[,] numbers;
        private Bitmap resimg;
        private SizeF gridsize;
        private Size squaresize;
        /// <summary>
        /// Taken from numHorz and numVert when OK is clicked, and replaced by (0,0) on success when
        /// chkCombine is unchecked.
        /// </summary>
        private Point beginpos;
        /// <summary>
        /// Created only when a scanner is found; it holds the preview image and performs the
        /// rotation.
        /// </summary>
        private ScanPictureBox pctbox;

        /// <summary>
        /// Stays true unless the constructor finds no scanner.
        /// </summary>
        private bool finddevice = true;

        /// <summary>
        /// Lets SetProgText re-run itself on the UI thread through Control.Invoke.
        /// </summary>
        private delegate void SetProgTextHandler(String text);

        /// <summary>
        /// State of the last preview: device_info is the chosen scanner, grayscale and srate are
        /// the mode and rate passed to SetProperty, and previmg is the decoded preview bitmap.
        /// </summary>
        private WIA.DeviceInfo device_info;
        private bool grayscale;
        private int srate;
        private Bitmap previmg;
        /// <summary>
        /// Copies of chkRecNum and chkLineThick made in OnClickOK, so the background work never
        /// reads the check boxes themselves.
        /// </summary>
        private bool recnum, lineloose;

        /// <summary>
        /// Designer container, disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components;
        private Label lblStep1;
        private ComboBox cmbDevice;
        private Panel pnlPreview;
        private Button btnPreview;
        private CheckBox chkRecNum;
        private Label lblStep4;
        private Button btnRotateL;
        private Button btnRotateR;
        private Label lblStep7;
        private Label lblStep8;
        private Button btnOK;
        private PictureBox pctLoader;
        private Label lblProg;
        private Button btnCancel;
        private Label lblNum1;
        private Label lblNum2;
        private Label lblNum3;
        private Label lblNum4;
        private Label lblStep2;
        private CheckBox chkGrayScale;
        private Label lblStep3;
        private Label lblNum5;
        private Label lblNum6;
        private BackgroundWorker worker;
        private ProgressBar pgb;
        private Label lblNum7;
        private Label lblStep6;
        private Panel pnlBeginPos;
        private Label lblVert;
        private NumericUpDown numVert;
        private NumericUpDown numHorz;
        private CheckBox chkCombine;
        private Label lblNum8;
        private Label lblStep5;
        private CheckBox chkLineThick;

        public int[,] Numbers
        {
            get { return numbers; }
        }

        public Bitmap ResultImage
        {
            get { return resimg; }
        }

        public SizeF GridSize
        {
            get { return gridsize; }
        }

        public Size SquareSize
        {
            get { return squaresize; }
        }

        public Point BeginPos
        {
            get { return beginpos; }
        }

        /// <summary>
        /// Lets the caller learn, right after construction, that no scanner was listed.
        /// </summary>
        public bool IsFoundDevice
        {
            get { return finddevice; }
        }

        /// <summary>
        /// size.Width seeds the horizontal begin position. NumericUpDown throws if the value
        /// exceeds its Maximum of 10000.
        /// </summary>
        public NewScanForm(Size size)
        {
            // Must run first: the controls given images below are created here.
            InitializeComponent();

            btnRotateL.Image = Common.Properties.Resources.rotate_l;
            btnRotateR.Image = Common.Properties.Resources.rotate_r;
            pctLoader.Image = Common.Properties.Resources.loader;

            // WIA デバイスの一覧を調べます
            WIA.DeviceManager manager = new WIA.DeviceManager();
            WIA.DeviceInfos infos = manager.DeviceInfos;
            foreach (WIA.DeviceInfo info in infos)
            {
                // スキャナだけを ComboBox に登録します
                if (info.Type == WIA.WiaDeviceType.ScannerDeviceType)
                {
                    // The wrapper keeps the WIA object, so OnClickPreview can cast SelectedItem
                    // back and reach it.
                    cmbDevice.Items.Add(new DeviceInfoForCB() { info = info });
                }
            }
            // デバイスが見つからない場合……
            if (cmbDevice.Items.Count == 0)
            {
                // pctbox is left null here; the preview and rotate handlers use it and assume a
                // scanner was found.
                finddevice = false;
            }
            else
            {
                // Selecting the first item guarantees SelectedItem is non-null when Preview is
                // clicked.
                cmbDevice.SelectedIndex = 0;

                pctbox = new ScanPictureBox();
                pnlPreview.Controls.Add(pctbox);
                numHorz.Value = size.Width;
                numVert.Value = 0;
            }
        }

        /// <summary>
        /// One handler serves both buttons: the right button passes true and the left passes false.
        /// </summary>
        private void OnClickRotate(object sender, EventArgs e)
        {
            // 回転ボタンがクリックされたときのイベント
            pctbox.RotateImage(sender == btnRotateR);
        }

        private void OnClickPreview(object sender, EventArgs e)
        {
            // cmbDevice is a DropDownList holding only DeviceInfoForCB items, so this cast matches
            // every possible selection.
            device_info = ((DeviceInfoForCB)cmbDevice.SelectedItem).info;
            WIA.Device device = device_info.Connect();

            #region プロパティの取得

            // -1 marks a property the device did not report.
            int horres = -1, verres = -1;
            int maxhorres = -1, maxverres = -1;
            foreach (WIA.Property prp in device.Properties)
            {
                switch (prp.PropertyID)
                {
                    // Each ID's value is kept in the variable named in its case; IDs the device
                    // does not report leave -1.
                    case 3074:
                        horres = prp.Value;
                        break;

                    case 3075:
                        verres = prp.Value;
                        break;

                    case 6165:
                        maxhorres = prp.Value;
                        break;

                    case 6166:
                        maxverres = prp.Value;
                        break;

                    default:
                        break;
                }
            }

            // A device that reports no maximum falls back to its current value.
            if (maxhorres == -1)
            {
                maxhorres = horres;
            }
            if (maxverres == -1)
            {
                maxverres = verres;
            }

            #endregion プロパティの取得

            // Shows the transfer progress dialog for the scan below.
            WIA.CommonDialog dlg = new WIA.CommonDialog();
            // WIA collections are indexed from 1, so this is the device's first item.
            WIA.Item item = device.Items[1];

            // Read at preview time, so changing the check box later has no effect until the next
            // preview.
            grayscale = chkGrayScale.Checked;
            // Tries 50, 75, ... 300 in steps of 25 and keeps the first rate that SetProperty
            // accepts; a throw moves on to the next rate.
            for (srate = 50; srate <= 300; srate += 25)
            {
                try
                {
                    SetProperty(item, grayscale, srate);
                }
                catch
                {
                    continue;
                }
                break;
            }

            bool bOK = true;

            bool flg = false;  // エラーフラグ
            WIA.ImageFile img = null;
            try
            {
                // With the third argument false, a cancelled transfer returns null instead of
                // throwing, which is why null is handled apart from the catch.
                img = dlg.ShowTransfer(item, BmpFormatID, false);
            }
            catch (System.Exception ex)
            {
                // エラーが起こりました
                flg = true;              // エラーフラグを立てます。
            }
            // A null image and an exception both disable the later steps, but only an exception
            // shows the warning.
            if (img == null || flg)
            {
                bOK = false;
            }
            else
            {
                // プレビュー用のビットマップを取得します
                // A copy: under Mono a picture box draws nothing of a bitmap decoded from BMP data.
                previmg = new Bitmap(System.Drawing.Image.FromStream(new System.IO.MemoryStream(img.FileData.BinaryData as byte[])));
                // Replaces whatever image the picture box showed before, so rotation applies to
                // this scan.
                pctbox.SetScanImage(previmg);
            }

            // After a failed scan these controls are disabled again, so an earlier preview cannot
            // be accepted with OK.
            btnRotateL.Enabled = btnRotateR.Enabled = bOK;
            chkRecNum.Enabled = bOK;
            btnOK.Enabled = bOK;
            chkRecNum.Enabled = bOK;
            chkCombine.Enabled = bOK;
            chkLineThick.Enabled = bOK;
            // The begin-position panel is usable only after a successful scan and with chkCombine
            // checked.
            pnlBeginPos.Enabled = bOK && chkCombine.Checked;
            if (flg)
            {
                MessageBox.Show(Common.Properties.Resources.str_ScanError, Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// chkRecNum.Enabled is set from the last preview's outcome, so after a failed preview the
        /// panel stays disabled whatever chkCombine says.
        /// </summary>
        private void OnCombineCheckChanged(object sender, EventArgs e)
        {
            // 「場所を...」のチェックボックスの状態が変化した

            if (chkRecNum.Enabled)
            {
                pnlBeginPos.Enabled = chkCombine.Checked;
            }
        }

        private void OnClickOK(object sender, EventArgs e)
        {
            // OKボタンがクリックされたとき

            btnOK.Visible = false;
            // The progress bar, loader image and status label replace OK while the work runs;
            // OnCompleteWork swaps them back.
            pgb.Visible = pctLoader.Visible = lblProg.Visible = true;

            // Control values are copied to fields before RunWorkerAsync so the background work
            // does not read controls from another thread.
            beginpos = new Point((int)numHorz.Value, (int)numVert.Value);

            // キャパビリティ情報の保存
            recnum = chkRecNum.Checked;
            lineloose = chkLineThick.Checked;

            // btnOK was hidden above, which keeps RunWorkerAsync from being started again while
            // busy.
            worker.RunWorkerAsync();
        }

        // 進捗コールバック
        private bool ProgressCallback(ProgressState state, int pos)
        {
            // Called from the worker thread; Invoke runs this again on the UI thread and waits.
            if (pgb.InvokeRequired)
            {
                // The result of Invoke is discarded; this worker-thread call then falls through
                // and reads CancellationPending itself.
                pgb.Invoke(new ProgressHander(ProgressCallback), new Object[] { state, pos });
            }
            else if (state == ProgressState.ResetProgress)
            {
                // ResetProgress starts a run: pos is the total, and later calls must pass pos between 0
                // and that total or ProgressBar throws.
                pgb.Value = 0;
                // Example: a reset with pos 200 followed by calls with pos 50 and 100 shows the
                // bar at one quarter, then one half.
                pgb.Maximum = pos;
            }
            else
            {
                pgb.Value = pos;
            }

            // Returns false once cancellation has been requested.
            return !worker.CancellationPending;
        }

        /// <summary>
        /// May be called from any thread; a call from the worker is forwarded to the UI thread and
        /// waits there.
        /// </summary>
        public void SetProgText(String text)
        {
            if (lblProg.InvokeRequired)
            {
                lblProg.Invoke(new SetProgTextHandler(SetProgText), new Object[] { text });
            }
            else
            {
                lblProg.Text = text;
            }
        }

        /// <summary>
        /// Describes where the pixels of a BMP transfer lie in its raw bytes; null means the data
        /// is not a byte array or the depth is not 8, 24 or 32 bits.
        /// </summary>
        private PixelInfo GetPixelInfo(WIA.ImageFile img)
        {
            // ピクセル情報を取得
            PixelInfo info = new PixelInfo();

            // Null when the data is not a byte array, which returns null below.
            info.buf = img.FileData.BinaryData as byte[];	// byte配列として返される
            int depth = img.PixelDepth;
            if (info.buf == null || (depth != 8 && depth != 24 && depth != 32))
            {
                // 対応していない形式
                return null;
            }
            // 54 is the 14-byte BMP file header plus a 40-byte info header, so this offset holds
            // only when the transfer used that info header.
            info.offset = 54;							// 画像データはBMPのヘッダの後から
            info.palette = info.offset;					// パレットもBMPヘッダ直後
            if (depth == 8)
            {
                // For 8bpp the pixels follow a 256-entry, 4-byte palette: 54 + 1024 = 1078.
                info.offset += 4 * 256;				// 8bppのときだけパレットの分ずらす
            }
            // BMP rows are padded to 4 bytes: a 101-pixel row at 24bpp takes 303 bytes and is
            // stored in 304.
            info.stride = BitmapEx.GetRowBytes(img.Width, img.PixelDepth);	// 1行は4の倍数
            // Bytes per pixel: 8bpp gives 1, 24bpp gives 3, 32bpp gives 4.
            info.step = img.PixelDepth / 8;				// 奥行きの深さ (32bpp, 24bpp, 8bpp)
            // Width and height are in pixels; together with stride and step they locate any pixel
            // in buf.
            info.width = img.Width;
            info.height = img.Height;

            return info;
        }

        /// <summary>
        /// Does nothing; the bar is driven through ProgressCallback instead of this event.
        /// </summary>
        private void OnProgressWork(object sender, ProgressChangedEventArgs e)
        {
            // 処理が進んだ
        }

        /// <summary>
        /// Runs on the UI thread, so the controls can be touched directly.
        /// </summary>
        private void OnCompleteWork(object sender, RunWorkerCompletedEventArgs e)
        {
            // 処理が完了した

            btnOK.Visible = true;
            pgb.Visible = pctLoader.Visible = lblProg.Visible = false;

            // Only a boxed true counts as success; a string is an error message, and anything else
            // just re-enables the form.
            if (e.Result != null && e.Result is bool && (bool)e.Result)
            {
                // 正常に完了

                if (!chkCombine.Checked)
                {
                    // Without chkCombine the caller gets the origin, not the entered position.
                    beginpos = new Point();
                }
                // On a modal form, setting DialogResult and closing end ShowDialog with OK, and
                // the caller can then read the properties.
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            if (e.Result != null && e.Result is string)
            {
                // エラーメッセージで終了

                MessageBox.Show(e.Result.ToString(), Common.Properties.Resources.str_Notice,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Re-enables the form after a failed or cancelled run so the user can scan or try OK
            // again.
            Enabled = true;
        }

        /// <summary>
        /// Disables the whole form, so clicks on any control are ignored until EnableForm or
        /// OnCompleteWork turns it back on.
        /// </summary>
        private void DisableForm()
        {
            this.Enabled = false;
        }

        private void EnableForm()
        {
            Enabled = true;
            // Brings the form back to the front once it can take input again.
            Activate();
        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not when the finalizer passes
            // false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewScanForm));
            this.lblStep1 = new System.Windows.Forms.Label();
            this.cmbDevice = new System.Windows.Forms.ComboBox();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.btnPreview = new System.Windows.Forms.Button();
            this.chkRecNum = new System.Windows.Forms.CheckBox();
            this.lblStep4 = new System.Windows.Forms.Label();
            this.btnRotateL = new System.Windows.Forms.Button();
            this.btnRotateR = new System.Windows.Forms.Button();
            this.lblStep7 = new System.Windows.Forms.Label();
            this.lblStep8 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.pctLoader = new System.Windows.Forms.PictureBox();
            this.lblProg = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblNum1 = new System.Windows.Forms.Label();
            this.lblNum2 = new System.Windows.Forms.Label();
            this.lblNum3 = new System.Windows.Forms.Label();
            this.lblNum4 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.chkGrayScale = new System.Windows.Forms.CheckBox();
            this.lblStep3 = new System.Windows.Forms.Label();
            this.lblNum5 = new System.Windows.Forms.Label();
            this.lblNum6 = new System.Windows.Forms.Label();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.pgb = new System.Windows.Forms.ProgressBar();
            this.lblNum7 = new System.Windows.Forms.Label();
            this.lblStep6 = new System.Windows.Forms.Label();
            this.pnlBeginPos = new System.Windows.Forms.Panel();
            this.lblVert = new System.Windows.Forms.Label();
            this.numVert = new System.Windows.Forms.NumericUpDown();
            this.numHorz = new System.Windows.Forms.NumericUpDown();
            this.chkCombine = new System.Windows.Forms.CheckBox();
            this.lblNum8 = new System.Windows.Forms.Label();
            this.lblStep5 = new System.Windows.Forms.Label();
            this.chkLineThick = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pctLoader)).BeginInit();
            this.pnlBeginPos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHorz)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStep1
            // 
            resources.ApplyResources(this.lblStep1, "lblStep1");
            this.lblStep1.Name = "lblStep1";
            // 
            // cmbDevice
            // 
            this.cmbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevice.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDevice, "cmbDevice");
            this.cmbDevice.Name = "cmbDevice";
            // 
            // pnlPreview
            // 
            resources.ApplyResources(this.pnlPreview, "pnlPreview");
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPreview.Name = "pnlPreview";
            // 
            // btnPreview
            // 
            resources.ApplyResources(this.btnPreview, "btnPreview");
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.OnClickPreview);
            // 
            // chkRecNum
            // 
            resources.ApplyResources(this.chkRecNum, "chkRecNum");
            this.chkRecNum.Name = "chkRecNum";
            this.chkRecNum.UseVisualStyleBackColor = true;
            // 
            // lblStep4
            // 
            resources.ApplyResources(this.lblStep4, "lblStep4");
            this.lblStep4.Name = "lblStep4";
            // 
            // btnRotateL
            // 
            resources.ApplyResources(this.btnRotateL, "btnRotateL");
            this.btnRotateL.Name = "btnRotateL";
            this.btnRotateL.UseVisualStyleBackColor = true;
            this.btnRotateL.Click += new System.EventHandler(this.OnClickRotate);
            // 
            // btnRotateR
            // 
            resources.ApplyResources(this.btnRotateR, "btnRotateR");
            this.btnRotateR.Name = "btnRotateR";
            this.btnRotateR.UseVisualStyleBackColor = true;
            this.btnRotateR.Click += new System.EventHandler(this.OnClickRotate);
            // 
            // lblStep7
            // 
            resources.ApplyResources(this.lblStep7, "lblStep7");
            this.lblStep7.Name = "lblStep7";
            // 
            // lblStep8
            // 
            resources.ApplyResources(this.lblStep8, "lblStep8");
            this.lblStep8.Name = "lblStep8";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnClickOK);
            // 
            // pctLoader
            // 
            resources.ApplyResources(this.pctLoader, "pctLoader");
            this.pctLoader.Name = "pctLoader";
            this.pctLoader.TabStop = false;
            // 
            // lblProg
            // 
            resources.ApplyResources(this.lblProg, "lblProg");
            this.lblProg.Name = "lblProg";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblNum1
            // 
            resources.ApplyResources(this.lblNum1, "lblNum1");
            this.lblNum1.Name = "lblNum1";
            // 
            // lblNum2
            // 
            resources.ApplyResources(this.lblNum2, "lblNum2");
            this.lblNum2.Name = "lblNum2";
            // 
            // lblNum3
            // 
            resources.ApplyResources(this.lblNum3, "lblNum3");
            this.lblNum3.Name = "lblNum3";
            // 
            // lblNum4
            // 
            resources.ApplyResources(this.lblNum4, "lblNum4");
            this.lblNum4.Name = "lblNum4";
            // 
            // lblStep2
            // 
            resources.ApplyResources(this.lblStep2, "lblStep2");
            this.lblStep2.Name = "lblStep2";
            // 
            // chkGrayScale
            // 
            resources.ApplyResources(this.chkGrayScale, "chkGrayScale");
            this.chkGrayScale.Name = "chkGrayScale";
            this.chkGrayScale.UseVisualStyleBackColor = true;
            // 
            // lblStep3
            // 
            resources.ApplyResources(this.lblStep3, "lblStep3");
            this.lblStep3.Name = "lblStep3";
            // 
            // lblNum5
            // 
            resources.ApplyResources(this.lblNum5, "lblNum5");
            this.lblNum5.Name = "lblNum5";
            // 
            // lblNum6
            // 
            resources.ApplyResources(this.lblNum6, "lblNum6");
            this.lblNum6.Name = "lblNum6";
            // 
            // worker
            // 
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnRunWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.OnProgressWork);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnCompleteWork);
            // 
            // pgb
            // 
            resources.ApplyResources(this.pgb, "pgb");
            this.pgb.Name = "pgb";
            // 
            // lblNum7
            // 
            resources.ApplyResources(this.lblNum7, "lblNum7");
            this.lblNum7.Name = "lblNum7";
            // 
            // lblStep6
            // 
            resources.ApplyResources(this.lblStep6, "lblStep6");
            this.lblStep6.Name = "lblStep6";
            // 
            // pnlBeginPos
            // 
            this.pnlBeginPos.Controls.Add(this.lblVert);
            this.pnlBeginPos.Controls.Add(this.numVert);
            this.pnlBeginPos.Controls.Add(this.numHorz);
            resources.ApplyResources(this.pnlBeginPos, "pnlBeginPos");
            this.pnlBeginPos.Name = "pnlBeginPos";
            // 
            // lblVert
            // 
            resources.ApplyResources(this.lblVert, "lblVert");
            this.lblVert.Name = "lblVert";
            // 
            // numVert
            // 
            resources.ApplyResources(this.numVert, "numVert");
            this.numVert.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numVert.Name = "numVert";
            // 
            // numHorz
            // 
            resources.ApplyResources(this.numHorz, "numHorz");
            this.numHorz.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numHorz.Name = "numHorz";
            // 
            // chkCombine
            // 
            resources.ApplyResources(this.chkCombine, "chkCombine");
            this.chkCombine.Name = "chkCombine";
            this.chkCombine.UseVisualStyleBackColor = true;
            this.chkCombine.CheckedChanged += new System.EventHandler(this.OnCombineCheckChanged);
            // 
            // lblNum8
            // 
            resources.ApplyResources(this.lblNum8, "lblNum8");
            this.lblNum8.Name = "lblNum8";
            // 
            // lblStep5
            // 
            resources.ApplyResources(this.lblStep5, "lblStep5");
            this.lblStep5.Name = "lblStep5";
            // 
            // chkLineThick
            // 
            resources.ApplyResources(this.chkLineThick, "chkLineThick");
            this.chkLineThick.Name = "chkLineThick";
            this.chkLineThick.UseVisualStyleBackColor = true;
            // 
            // NewScanForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkLineThick);
            this.Controls.Add(this.lblStep5);
            this.Controls.Add(this.lblNum8);
            this.Controls.Add(this.chkCombine);
            this.Controls.Add(this.pnlBeginPos);
            this.Controls.Add(this.lblStep6);
            this.Controls.Add(this.lblNum7);
            this.Controls.Add(this.pgb);
            this.Controls.Add(this.lblNum6);
            this.Controls.Add(this.lblNum5);
            this.Controls.Add(this.lblStep3);
            this.Controls.Add(this.chkGrayScale);
            this.Controls.Add(this.lblStep2);
            this.Controls.Add(this.lblNum4);
            this.Controls.Add(this.lblNum3);
            this.Controls.Add(this.lblNum2);
            this.Controls.Add(this.lblNum1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblProg);
            this.Controls.Add(this.pctLoader);
            this.Controls.Add(this.lblStep8);
            this.Controls.Add(this.lblStep7);
            this.Controls.Add(this.btnRotateR);
            this.Controls.Add(this.btnRotateL);
            this.Controls.Add(this.lblStep4);
            this.Controls.Add(this.chkRecNum);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.cmbDevice);
            this.Controls.Add(this.lblStep1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "NewScanForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pctLoader)).EndInit();
            this.pnlBeginPos.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numVert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHorz)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
