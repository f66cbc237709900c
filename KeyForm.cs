/*
 * Dialog for typing a keyword: OK copies the text into text and the check box into the static
 * separate, which the next KeyForm starts with.
 */
namespace PzlPaint {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for a keyword. separate, kept between uses, makes PasteKeyword put one character per
	/// cell.
	/// </summary>
	public class KeyForm : Form {
		public static bool separate;
		public string text;

		System.ComponentModel.Container components = null;
		TextBox txtKey;
		CheckBox chkSeparate;
		Button btnOK;
		Button btnCancel;

		public KeyForm() {
			InitializeComponent();
			this.chkSeparate.Checked = separate;
		}

		/// <summary>
		/// Runs before the dialog closes with OK; Cancel leaves text null and separate unchanged.
		/// </summary>
		void OnClickOK(object sender, EventArgs e) {
			this.text = this.txtKey.Text;
			separate = this.chkSeparate.Checked;
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.txtKey = new TextBox();
			this.chkSeparate = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// txtKey
			this.txtKey.Location = new Point(12, 12);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new Size(260, 19);
			this.txtKey.TabIndex = 0;
			// chkSeparate
			this.chkSeparate.AutoSize = true;
			this.chkSeparate.Location = new Point(12, 40);
			this.chkSeparate.Name = "chkSeparate";
			this.chkSeparate.TabIndex = 1;
			this.chkSeparate.Text = "One character per cell";
			// btnOK
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(116, 68);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.OnClickOK);
			// btnCancel
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(197, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// KeyForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(284, 103);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.chkSeparate);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "KeyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Keyword";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
