namespace PzlPaint
{
	partial class PuzzleForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PuzzleForm));
			this.split = new System.Windows.Forms.SplitContainer();
			this.sidebar = new System.Windows.Forms.SplitContainer();
			this.lstHistory = new System.Windows.Forms.ListBox();
			this.cmHistory = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuEraseSel = new System.Windows.Forms.ToolStripMenuItem();
			this.menuEraseAfter = new System.Windows.Forms.ToolStripMenuItem();
			this.cmNumcroAns = new System.Windows.Forms.ToolStripMenuItem();
			this.txtMemo = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
			this.split.Panel2.SuspendLayout();
			this.split.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sidebar)).BeginInit();
			this.sidebar.Panel1.SuspendLayout();
			this.sidebar.Panel2.SuspendLayout();
			this.sidebar.SuspendLayout();
			this.cmHistory.SuspendLayout();
			this.SuspendLayout();
			// 
			// split
			// 
			resources.ApplyResources(this.split, "split");
			this.split.Name = "split";
			resources.ApplyResources(this.split.Panel1, "split.Panel1");
			// 
			// split.Panel2
			// 
			this.split.Panel2.Controls.Add(this.sidebar);
			// 
			// sidebar
			// 
			resources.ApplyResources(this.sidebar, "sidebar");
			this.sidebar.Name = "sidebar";
			// 
			// sidebar.Panel1
			// 
			this.sidebar.Panel1.Controls.Add(this.lstHistory);
			// 
			// sidebar.Panel2
			// 
			this.sidebar.Panel2.Controls.Add(this.txtMemo);
			// 
			// lstHistory
			// 
			this.lstHistory.ContextMenuStrip = this.cmHistory;
			resources.ApplyResources(this.lstHistory, "lstHistory");
			this.lstHistory.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstHistory.FormattingEnabled = true;
			this.lstHistory.Name = "lstHistory";
			this.lstHistory.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstHistory.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawHistoryItem);
			this.lstHistory.DoubleClick += new System.EventHandler(this.OnListDoubleClick);
			// 
			// cmHistory
			// 
			this.cmHistory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuEraseSel,
			this.menuEraseAfter,
			this.cmNumcroAns});
			this.cmHistory.Name = "cmHistory";
			resources.ApplyResources(this.cmHistory, "cmHistory");
			this.cmHistory.Opening += new System.ComponentModel.CancelEventHandler(this.OnMenuHistoryOpening);
			// 
			// menuEraseSel
			// 
			this.menuEraseSel.Name = "menuEraseSel";
			resources.ApplyResources(this.menuEraseSel, "menuEraseSel");
			this.menuEraseSel.Click += new System.EventHandler(this.OnClickEraseSel);
			// 
			// menuEraseAfter
			// 
			this.menuEraseAfter.Name = "menuEraseAfter";
			resources.ApplyResources(this.menuEraseAfter, "menuEraseAfter");
			this.menuEraseAfter.Click += new System.EventHandler(this.OnClickEraseAfter);
			// 
			// cmNumcroAns
			// 
			this.cmNumcroAns.Name = "cmNumcroAns";
			resources.ApplyResources(this.cmNumcroAns, "cmNumcroAns");
			this.cmNumcroAns.Click += new System.EventHandler(this.OnClickNumcroAns);
			// 
			// txtMemo
			// 
			resources.ApplyResources(this.txtMemo, "txtMemo");
			this.txtMemo.Name = "txtMemo";
			// 
			// PuzzleForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.split);
			this.KeyPreview = true;
			this.Name = "PuzzleForm";
			this.ShowIcon = false;
			this.DoubleClick += new System.EventHandler(this.OnListDoubleClick);
			this.split.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
			this.split.ResumeLayout(false);
			this.sidebar.Panel1.ResumeLayout(false);
			this.sidebar.Panel2.ResumeLayout(false);
			this.sidebar.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sidebar)).EndInit();
			this.sidebar.ResumeLayout(false);
			this.cmHistory.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.SplitContainer split;
		private System.Windows.Forms.ContextMenuStrip cmHistory;
		private System.Windows.Forms.ToolStripMenuItem menuEraseSel;
		private System.Windows.Forms.ToolStripMenuItem menuEraseAfter;
		private System.Windows.Forms.SplitContainer sidebar;
		private System.Windows.Forms.ListBox lstHistory;
		private System.Windows.Forms.TextBox txtMemo;
		private System.Windows.Forms.ToolStripMenuItem cmNumcroAns;
	}
}
