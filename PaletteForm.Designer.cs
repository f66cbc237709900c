namespace PzlPaint
{
    partial class PaletteForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaletteForm));
            this.tabChar = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabChar
            // 
            resources.ApplyResources(this.tabChar, "tabChar");
            this.tabChar.Name = "tabChar";
            this.tabChar.SelectedIndex = 0;
            // 
            // PaletteForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabChar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "PaletteForm";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabChar;
    }
}
