/*
 * Imports words from a delimited text file into a puzzle dictionary. The constructor reads the
 * first row to fill the column pickers. The Import button copies the options into fields, swaps
 * the settings panel for the progress panel and starts the BackgroundWorker. Its handler reads
 * every row on a worker thread inside a transaction and appends each word with its optional hint.
 * The completion handler then closes the form, or shows the settings panel again after an error or
 * a cancel. The fields set in OnClickImport must be written before RunWorkerAsync, because the
 * worker reads them without any locking.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using ListDictionary = System.Collections.Generic.Dictionary<string, string>;
using Microsoft.VisualBasic.FileIO;
using System.ComponentModel;

namespace PzlPaint
{
    /// <summary>
    /// 辞書インポート画面
    /// </summary>
    public partial class DicImportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Yields null while dicno is -1 or dicname is unset, which is also the state a failed or
        /// cancelled import leaves behind, and when the words went into an already existing
        /// dictionary (insert is true).
        /// </summary>
        public DictionaryData AddDictionaryData
        {
            get {
                if (dicno == -1 || dicname == null || insert) return null;
                else return new DictionaryData()
                {
                    id = dicno,
                    name = dicname
                };
            }
        }

        private string errmsg;
        public string ErrMsg
        {
            get { return errmsg; }
        }

        private PzlDictionary pzldic;
        private string delmi;           // 区切り文字
        private string path;            // CSVファイルパス
        private System.Text.Encoding enc;   // CSVファイルエンコーディング
        private bool insert;            // 辞書を上書きする場合 true
        private bool optword;           // 語句の最適化を実施
        private int dicno;
        private string dicname;
        private int pos_word;
        private int pos_hint;
        private bool ignore1st;

        /// <summary>
        /// The arrays work in pairs by index: a hit found by Array.BinarySearch in hankana or
        /// shokana is replaced by the character at the same index in zenkana or ookana. So hankana
        /// and shokana must stay in ascending code order, and each replacement array must line up
        /// with its search array.
        /// </summary>
        private char[] hankana = "ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝ".ToCharArray();
        private char[] zenkana = "ヲアイウエオヤユヨツーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン".ToCharArray();
        private char[] shokana = "ァィゥェォッャュョヮヵヶ".ToCharArray();
        private char[] ookana = "アイウエオツヤユヨワカケ".ToCharArray();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pdic">パズル辞書インスタンス</param>
        /// <param name="path">読み込みCSVファイル</param>
        /// <param name="encoding">CSVファイルのエンコード</param>
        public DicImportForm(PzlDictionary pdic, string path, System.Text.Encoding encoding, bool tab)
        {
            InitializeComponent();
            this.pzldic = pdic;
            this.path = path;
            this.enc = encoding;
            // The worker reuses this delimiter when it parses the whole file again.
            this.delmi = tab ? "\t" : ",";
            TextFieldParser p = null;
            try
            {
                p = new TextFieldParser(path, encoding);
                p.TextFieldType = FieldType.Delimited;
                p.SetDelimiters(new string[] { delmi });
                string[] fields = p.ReadFields();
                // The first row only names the columns: both combos get the same values, but
                // cmbHint starts with an extra (Nothing) entry, which shifts its indices by one.
                this.cmbHint.Items.Add("(Nothing)");
                System.Windows.Forms.ComboBox[] cmbs = { this.cmbWord, this.cmbHint };
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < fields.Length; j++)
                    {
                        cmbs[i].Items.Add(fields[j]);
                    }
                    cmbs[i].SelectedIndex = 0;
                }
                // Any failure here, including a first row with no fields, lands in the catch,
                // which stores errmsg for ErrMsg and closes the parser; the form is still laid
                // out.
                if (this.cmbWord.Items.Count == 0) throw new Exception();
                p.Close();
            }
            catch (Exception) {
                errmsg = Properties.Resources.str_WrongFile;
                if (p != null) p.Close();
            };

            // 表示パネル設定
            pnlReg.Bounds = pnlConfig.Bounds;
            // pnlReg was just given pnlConfig's bounds, so the two panels swap in place by
            // visibility alone; only the settings panel shows at first.
            pnlReg.Visible = false;

            // The client area is the settings panel plus a 20-pixel margin in each direction.
            this.ClientSize = new System.Drawing.Size(pnlConfig.Width + 20, pnlConfig.Height + 20);
        }

        /// <summary>
        /// 「インポート」ボタン押下時
        /// </summary>
        private void OnClickImport(object sender, EventArgs e)
        {
            // The checkboxes are read again on every click, so ignore1st, which the worker clears
            // after skipping the header, is restored when the user retries.
            ignore1st = chkIgnore1st.Checked;
            optword = chkOptWord.Checked;

            // 新しい辞書名を取得
            dicname = txtName.Text;
            if (dicname == string.Empty)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.str_InputDicName,
                    Common.Properties.Resources.str_Notice,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // データベースに辞書が存在するかを検査
            dicno = pzldic.GetDictionaryID(dicname);
            // GetDictionaryID gives -1 for an unknown name, and the worker then creates the table.
            // For an existing name the user is asked first; on Yes, insert is set and the words
            // are added to that dictionary.
            if (dicno != -1)
            {
                System.Windows.Forms.DialogResult res =
                    System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.str_AddDictionary, dicname),
                    Properties.Resources.str_Confirm, System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                if (res == System.Windows.Forms.DialogResult.No) return;
                else insert = true;
            }
            else insert = false;

            pos_word = this.cmbWord.SelectedIndex;
            // Subtracting one undoes the (Nothing) offset: choosing it gives -1, which the worker
            // treats as no hint column, and the second CSV column at combo index 2 becomes field
            // index 1.
            pos_hint = this.cmbHint.SelectedIndex - 1;

            pnlReg.Visible = true;
            pnlConfig.Visible = false;

            w.RunWorkerAsync();
        }

        /// <summary>
        /// 辞書インポート進行具合報告
        /// </summary>
        private void OnImportProgChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries the word most recently read, as passed to ReportProgress.
            lblWait.Text = string.Format(Properties.Resources.str_RegistWord, e.UserState);
        }

        /// <summary>
        /// Normalizes a word one character at a time in a fixed order: ASCII lowercase to
        /// uppercase, uppercase to fullwidth, halfwidth katakana to fullwidth, hiragana to
        /// katakana, then small kana to large. Each step sees the previous step's output, so 'b'
        /// (0x62) becomes 0x42 and then 0xFF22, and hiragana 0x3041 becomes 0x30A1 and then its
        /// large form from ookana. Other characters pass through unchanged.
        /// </summary>
        private string OptimumWord(string word)
        {
            int c = word.Length;
            int k;
            char[] ch = new char[c];
            for (int i = 0; i < c; i++)
            {
                ch[i] = word[i];
                if (ch[i] >= 'a' && ch[i] <= 'z') ch[i] -= ' ';
                if (ch[i] >= 'A' && ch[i] <= 'Z') ch[i] += (char)(65248);
                k = Array.BinarySearch(hankana, ch[i]);
                if (k >= 0) ch[i] = zenkana[k];
                // Hiragana in this range move to the matching katakana code point by adding 0x60.
                if (ch[i] >= 0x3040 && ch[i] <= 0x3096) ch[i] += (char)0x60;
                k = Array.BinarySearch(shokana, ch[i]);
                if (k >= 0) ch[i] = ookana[k];
            }
            return new string(ch);
        }

        /// <summary>
        /// 辞書インポート処理
        /// </summary>
        private void OnWorkImport(object sender, DoWorkEventArgs e)
        {
            // The local w shadows the field of the same name; both refer to the worker that raised
            // this event.
            BackgroundWorker w = (BackgroundWorker)sender;
            TextFieldParser p = null;
            
            // 辞書インポート
            try
            {
                // Creating the table and appending every word all happen between BeginTransaction
                // and either Commit or, after a cancel or an error, Rollback.
                pzldic.BeginTransaction();

                if (dicno == -1)
                {
                    dicno = pzldic.CreateDictionaryTable(dicname);
                }

                string tword, thint;

                p = new TextFieldParser(path, enc);
                p.TextFieldType = FieldType.Delimited;
                p.SetDelimiters(new string[] { delmi });

                int i = 0;
                while (!p.EndOfData)
                {
                    // Cancellation is checked once per row, so a row that is already being
                    // appended finishes first.
                    if (w.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    // When ignore1st is set, the first row read is skipped and the flag is
                    // cleared, so only that row is skipped and i counts only the rows after it.
                    string[] fields = p.ReadFields();

                    // 1行目を無視
                    if (ignore1st) ignore1st = false;
                    else
                    {
                        // Single quotes are doubled, as in an SQL string literal, before
                        // optimization. A row too short for pos_word or pos_hint throws, and the
                        // import ends through the catch.
                        tword = fields[pos_word].Replace("'", "''");
                        if (optword) tword = this.OptimumWord(tword);
                        thint = (pos_hint == -1) ? null : fields[pos_hint].Replace("'", "''");

                        // One-character words are dropped, and so is a field holding only a single
                        // quote, which has become two quote characters above.
                        if ((tword.Length > 1) && (tword != "''"))
                            pzldic.AppendWord(dicno, tword, thint);

                        // Progress is reported at i = 100, 200 and so on, and never on the first
                        // data row; pgb is a marquee, so only the label text changes.
                        if (i > 0 && i % 100 == 0)
                        {
                            w.ReportProgress(i, tword);
                        }
                        i++;
                    }
                }
                // A cancelled run is rolled back below instead.
                if (!e.Cancel) pzldic.Commit();
            }
            catch (Exception exp)
            {
                e.Result = exp;
            }
            if (p != null) p.Close();

            if (e.Cancel || e.Result is Exception)
            {
                // A failure or cancel also clears dicno and dicname, so AddDictionaryData returns
                // null afterwards.
                pzldic.Rollback();
                this.dicname = null;
                this.dicno = -1;
            }
        }

        /// <summary>
        /// 辞書新規追加が完了
        /// </summary>
        private void OnImportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error the message is shown and the settings panel returns so the user can retry.
            // Result is not read after a cancel, which it would throw on.
            if (!e.Cancelled && e.Result is Exception)
            {
                Exception res = (Exception)e.Result;
                System.Windows.Forms.MessageBox.Show(this, res.Message,
                    Common.Properties.Resources.str_Notice,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            else if (!e.Cancelled) this.Close();
            // After a cancel the settings panel comes back, so the options can be changed and the
            // import run again.
            pnlConfig.Visible = true;
            pnlReg.Visible = false;
         }

        /// <summary>
        /// 辞書インポートキャンセル
        /// </summary>
        private void OnClickImportCancel(object sender, EventArgs e)
        {
            // CancelAsync only raises CancellationPending; the worker stops at its next row check,
            // and the completion handler runs after that.
            w.CancelAsync();
        }

        /// <summary>
        /// キャンセルボタン押下時
        /// </summary>
        private void OnClickCancel(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
