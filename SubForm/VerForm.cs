/*
 * A fixed dialog whose label is filled at construction with the running assembly's name and
 * version; OK is both the accept and the cancel button, so Enter and Escape both close it.
 */
namespace PzlPaint.SubForm {
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the program's name and assembly version.
	/// </summary>
	public class VerForm : Form {
		System.ComponentModel.Container components = null;
		Label lblName;
		Button btnOK;

		public VerForm() {
			InitializeComponent();
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			this.lblName.Text = name.Name + "  Version " + name.Version;
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.lblName = new Label();
			this.btnOK = new Button();
			this.SuspendLayout();
			// lblName
			this.lblName.AutoSize = true;
			this.lblName.Location = new Point(12, 20);
			this.lblName.Name = "lblName";
			// btnOK
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(197, 56);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			// VerForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(284, 91);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Version";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
