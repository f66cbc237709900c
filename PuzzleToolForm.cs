/*
 * Base for tool windows that are hidden rather than closed, with visibility kept in step with a
 * checkable menu item. A non-empty Aspect makes the window sizable and locks its aspect ratio
 * while it is dragged. Its title bar always draws as active, and when the mouse leaves its frame
 * while it is active, focus goes back to the owner form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint
{
	public class PuzzleToolForm : Form
	{
		private const int WM_SIZING			= 0x0214;
		private const int WM_NCACTIVATE		= 0x0086;
		private const int WM_ACTIVATEAPP	= 0x001C;
		private const int WM_NCMOUSELEAVE	= 0x02A2;

		private ToolStripMenuItem item;
		private Size aspect;

		public ToolStripMenuItem ReferToolItem {
			get {return item;}
		}

		public Size Aspect {
			get {return aspect;}
			set {aspect = value;}
		}

		/// <summary>
		/// The owner comes from the item's parent item's strip, so a non-null item has to sit in a
		/// submenu. An empty aspect gives a fixed border and no maximize box.
		/// </summary>
		private void Initalize(Size aspect, ToolStripMenuItem ritem) {
			if (ritem != null) {
				Owner = ritem.OwnerItem.Owner.FindForm();
			}
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;

			if (aspect.IsEmpty) {
				FormBorderStyle = FormBorderStyle.FixedToolWindow;
				MaximizeBox = false;
			} else {
				FormBorderStyle = FormBorderStyle.SizableToolWindow;
			}
			this.aspect = aspect;

			item = ritem;
			if (ritem != null) {
				item.CheckOnClick = true;
				item.CheckedChanged += new EventHandler(OnToolCheckChanged);
			}
		}

		public PuzzleToolForm() {
			Initalize(Size.Empty, null);
		}

		public PuzzleToolForm(ToolStripMenuItem referitem) {
			Initalize(Size.Empty, referitem);
		}

		public PuzzleToolForm(Size aspect, ToolStripMenuItem referitem) {
			Initalize(aspect, referitem);
		}

		/// <summary>
		/// Cancels every close and hides the form instead, so it can be shown again from the menu.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);
			this.Visible = false;
			e.Cancel = true;
		}

		protected override void OnVisibleChanged (EventArgs e) {
			if (item != null) {
				// Checked follows Visible, and OnToolCheckChanged sets Visible from Checked, so
				// the window and the menu follow each other both ways.
				item.Checked = this.Visible;
			}
			base.OnVisibleChanged(e);
		}

		private void OnToolCheckChanged(object sender, EventArgs e) {
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			this.Visible = menu.Checked;
		}

		protected override void WndProc(ref Message m) {
			if (this.DesignMode) {
				base.WndProc (ref m);
				return;
			}
			switch(m.Msg) {
				case WM_SIZING:
					if (!aspect.IsEmpty) {
						WindowManager.LockAspect(this, aspect.Width, aspect.Height, ref m);
					}
					break;
				case WM_NCACTIVATE:
					// A WParam of 1 makes every frame repaint show the title bar as active.
					m.WParam = (IntPtr) 1;
					break;
				case WM_ACTIVATEAPP:
					// Passed on to the base as WM_NCACTIVATE, keeping its own WParam.
					m.Msg = WM_NCACTIVATE;
					break;

				case WM_NCMOUSELEAVE:
					// Only while this window is active and the owner lacks focus.
					if (Owner != null && Form.ActiveForm == this && !Owner.Focused) {
						Owner.Focus();
					}
					break;
			}
			base.WndProc (ref m);
		}
	}
}
