/*
 * Lets the user pick an image file; on OK it loads the file into a pixel buffer, runs GridAnalyzer
 * on it without loose lines or number reading, and on success copies the grid count, cell size and
 * cropped picture into the properties and closes with OK. Stage text and progress go to the form's
 * own label and bar. A string result is shown as a warning and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint.SubForm
{
    /// <summary>
    /// New puzzle from an image file: finds the grid in the chosen picture as NewScanForm does in
    /// a scan.
    /// </summary>
    public class NewImageForm : Form
    {
        private Size squaresize;
        private SizeF gridsize;
        private Bitmap resimg;

        private Label lblFile;
        private TextBox txtFile;
        private Button btnBrowse;
        private ProgressBar pgb;
        private Label lblProg;
        private Button btnOK;
        private Button btnCancel;

        public Size SquareSize
        {
            get { return squaresize; }
        }

        public SizeF GridSize
        {
            get { return gridsize; }
        }

        public Bitmap ResImage
        {
            get { return resimg; }
        }

        public NewImageForm()
        {
            InitializeComponent();
        }

        private void OnClickBrowse(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Common.Properties.Resources.ImageFilter + Common.Properties.Resources.AllFilter;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txtFile.Text = dlg.FileName;
            }
        }

        private void OnClickOK(object sender, EventArgs e)
        {
            if (txtFile.Text.Length == 0)
            {
                MessageBox.Show(Common.Properties.Resources.str_SpecifyFile, Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SetProgText(Common.Properties.Resources.str_LoadImage);
            PixelInfo pi;
            try
            {
                // The bitmap, and with it the lock on the file, is released once the buffer is
                // built; analysis works only on pi.
                using (Bitmap bmp = new Bitmap(txtFile.Text))
                {
                    byte[] binbuf;
                    pi = BitmapEx.CreateImageBuffer(bmp, out binbuf, ProgressCallback);
                }
            }
            catch (Exception)
            {
                // Not a picture, or a pixel format CreateImageBuffer does not read.
                pi = null;
            }
            GridAnalyzer ga = new GridAnalyzer();
            // Analyze returns null only when a progress call returns false, which this form's
            // callback never does, so the result is either true or a message string.
            object result = pi == null ? Common.Properties.Resources.str_ConvError : ga.Analyze(pi, false, false, ProgressCallback, SetProgText);
            SetProgText("");
            if (result is string)
            {
                MessageBox.Show((string)result, Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The caller reads these through SquareSize, GridSize and ResImage; after a cancel or
            // failure they keep their defaults.
            squaresize = ga.SquareSize;
            gridsize = ga.GridSize;
            resimg = ga.ResImage;
            DialogResult = DialogResult.OK;
        }

        // The analysis runs on the UI thread, so the progress is painted at once.
        private bool ProgressCallback(ProgressState state, int pos)
        {
            // ResetProgress gives the number of steps and Progress the index of the step starting;
            // on a 600-row image Hough.Transform sets Maximum to 600 and reports 0 to 599.
            if (state == ProgressState.ResetProgress)
            {
                pgb.Value = 0;
                pgb.Maximum = pos;
            }
            else
            {
                pgb.Value = pos;
            }
            pgb.Update();
            return true;
        }

        private void SetProgText(string text)
        {
            lblProg.Text = text;
            lblProg.Update();
        }

        private void InitializeComponent()
        {
            this.lblFile = new System.Windows.Forms.Label();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.pgb = new System.Windows.Forms.ProgressBar();
            this.lblProg = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(12, 15);
            this.lblFile.Name = "lblFile";
            this.lblFile.Text = "Image file:";
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(12, 35);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(280, 19);
            this.txtFile.TabIndex = 0;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(298, 33);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.OnClickBrowse);
            // 
            // pgb
            // 
            this.pgb.Location = new System.Drawing.Point(12, 66);
            this.pgb.Name = "pgb";
            this.pgb.Size = new System.Drawing.Size(310, 15);
            // 
            // lblProg
            // 
            this.lblProg.Location = new System.Drawing.Point(12, 86);
            this.lblProg.Name = "lblProg";
            this.lblProg.Size = new System.Drawing.Size(310, 15);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(166, 110);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.OnClickOK);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(247, 110);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // NewImageForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 145);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.pgb);
            this.Controls.Add(this.lblProg);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewImageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New from image file";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
