/*
 * Panel holding minimize, restore and close MdiButtons as equal squares along its bottom-right
 * edge, sized from a third of its width. Their clicks are translated into a CaptionButton value
 * and raised through MdiClick, and UpdateButtonState sets which are enabled for a given child
 * form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PzlPaint
{
    public class MdiButtonPanel : Panel
    {
        MdiButton minbtn;
        MdiButton resbtn;
        MdiButton clsbtn;

        public event MdiButtonClicked MdiClick;

        public MdiButtonPanel()
        {
            BackColor = Color.Transparent;

            minbtn = new MdiButton(CaptionButton.Minimize);
            minbtn.Click += new EventHandler(OnClickMdiButton);
            Controls.Add(minbtn);

            resbtn = new MdiButton(CaptionButton.Restore);
            resbtn.Click += new EventHandler(OnClickMdiButton);
            Controls.Add(resbtn);

            clsbtn = new MdiButton(CaptionButton.Close);
            clsbtn.Click += new EventHandler(OnClickMdiButton);
            Controls.Add(clsbtn);
        }

        void OnClickMdiButton(object sender, EventArgs e)
        {
            // Any sender other than the minimize or close button reports Restore.
            CaptionButton button = CaptionButton.Restore;
            if (sender == minbtn)
            {
                button = CaptionButton.Minimize;
            }
            else if (sender == clsbtn)
            {
                button = CaptionButton.Close;
            }

            if (MdiClick != null) MdiClick(button);
        }
 

        public void UpdateButtonState(Form target)
        {
            if (target == null) 
                return;

            if (target.WindowState == FormWindowState.Maximized)
            {
                minbtn.Enabled = target.WindowState != FormWindowState.Minimized;
                resbtn.Enabled = target.WindowState == FormWindowState.Maximized;
                // In this branch both checks above hold, so minimize and restore are enabled;
                // close is enabled only with more than one MDI child, and target must have an
                // MdiParent.
                clsbtn.Enabled = target.MdiParent.MdiChildren.Length > 1;
            }
        }

        void ResizeButtons()
        {
            // A 60x30 panel gives 20-pixel squares at top 10 with lefts 0, 20 and 40, close at the
            // right edge.
            int len = ClientSize.Width / 3;

            minbtn.Height = resbtn.Height = clsbtn.Height = len;
            minbtn.Width = resbtn.Width = clsbtn.Width = len;
            minbtn.Top = resbtn.Top = clsbtn.Top = this.ClientSize.Height - len;
            clsbtn.Left = this.ClientRectangle.Right - len;
            resbtn.Left = clsbtn.Left - len;
            minbtn.Left = resbtn.Left - len;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeButtons();
        }
    }
}
