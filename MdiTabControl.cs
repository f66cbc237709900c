/*
 * Shows a tab strip of the main form's MDI child windows while a child is maximized, with a small
 * button panel whose clicks are passed on through MdiClick. Each tab's Tag holds its PuzzleForm:
 * selecting a tab activates that form, and disposing the form removes its tab. One shared context
 * menu renames, closes or duplicates the tab read from menuTab.Tag. Visibility follows the active
 * child's window state, and a flag keeps OnVisibleChanged from running again when it re-shows the
 * control.
 */
namespace PzlPaint {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class MdiTabControl : UserControl {
		IContainer components;
		DraggableTabControl tabWindow;
		MdiButtonPanel mdipanel;
		ContextMenuStrip menuTab;
		ToolStripMenuItem cmRename;
		ToolStripMenuItem cmDelete;
		ToolStripMenuItem cmDuplicate;

		//--------------------------------------------------+
		//  ウィンドウ生成                                  |
		//--------------------------------------------------+
		public MdiTabControl() {
			InitializeComponent();
			this.mdipanel.BackColor = Color.Blue;
			this.mdipanel.Height = 16;
			// With a height of 16 the panel is 48 pixels wide, and the tab strip gets the rest of
			// the client width.
			this.mdipanel.Width = this.mdipanel.Height * 3;
			this.tabWindow.Width = this.ClientSize.Width - this.mdipanel.Width;
			this.tabWindow.ItemSize = new System.Drawing.Size(this.tabWindow.Width , ClientSize.Height);
		}

		public event MdiButtonClicked MdiClick;

		void OnMdiClick(CaptionButton type) {
			if (MdiClick == null) return;
			MdiClick(type);
		}

		/// <summary>
		/// A null form leaves everything unchanged; otherwise the strip is shown only while that
		/// form is maximized.
		/// </summary>
		public void UpdateButtonState(Form target) {
			if (target == null) return;
			this.mdipanel.UpdateButtonState(target);
			this.Visible = target.WindowState == FormWindowState.Maximized;
		}

		public TabControl TabControl {
			get { return this.tabWindow; }
		}

		/// <summary>
		/// Setting Visible inside OnVisibleChanged raises the event again; this flag makes that
		/// nested call return right after the base handler.
		/// </summary>
		bool visibleevlock = false;
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			if (this.visibleevlock) return;
			this.visibleevlock = true;
			MainForm f = this.Parent as MainForm;

			if (this.Visible) {
				foreach (TabPage page in this.tabWindow.TabPages) if (page.Tag == f.ActiveMdiChild) {
					this.tabWindow.SelectedTab = page;
					break;
				}
			} else if (f.ActiveMdiChild != null && f.ActiveMdiChild.WindowState == FormWindowState.Maximized) {
				this.Visible = true;
			}
			this.visibleevlock = false;
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			// Keeps the button panel in the bottom-right corner with a 2-pixel margin.
			this.mdipanel.Top = this.ClientSize.Height - this.mdipanel.Height - 2;
			this.mdipanel.Left = this.ClientSize.Width - this.mdipanel.Width - 2;
			this.tabWindow.Width = this.Width;
		}

		public void AppendTab(PuzzleForm pzlform) {
			TabPage page = new TabPage(pzlform.Text);
			page.Tag = pzlform;
			page.ContextMenuStrip = this.menuTab;

			// The handler captures this page, so closing the form removes exactly its own tab.
			pzlform.Disposed += delegate {
				tabWindow.TabPages.Remove(page);
			};
			
			this.tabWindow.TabPages.Add(page);
			this.tabWindow.SelectedTab = page;
		}

		public void ResetTabs() {
			this.tabWindow.TabPages.Clear();
		}

		void OnOpningMenuTab(object sender, EventArgs e) {
			// Delete is disabled when only one tab remains, so the last window cannot be closed
			// from this menu.
			cmDelete.Enabled = tabWindow.TabCount > 1;
		}

