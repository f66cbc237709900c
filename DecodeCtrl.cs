/*
 * Lists every encoding the runtime reports in a drop-down, preselects the one whose code page
 * matches Encoding.Default, and keeps the chosen position in selpos so that SelectedEncoding can
 * build an Encoding from that entry's code page.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace PzlPaint
{
    /// <summary>
    /// テキストファイルのエンコーディングを指定するコントロール
    /// </summary>
    public partial class DecodeCtrl : UserControl
    {
        int selpos;
        System.Text.EncodingInfo[] eis;

        public DecodeCtrl()
        {
            InitializeComponent();
            eis = System.Text.Encoding.GetEncodings();
            for (int i = 0; i < eis.Length; i++)
            {
                if (eis[i].CodePage == System.Text.Encoding.Default.CodePage)
                    selpos = i;
                this.cmbEncode.Items.Add(eis[i].DisplayName);
            }
            // Items are added in eis order, so a combo index is also an eis index; if no code page
            // matches, selpos stays 0 and the first entry is selected.
            this.cmbEncode.SelectedIndex = selpos;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            selpos = this.cmbEncode.SelectedIndex;
        }

        public System.Text.Encoding SelectedEncoding
        {
            get { return Encoding.GetEncoding(eis[selpos].CodePage); }
        }

    }
}
