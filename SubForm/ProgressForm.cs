namespace PzlPaint.SubForm {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Runs a BackgroundWorker with this form as its argument and closes when it completes. The
	/// worker reads Tag and writes its result back to Tag; SetProgress takes 0 to 1000.
	/// </summary>
	public class ProgressForm : Form {
		System.ComponentModel.Container components = null;
		ProgressBar barProgress;
		Button btnCancel;
		BackgroundWorker worker;

		public ProgressForm(BackgroundWorker worker) {
			InitializeComponent();
			this.worker = worker;
			worker.ProgressChanged += OnProgressChanged;
			worker.RunWorkerCompleted += OnWorkerCompleted;
		}

		/// <summary>
		/// Called from the worker thread; the bar is updated on the form's thread.
		/// </summary>
		public void SetProgress(int n) {
			this.worker.ReportProgress(n);
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			this.worker.RunWorkerAsync(this);
		}

		void OnProgressChanged(object sender, ProgressChangedEventArgs e) {
			this.barProgress.Value = e.ProgressPercentage;
		}

		void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			this.Close();
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			base.OnFormClosing(e);
			// The caller reads Tag once the dialog returns, so closing early only asks the worker
			// to cancel.
			if (this.worker.IsBusy) {
				e.Cancel = true;
				this.worker.CancelAsync();
			}
		}

		void OnClickCancel(object sender, EventArgs e) {
			this.btnCancel.Enabled = false;
			this.worker.CancelAsync();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.barProgress = new ProgressBar();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// barProgress
			this.barProgress.Location = new Point(12, 12);
			this.barProgress.Maximum = 1000;
			this.barProgress.Name = "barProgress";
			this.barProgress.Size = new Size(310, 23);
			// btnCancel
			this.btnCancel.Location = new Point(247, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.OnClickCancel);
			// ProgressForm
			this.ClientSize = new Size(334, 79);
			this.Controls.Add(this.barProgress);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Please wait";
			this.ResumeLayout(false);
		}
	}
}
