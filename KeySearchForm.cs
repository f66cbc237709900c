/*
 * Fills a word list from each chosen dictionary table, asking only for words whose length equals
 * the number of cells, keeping those Fits accepts and skipping words already listed from an
 * earlier table. The first word is preselected, OK is disabled when none match, and a double-click
 * closes with OK.
 */
namespace PzlPaint {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Lists the words of the selected dictionaries that fit the cells: one character a cell,
	/// equal to any character already there. In numcro mode cells of one group (number above 0)
	/// take one character and cells of different groups different ones.
	/// </summary>
	public class KeySearchForm : Form {
		System.ComponentModel.Container components = null;
		ListBox lstWord;
		Button btnOK;
		Button btnCancel;

		public KeySearchForm(PzlDictionary dic, bool numcro, bool diagonal, List<int> ids, SquareDicData[] cells) {
			InitializeComponent();
			foreach (int id in ids) {
				DbResult reader = dic.SQLite.ExecCommand(string.Format("select word from dic{0} where len = @p0;", id), cells.Length);
				try {
					foreach (Dictionary<string, object> row in reader) {
						string word = (string)row["word"];
						if (Fits(word, numcro, cells) && !this.lstWord.Items.Contains(word)) {
							this.lstWord.Items.Add(word);
						}
					}
				} finally {
					reader.Close();
				}
			}
			if (this.lstWord.Items.Count > 0) {
				this.lstWord.SelectedIndex = 0;
			} else {
				this.btnOK.Enabled = false;
			}
		}

		static bool Fits(string word, bool numcro, SquareDicData[] cells) {
			for (int i = 0; i < cells.Length; i++) {
				// The query makes the word exactly as long as cells, so word[i] is in range.
				// Example: groups 3, 5, 3 accept "ABA" but reject "ABB", because the third letter
				// must equal the first and differ from the second; cells of group 0 or less are
				// checked only against their own character.
				if (cells[i].c != '\0' && cells[i].c != word[i]) return false;
				if (!numcro || cells[i].n <= 0) continue;
				for (int j = 0; j < i; j++) {
					if (cells[j].n > 0 && (cells[j].n == cells[i].n) != (word[j] == word[i])) return false;
				}
			}
			return true;
		}

		public string SelectedText {
			get { return (string)this.lstWord.SelectedItem; }
		}

		void OnDoubleClickWord(object sender, EventArgs e) {
			if (this.lstWord.SelectedItem != null) {
				this.DialogResult = DialogResult.OK;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.lstWord = new ListBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// lstWord
			this.lstWord.Location = new Point(12, 12);
			this.lstWord.Name = "lstWord";
			this.lstWord.Size = new Size(200, 220);
			this.lstWord.TabIndex = 0;
			this.lstWord.DoubleClick += new EventHandler(this.OnDoubleClickWord);
			// btnOK
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(56, 240);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// btnCancel
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(137, 240);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// KeySearchForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(224, 275);
			this.Controls.Add(this.lstWord);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "KeySearchForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Dictionary";
			this.ResumeLayout(false);
		}
	}
}
