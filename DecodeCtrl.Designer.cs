namespace PzlPaint
{
    partial class DecodeCtrl
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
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

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecodeCtrl));
            this.lblEncode = new System.Windows.Forms.Label();
            this.cmbEncode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblEncode
            // 
            resources.ApplyResources(this.lblEncode, "lblEncode");
            this.lblEncode.Name = "lblEncode";
            // 
            // cmbEncode
            // 
            resources.ApplyResources(this.cmbEncode, "cmbEncode");
            this.cmbEncode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEncode.FormattingEnabled = true;
            this.cmbEncode.Name = "cmbEncode";
            this.cmbEncode.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // DecodeCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbEncode);
            this.Controls.Add(this.lblEncode);
            this.Name = "DecodeCtrl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblEncode;
        private System.Windows.Forms.ComboBox cmbEncode;
    }
}
