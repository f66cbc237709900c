/*
 * A fixed dialog asking whether to scan again: Yes and No set its DialogResult and close it, and
 * Enter and Escape choose Yes and No.
 */
namespace PzlPaint.SubForm {
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Asks whether to scan when the puzzle already has trace images; Yes goes on.
	/// </summary>
	public class PreScanForm : Form {
		System.ComponentModel.Container components = null;
		Label lblMessage;
		CheckBox chkDontShow;
		Button btnYes;
		Button btnNo;

		public PreScanForm() {
			InitializeComponent();
		}

		/// <summary>
		/// Reads the checkbox itself, so it gives what the user left ticked once ShowDialog
		/// returns.
		/// </summary>
		public bool DontShow {
			get { return this.chkDontShow.Checked; }
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.lblMessage = new Label();
			this.chkDontShow = new CheckBox();
			this.btnYes = new Button();
			this.btnNo = new Button();
			this.SuspendLayout();
			// lblMessage
			this.lblMessage.Location = new Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(310, 36);
			this.lblMessage.Text = "This puzzle already has trace images. Scan another one?";
			// chkDontShow
			this.chkDontShow.AutoSize = true;
			this.chkDontShow.Location = new Point(12, 52);
			this.chkDontShow.Name = "chkDontShow";
			this.chkDontShow.Text = "Don't show this again";
			// btnYes
			this.btnYes.DialogResult = DialogResult.Yes;
			this.btnYes.Location = new Point(166, 80);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new Size(75, 23);
			this.btnYes.Text = "Yes";
			// btnNo
			this.btnNo.DialogResult = DialogResult.No;
			this.btnNo.Location = new Point(247, 80);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new Size(75, 23);
			this.btnNo.Text = "No";
			// PreScanForm
			this.AcceptButton = this.btnYes;
			this.CancelButton = this.btnNo;
			this.ClientSize = new Size(334, 115);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.chkDontShow);
			this.Controls.Add(this.btnYes);
			this.Controls.Add(this.btnNo);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreScanForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Scan";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
