/*
 * Shows the dictionaries of a PzlDictionary as a checked list in a tool window, so the user can
 * choose which are checked, import new ones from a file, delete them and set a numcro option. The
 * constructor fills the list from EnumDictionaries and checks the first entry. Because the list
 * allows no selection, OnClickList turns each click into a check toggle and will not uncheck the
 * last checked entry. Callers write the checks through SelectDictionary, read them back through
 * SelectedDicID and read or set the option through NumcroMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint
{
	public class DictEditForm : PuzzleToolForm
	{
		/// <summary>
		/// Source of the listed entries; deletions go to it, and it is handed to the import form.
		/// </summary>
		private PzlDictionary	pzldic;
		/// <summary>
		/// True only while SelectDictionary rewrites the checks, so OnClickList does nothing
		/// meanwhile.
		/// </summary>
		private bool			checklock = false;

		private IContainer			components;
		private CheckedListBox		lstDic;
		private CheckBox			chkNumcro;
		private ContextMenuStrip	cmenu;
		private ToolStripMenuItem	cmDelDic;
		private ToolStripMenuItem	cmAddDic;

		/// <summary>
		/// Leaves pzldic null and the list empty; the add and delete actions use pzldic, which only
		/// the other constructor sets.
		/// </summary>
		public DictEditForm() {
			InitializeComponent();
		}

		/// <summary>
		/// The menu item goes to PuzzleToolForm, which ties this window's visibility to its check.
		/// The entries are all newly added and unchecked, so the first one is checked whenever the
		/// list is not empty.
		/// </summary>
		public DictEditForm(PzlDictionary dic, ToolStripMenuItem item)
			: base(item) {
			InitializeComponent();
			pzldic = dic;
			List<DictionaryData> list = pzldic.EnumDictionaries();
			foreach(DictionaryData data in list) {
				lstDic.Items.Add(data);
			}
			if (lstDic.Items.Count > 0 && lstDic.CheckedIndices.Count == 0) {
				lstDic.SetItemChecked(0, true);
			}
		}

		/// <summary>
		/// The file dialog carries a DecodeCtrl for choosing the text encoding. The chosen file,
		/// encoding and filter type then go to DicImportForm, which does the import.
		/// </summary>
		private void OnClickAddDic(object sender, EventArgs e) {
			int index = 1;
			FileDialogEx	filedialog = new FileDialogEx(true);
			DecodeCtrl decctrl = new DecodeCtrl();
			filedialog.SubControl = decctrl;
			// The dialog shows the first type; index changes only if the user picks another.
			filedialog.OnFilterIndexChanged += new FileDialogEx.FilterIndexChangedHandler(delegate(int n) { index = n;});
			filedialog.Filter = PzlPaint.Properties.Resources.CmmFilter + Common.Properties.Resources.AllFilter;

			if (filedialog.ShowDialog(this) == DialogResult.Cancel) {
				return;
			}

			// The first filter is the tab-separated type.
			DicImportForm importform = new DicImportForm(pzldic, filedialog.FileName, decctrl.SelectedEncoding, index == 1);
			// A non-null ErrMsg means the file could not be prepared, so the import form is never
			// shown.
			if (importform.ErrMsg != null) {
				MessageBox.Show(importform.ErrMsg, Common.Properties.Resources.str_Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				importform.Dispose();
				return;
			}
			importform.ShowDialog();
			DictionaryData	dicdata = importform.AddDictionaryData;
			importform.Dispose();
			// A null result means the import form added nothing.
			if (dicdata != null) {
				int	n = lstDic.Items.Add(dicdata);
				lstDic.SetItemChecked(n, true);
			}
		}

		/// <summary>
		/// With SelectionMode None the list does not toggle checks itself, so the clicked row is
		/// worked out from the mouse position. For example, TopIndex 3, Y 40 and rows 16 high give
		/// row 3 + 40 / 16 = 5. Clicks below the last row are ignored.
		/// </summary>
		private void OnClickList(object sender, EventArgs e) {
			if (checklock) {
				return;
			}
			Point	p = lstDic.PointToClient(Control.MousePosition);
			int		n = lstDic.TopIndex + p.Y / lstDic.GetItemHeight(0);
			if (n < lstDic.Items.Count) {
				bool	c = lstDic.GetItemChecked(n);
				// Checking is always allowed; unchecking only if another entry stays checked.
				if (!c || (c && lstDic.CheckedItems.Count > 1)) {
					lstDic.SetItemChecked(n, !c);
				}
			}
		}

		public bool NumcroMode {
			get {
				return chkNumcro.Checked;
			}
			set {
				chkNumcro.Checked = value;
			}
		}

		/// <summary>
		/// Ids of the checked entries, in list order.
		/// </summary>
		public List<int> SelectedDicID {
			get {
				List<int>	list = new List<int>();
				foreach(DictionaryData data in lstDic.CheckedItems) {
					list.Add(data.id);
				}
				return list;
			}
		}

		/// <summary>
		/// Clears every check, then checks the entry that Items.IndexOf finds for each id; ids with
		/// no match are skipped.
		/// </summary>
		public void SelectDictionary(IEnumerable<int> idlist) {
			checklock = true;
			this.SuspendLayout();
			// Copied first, because unchecking changes CheckedIndices while it would be
			// enumerated.
			foreach(int n in new System.Collections.ArrayList(lstDic.CheckedIndices)) {
				lstDic.SetItemChecked(n, false);
			}
			foreach(int dicid in idlist) {
				int		n = lstDic.Items.IndexOf(dicid);
				if (n != -1) {
					lstDic.SetItemChecked(n, true);
				}
			}
			this.ResumeLayout();
			checklock = false;
		}

		/// <summary>
		/// Uses the same row arithmetic as OnClickList; the row under the mouse goes into the Tag
		/// for OnClickDelDic, and the delete item is hidden when the click falls below the last
		/// row.
		/// </summary>
		private void OnOpeningDicMenu(object sender, CancelEventArgs e) {
			int		posy = lstDic.PointToClient(Control.MousePosition).Y;
			int		n = lstDic.TopIndex + (posy / lstDic.ItemHeight);
			if (n < lstDic.Items.Count) {
				cmDelDic.Tag = lstDic.Items[n];
				cmDelDic.Text = string.Format(Properties.Resources.str_Delete, lstDic.Items[n].ToString());
				cmDelDic.Visible = true;
			} else {
				cmDelDic.Visible = false;
			}
		}

		private void OnClickDelDic(object sender, EventArgs e) {
			DictionaryData	dicdata = cmDelDic.Tag as DictionaryData;
			if (dicdata == null) {
				return;
			}
			if (MessageBox.Show(Properties.Resources.str_DelDicMsg, Properties.Resources.str_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
				return;
			}
			// Removed from the store before the list, and only after the user answers Yes.
			pzldic.DeleteDictionary(dicdata.id);
			lstDic.Items.Remove(dicdata);
			// One list stays checked, as at start.
			if (lstDic.Items.Count > 0 && lstDic.CheckedIndices.Count == 0) {
				lstDic.SetItemChecked(0, true);
			}
		}

		/// <summary>
		/// Keeps the checkbox at the bottom edge and lets the list fill the space above, with a
		/// one-pixel gap.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			chkNumcro.Top = ClientSize.Height - chkNumcro.Height;
			lstDic.Height = chkNumcro.Top - 1;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DictEditForm));
			lstDic = new CheckedListBox();
			cmenu = new ContextMenuStrip(components);
			cmDelDic = new ToolStripMenuItem();
			cmAddDic = new ToolStripMenuItem();
			chkNumcro = new CheckBox();
			cmenu.SuspendLayout();
			this.SuspendLayout();
			// lstDic
			resources.ApplyResources(lstDic, "lstDic");
			lstDic.ContextMenuStrip = cmenu;
			lstDic.FormattingEnabled = true;
			lstDic.Name = "lstDic";
			lstDic.SelectionMode = SelectionMode.None;
			lstDic.Click += new EventHandler(OnClickList);
			// cmenu
			resources.ApplyResources(cmenu, "cmenu");
			cmenu.Items.AddRange(new ToolStripItem[] {cmDelDic, cmAddDic});
			cmenu.Name = "cmenu";
			cmenu.Opening += new CancelEventHandler(OnOpeningDicMenu);
			// cmDelDic
			resources.ApplyResources(cmDelDic, "cmDelDic");
			cmDelDic.Name = "cmDelDic";
			cmDelDic.Click += new EventHandler(OnClickDelDic);
			// cmAddDic
			resources.ApplyResources(cmAddDic, "cmAddDic");
			cmAddDic.Name = "cmAddDic";
			cmAddDic.Click += new EventHandler(OnClickAddDic);
			// chkNumcro
			resources.ApplyResources(chkNumcro, "chkNumcro");
			chkNumcro.Name = "chkNumcro";
			chkNumcro.UseVisualStyleBackColor = true;
			// DictEditForm
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(chkNumcro);
			this.Controls.Add(lstDic);
			this.Name = "DictEditForm";
			ShowIcon = false;
			cmenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