		void OnClickMenuRename(object sender, EventArgs e) {
			this.tabWindow.BeginEditTabName((TabPage)this.menuTab.Tag);
		}

		void OnClickTabDelete(object sender, EventArgs e) {
			TabPage page = (TabPage)this.menuTab.Tag;
			PuzzleForm p = (PuzzleForm)page.Tag;
			p.Close();
		}

		void OnClickTabDuplicate(object sender, EventArgs e) {
			MainForm main = (MainForm)this.FindForm();
			TabPage page = (TabPage)this.menuTab.Tag;
			PuzzleForm pz = (PuzzleForm)page.Tag;
			main.DuplicateWindow(pz);
		}

		void OnTabSelIndexChanged(object sender, EventArgs e) {
			// SelectedTab is null once the last tab is removed or the tabs are cleared.
			if (this.tabWindow.SelectedTab == null) return;
			MainForm main = (MainForm)this.FindForm();
			// RedrawWindow is cleared while the form is activated and set back afterwards, and
			// then a single Refresh follows.
			main.RedrawWindow = false;
			PuzzleForm pz = (PuzzleForm)this.tabWindow.SelectedTab.Tag;
			pz.Activate();
			main.RedrawWindow = true;
			main.Refresh();
		}



		//--------------------------------------------------+
		//ｺﾝﾎﾟｰﾈﾝﾄの初期化および終了 (俺不使用)              |
		//--------------------------------------------------+
		protected override void Dispose( bool disposing ) {
			if( disposing ) if (components != null) components.Dispose();
			base.Dispose( disposing );
		}

		void InitializeComponent() {
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MdiTabControl));
			this.menuTab = new ContextMenuStrip(this.components);
			this.cmRename = new ToolStripMenuItem();
			this.cmDelete = new ToolStripMenuItem();
			this.cmDuplicate = new ToolStripMenuItem();
			this.mdipanel = new MdiButtonPanel();
			this.tabWindow = new DraggableTabControl();
			this.menuTab.SuspendLayout();
			this.SuspendLayout();
			// menuTab
			resources.ApplyResources(this.menuTab, "menuTab");
			this.menuTab.Items.AddRange(new ToolStripItem[] { this.cmRename, this.cmDelete, this.cmDuplicate });
			this.menuTab.Name = "menuTab";
			this.menuTab.Opened += new EventHandler(this.OnOpningMenuTab);
			// cmRename
			resources.ApplyResources(this.cmRename, "cmRename");
			this.cmRename.Name = "cmRename";
			this.cmRename.Click += new EventHandler(this.OnClickMenuRename);
			// cmDelete
			resources.ApplyResources(this.cmDelete, "cmDelete");
			this.cmDelete.Name = "cmDelete";
			this.cmDelete.Click += new EventHandler(this.OnClickTabDelete);
			// cmDuplicate
			resources.ApplyResources(this.cmDuplicate, "cmDuplicate");
			this.cmDuplicate.Name = "cmDuplicate";
			this.cmDuplicate.Click += new EventHandler(this.OnClickTabDuplicate);
			// mdipanel
			resources.ApplyResources(this.mdipanel, "mdipanel");
			this.mdipanel.BackColor = Color.Transparent;
			this.mdipanel.Name = "mdipanel";
			this.mdipanel.MdiClick += new MdiButtonClicked(this.OnMdiClick);
			// tabWindow
			resources.ApplyResources(this.tabWindow, "tabWindow");
			this.tabWindow.AllowDrop = true;
			this.tabWindow.ContextMenuStrip = this.menuTab;
			this.tabWindow.Name = "tabWindow";
			this.tabWindow.SelectedIndex = 0;
			this.tabWindow.SelectedIndexChanged += new EventHandler(this.OnTabSelIndexChanged);
			// MdiTabControl
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.mdipanel);
			this.Controls.Add(this.tabWindow);
			this.Name = "MdiTabControl";
			this.menuTab.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
