/*
 * A TabControl whose tabs can be reordered by dragging and renamed in place by double-clicking. A
 * left press on a header records a drag candidate; moving past the system drag size starts
 * DoDragDrop with that page as the data, and OnDragOver moves the page to the hovered slot.
 * Double-click places one shared TextBox, created on first use and hosted in the parent, over the
 * tab. Enter or focus loss commits the text to the tab and to the Form held in its Tag; Escape
 * discards it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint
{
    public class DraggableTabControl : TabControl
    {
        /// <summary>
        /// Client point of the left press, the origin for the drag-distance test.
        /// </summary>
        Point mspos;
        /// <summary>
        /// Page waiting to be dragged; non-null only between a left press on a header and mouse-up,
        /// drop, or the end of DoDragDrop.
        /// </summary>
        TabPage selpage;

        TextBox textbox;
        /// <summary>
        /// Set by Escape so that the Leave that follows hiding the box does not commit; reset on
        /// each new edit.
        /// </summary>
        bool canceled;

        public DraggableTabControl()
        {
            this.AllowDrop = true;
        }

        /// <summary>
        /// Hit-tests the tab headers in client coordinates and returns the first page whose header
        /// holds the point, or null when the point is over no header.
        /// </summary>
        TabPage GetTabPageByTab(Point pt)
        {
            TabPage result = null;
            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (this.GetTabRect(i).Contains(pt))
                {
                    result = this.TabPages[i];
                    break;
                }
            }
            return result;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Point pt = new Point(e.X, e.Y);
            TabPage tab = GetTabPageByTab(pt);
            if (tab != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A second click of a double-click opens the rename box instead of arming a
                    // drag.
                    if (e.Clicks >= 2)
                    {
                        BeginEditTabName(tab);
                        return;
                    }

                    // With one page there is nothing to reorder, so no drag is armed.
                    if (this.TabPages.Count > 1)
                    {
                        selpage = tab;
                        mspos = e.Location;
                    }
                }
                else if (e.Button == MouseButtons.Right && this.ContextMenuStrip != null)
                {
                    // The clicked tab rides in the menu's Tag, and the menu opens at the screen
                    // cursor position.
                    this.ContextMenuStrip.Tag = tab;
                    this.ContextMenuStrip.Show(Control.MousePosition);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            selpage = null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (selpage != null)
            {
                int dx = Math.Abs(mspos.X - e.Location.X);
                int dy = Math.Abs(mspos.Y - e.Location.Y);
                // Only a move beyond the system drag rectangle in either axis starts a drag; if
                // DragSize is 4x4, a 5-pixel move does.
                if(dx > SystemInformation.DragSize.Width || 
                    dy > SystemInformation.DragSize.Height)
                {
                    // DoDragDrop blocks until the drag ends, so the mouse-up that would clear
                    // selpage may be consumed by the drag loop; it is cleared once DoDragDrop
                    // returns, however the drag ended.
                    DoDragDrop(selpage, DragDropEffects.All);
                    selpage = null;
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            selpage = null;
        }

        private int FindIndex(TabPage page)
        {
            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (this.TabPages[i] == page)
                {
                    return i;
                }
            }
            return -1;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Drag event coordinates are in screen space, so they are converted before hit-testing
            // headers.
            Point pt = PointToClient(new Point(e.X, e.Y));
            TabPage tab = GetTabPageByTab(pt);
            if (tab != null)
            {
                if (e.Data.GetDataPresent(typeof(TabPage)))
                {
                    e.Effect = DragDropEffects.Move;
                    TabPage src = (TabPage)e.Data.GetData(typeof(TabPage));
                    int from = FindIndex(src);
                    int to = FindIndex(tab);

                    // Moving the page under the cursor makes from equal to to, so staying over the
                    // same header causes no further moves.
                    if (from != to)
                    {
                        List<TabPage> pages = new List<TabPage>();
                        for (int i = 0; i < this.TabPages.Count; i++)
                        {
                            if (i != from)
                            {
                                pages.Add(this.TabPages[i]);
                            }
                        }

                        // Insert runs on the list with the source removed, so the page lands in
                        // the hovered slot: with A,B,C,D, dragging A over C gives B,C,A,D, and
                        // dragging D over B gives A,D,B,C.
                        pages.Insert(to, src);
                        // The collection is rebuilt in the new order and the moved page is
                        // reselected.
                        this.TabPages.Clear();
                        this.TabPages.AddRange(pages.ToArray());
                        this.SelectedTab = src;
                    }
                }
            }
            else
            {
                // The effect is cleared only off the headers; over a header with non-TabPage data
                // it is left unchanged.
                e.Effect = DragDropEffects.None;
            }
        }

        public void BeginEditTabName(TabPage page)
        {
            canceled = false;

            if (textbox == null)
            {
                textbox = new TextBox();
                textbox.Leave += OnLeaveTextbox;
                textbox.KeyPress += OnKeyPressTextbox;

                // Requires the control to have a Parent; the box lives there so it can overlap the
                // tab strip.
                this.Parent.Controls.Add(textbox);
                textbox.BringToFront();
            }

            Rectangle rect = this.GetTabRect(this.TabPages.IndexOf(page));
            Point pos = this.Location;
            // The tab rect is in this control's coordinates, so adding this.Location converts it
            // to the parent's: control at (10,20) with tab at (60,2) puts the box at (70,22).
            pos.Offset(rect.Location);

            // At least 50 pixels wide, so short tab names are still editable.
            textbox.Width = Math.Max(50, rect.Width);
            textbox.Location = pos;
            textbox.Text = page.Text;
            textbox.Visible = true;
            textbox.Tag = page;
            textbox.Focus();
        }

        void OnKeyPressTextbox(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ChangeTabText();
                e.Handled = true;
            }
            else if (e.KeyChar == 27)
            {
                canceled = true;
                textbox.Visible = false;
                e.Handled = true;
            }
        }

        void OnLeaveTextbox(object sender, EventArgs e)
        {
            if (canceled == false)
            {
                ChangeTabText();
            }
        }

        void ChangeTabText()
        {
            // Empty text leaves the name unchanged but still closes the box.
            if (string.IsNullOrEmpty(textbox.Text) == false)
            {
                TabPage page = (TabPage)textbox.Tag;
                page.Text = textbox.Text;
                ((Form)page.Tag).Text = page.Text;
            }
            textbox.Visible = false;
        }
    }
}
