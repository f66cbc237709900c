namespace PzlPaint
{
    partial class DicImportForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DicImportForm));
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.chkOptWord = new System.Windows.Forms.CheckBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.chkIgnore1st = new System.Windows.Forms.CheckBox();
            this.cmbHint = new System.Windows.Forms.ComboBox();
            this.cmbWord = new System.Windows.Forms.ComboBox();
            this.lblHint = new System.Windows.Forms.Label();
            this.lblWord = new System.Windows.Forms.Label();
            this.pnlReg = new System.Windows.Forms.Panel();
            this.lblWait = new System.Windows.Forms.Label();
            this.pgb = new System.Windows.Forms.ProgressBar();
            this.btnRegCancel = new System.Windows.Forms.Button();
            this.w = new System.ComponentModel.BackgroundWorker();
            this.pnlConfig.SuspendLayout();
            this.pnlReg.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlConfig
            // 
            this.pnlConfig.Controls.Add(this.chkOptWord);
            this.pnlConfig.Controls.Add(this.txtName);
            this.pnlConfig.Controls.Add(this.lblName);
            this.pnlConfig.Controls.Add(this.btnCancel);
            this.pnlConfig.Controls.Add(this.btnImport);
            this.pnlConfig.Controls.Add(this.chkIgnore1st);
            this.pnlConfig.Controls.Add(this.cmbHint);
            this.pnlConfig.Controls.Add(this.cmbWord);
            this.pnlConfig.Controls.Add(this.lblHint);
            this.pnlConfig.Controls.Add(this.lblWord);
            resources.ApplyResources(this.pnlConfig, "pnlConfig");
            this.pnlConfig.Name = "pnlConfig";
            // 
            // chkOptWord
            // 
            resources.ApplyResources(this.chkOptWord, "chkOptWord");
            this.chkOptWord.Checked = true;
            this.chkOptWord.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOptWord.Name = "chkOptWord";
            this.chkOptWord.UseVisualStyleBackColor = true;
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnClickCancel);
            // 
            // btnImport
            // 
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.OnClickImport);
            // 
            // chkIgnore1st
            // 
            resources.ApplyResources(this.chkIgnore1st, "chkIgnore1st");
            this.chkIgnore1st.Checked = true;
            this.chkIgnore1st.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIgnore1st.Name = "chkIgnore1st";
            this.chkIgnore1st.UseVisualStyleBackColor = true;
            // 
            // cmbHint
            // 
            this.cmbHint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHint.FormattingEnabled = true;
            resources.ApplyResources(this.cmbHint, "cmbHint");
            this.cmbHint.Name = "cmbHint";
            // 
            // cmbWord
            // 
            this.cmbWord.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWord.FormattingEnabled = true;
            resources.ApplyResources(this.cmbWord, "cmbWord");
            this.cmbWord.Name = "cmbWord";
            // 
            // lblHint
            // 
            resources.ApplyResources(this.lblHint, "lblHint");
            this.lblHint.Name = "lblHint";
            // 
            // lblWord
            // 
            resources.ApplyResources(this.lblWord, "lblWord");
            this.lblWord.Name = "lblWord";
            // 
            // pnlReg
            // 
            this.pnlReg.Controls.Add(this.lblWait);
            this.pnlReg.Controls.Add(this.pgb);
            this.pnlReg.Controls.Add(this.btnRegCancel);
            resources.ApplyResources(this.pnlReg, "pnlReg");
            this.pnlReg.Name = "pnlReg";
            // 
            // lblWait
            // 
            resources.ApplyResources(this.lblWait, "lblWait");
            this.lblWait.Name = "lblWait";
            // 
            // pgb
            // 
            resources.ApplyResources(this.pgb, "pgb");
            this.pgb.Name = "pgb";
            this.pgb.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // btnRegCancel
            // 
            resources.ApplyResources(this.btnRegCancel, "btnRegCancel");
            this.btnRegCancel.Name = "btnRegCancel";
            this.btnRegCancel.UseVisualStyleBackColor = true;
            this.btnRegCancel.Click += new System.EventHandler(this.OnClickImportCancel);
            // 
            // w
            // 
            this.w.WorkerReportsProgress = true;
            this.w.WorkerSupportsCancellation = true;
            this.w.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnWorkImport);
            this.w.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.OnImportProgChanged);
            this.w.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnImportComplete);
            // 
            // DicImportForm
            // 
            this.AcceptButton = this.btnImport;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pnlReg);
            this.Controls.Add(this.pnlConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DicImportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.pnlConfig.ResumeLayout(false);
            this.pnlConfig.PerformLayout();
            this.pnlReg.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlConfig;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.CheckBox chkIgnore1st;
        private System.Windows.Forms.ComboBox cmbHint;
        private System.Windows.Forms.ComboBox cmbWord;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.Label lblWord;
        private System.Windows.Forms.Panel pnlReg;
        private System.Windows.Forms.Label lblWait;
        private System.Windows.Forms.ProgressBar pgb;
        private System.Windows.Forms.Button btnRegCancel;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.ComponentModel.BackgroundWorker w;
        private System.Windows.Forms.CheckBox chkOptWord;
    }
}
