/*
 * Registration dialog around the static RegistKey: the box starts with the stored key, OK replaces
 * it, and IsRegisted asks LicenseServer.Verify about the stored key on each call.
 */
using System;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// Asks for the registration key at start. Whether a key is valid is the licence server's
    /// answer; until it accepts one, the program runs unregistered.
    /// </summary>
    public class RegForm : Form
    {
        public static string RegistKey;

        public static bool IsRegisted()
        {
            return LicenseServer.Verify(RegistKey);
        }

        private Label lblKey;
        private TextBox txtKey;
        private Button btnOK;
        private Button btnCancel;

        public RegForm()
        {
            InitializeComponent();
            txtKey.Text = RegistKey;
        }

        /// <summary>
        /// Cancel keeps the previous key.
        /// </summary>
        private void OnClickOK(object sender, EventArgs e)
        {
            RegistKey = txtKey.Text;
        }

        private void InitializeComponent()
        {
            this.lblKey = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point(12, 15);
            this.lblKey.Name = "lblKey";
            this.lblKey.Text = "Registration key:";
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(12, 35);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(310, 19);
            this.txtKey.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(166, 68);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.OnClickOK);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(247, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // RegForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 103);
            this.Controls.Add(this.lblKey);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PzlPaint registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
