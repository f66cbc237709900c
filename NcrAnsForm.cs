/*
 * Looks up characters by number from the FillCharGridData items in a list box collection and shows
 * the decoded string as the user types.
 */
namespace PzlPaint {
	using System.Windows.Forms;
	using System.Text;
	using System.Drawing;
	using System.Collections.Generic;

	public class NcrAnsForm : Form {
		System.ComponentModel.Container components = null;
		Label label1;
		TextBox txtNumber;
		TextBox txtAnswer;

		public NcrAnsForm(ListBox.ObjectCollection list) {
			InitializeComponent();
			// Items of other types are skipped, and a repeated number keeps the last character
			// seen.
			this.filldata = new Dictionary<int, char>();

			foreach (object item in list) {
				if (item is FillCharGridData) {
					FillCharGridData gri = (FillCharGridData)item;
					this.filldata[gri.number] = gri.c;
				}
			}
		}

		void OnTextChanged(object sender, System.EventArgs e) {
			StringBuilder seq = new StringBuilder(3), ans = new StringBuilder();
			// The appended "\n" is a non-digit, so a number at the end of the text is still
			// flushed; for example "12 3" with only 12 mapped to 'a' gives "a？".
			foreach (char c in this.txtNumber.Text + "\n") {
				if (!char.IsNumber(c)) {
					if (seq.Length > 0) {
						int n;
						if (int.TryParse(seq.ToString(), out n) && this.filldata.ContainsKey(n)) {
							ans.Append(this.filldata[n]);
						} else {
							// Digit runs that fail to parse, for example by overflowing int, or
							// that have no entry give '？'.
							ans.Append('？');
						}
						seq.Clear();
					}
				} else {
					seq.Append(c);
				}
			}

			this.txtAnswer.Text = ans.ToString();
		}

		Dictionary<int, char> filldata;

		protected override void Dispose( bool disposing ) {
			if( disposing ) if (components != null) components.Dispose();
			base.Dispose( disposing );
		}

		void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NcrAnsForm));
			this.label1 = new Label();
			this.txtNumber = new TextBox();
			this.txtAnswer = new TextBox();
			this.SuspendLayout();
			// label1
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// txtNumber
			resources.ApplyResources(this.txtNumber, "txtNumber");
			this.txtNumber.Name = "txtNumber";
			this.txtNumber.TextChanged += new System.EventHandler(this.OnTextChanged);
			// txtAnswer
			resources.ApplyResources(this.txtAnswer, "txtAnswer");
			this.txtAnswer.Name = "txtAnswer";
			this.txtAnswer.ReadOnly = true;
			// NcrAnsForm
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.txtAnswer);
			this.Controls.Add(this.txtNumber);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "NcrAnsForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}
}
