/*
 * A tool window that writes typed text into a block of puzzle cells: on OK, each character becomes
 * its own history entry in the PuzzleForm, with MainForm's current colour and rotation.
 */
namespace PzlPaint {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Puts the typed text into the cells of a rectangle, one character a cell, row by row. The
	/// rectangle is in cells, its Right and Bottom being the last column and row.
	/// </summary>
	public class TextForm : Form {
		System.ComponentModel.Container components = null;
		TextBox txtText;
		Button btnOK;
		Button btnCancel;
		PuzzleForm pf;
		MainForm mf;
		Rectangle rect;

		public TextForm(PuzzleForm pf, MainForm mf, Rectangle rect) {
			InitializeComponent();
			this.pf = pf;
			this.mf = mf;
			this.rect = rect;
			// The bounds are inclusive, so X 2 with Width 2 spans columns 2, 3 and 4; the box
			// takes no more characters than there are cells.
			this.txtText.MaxLength = (rect.Width + 1) * (rect.Height + 1);
		}

		void OnClickOK(object sender, EventArgs e) {
			string text = this.txtText.Text;
			int i = 0;
			for (int y = this.rect.Top; y <= this.rect.Bottom; y++) {
				// Stops when the text runs out, so later rows add nothing; each entry starts and
				// ends on one cell.
				for (int x = this.rect.Left; x <= this.rect.Right && i < text.Length; x++) {
					Point pt = new Point(x, y);
					this.pf.AppendHistory(text[i++], this.mf.SelectColor, this.mf.CharRotate, pt, pt);
				}
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.txtText = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// txtText
			this.txtText.Location = new Point(12, 12);
			this.txtText.Name = "txtText";
			this.txtText.Size = new Size(260, 19);
			this.txtText.TabIndex = 0;
			// btnOK
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(116, 42);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.OnClickOK);
			// btnCancel
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(197, 42);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// TextForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(284, 77);
			this.Controls.Add(this.txtText);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "TextForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Text";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
