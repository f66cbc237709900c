namespace PzlPaint {
    partial class GridForm {
        /// <summary> 
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Kod generowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// podczas edycji kodu 
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridForm));
            this.lblCngSquareM = new System.Windows.Forms.Label();
            this.lblHorzM = new System.Windows.Forms.Label();
            this.lblVertM = new System.Windows.Forms.Label();
            this.numHorzM = new System.Windows.Forms.NumericUpDown();
            this.numVertM = new System.Windows.Forms.NumericUpDown();
            this.lblCngSizeSquare = new System.Windows.Forms.Label();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblCngMargin = new System.Windows.Forms.Label();
            this.numLeft = new System.Windows.Forms.NumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.numTop = new System.Windows.Forms.NumericUpDown();
            this.lblTop = new System.Windows.Forms.Label();
            this.numRight = new System.Windows.Forms.NumericUpDown();
            this.lblRight = new System.Windows.Forms.Label();
            this.numBottom = new System.Windows.Forms.NumericUpDown();
            this.lblBottom = new System.Windows.Forms.Label();
            this.numVert = new System.Windows.Forms.NumericUpDown();
            this.numHorz = new System.Windows.Forms.NumericUpDown();
            this.lblVert = new System.Windows.Forms.Label();
            this.lblHorz = new System.Windows.Forms.Label();
            this.lblCngSquare = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numHorzM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVertM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHorz)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCngSquareM
            // 
            resources.ApplyResources(this.lblCngSquareM, "lblCngSquareM");
            this.lblCngSquareM.Name = "lblCngSquareM";
            // 
            // lblHorzM
            // 
            resources.ApplyResources(this.lblHorzM, "lblHorzM");
            this.lblHorzM.Name = "lblHorzM";
            // 
            // lblVertM
            // 
            resources.ApplyResources(this.lblVertM, "lblVertM");
            this.lblVertM.Name = "lblVertM";
            // 
            // numHorzM
            // 
            resources.ApplyResources(this.numHorzM, "numHorzM");
            this.numHorzM.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numHorzM.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numHorzM.Name = "numHorzM";
            this.numHorzM.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numHorzM.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // numVertM
            // 
            resources.ApplyResources(this.numVertM, "numVertM");
            this.numVertM.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numVertM.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numVertM.Name = "numVertM";
            this.numVertM.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numVertM.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblCngSizeSquare
            // 
            resources.ApplyResources(this.lblCngSizeSquare, "lblCngSizeSquare");
            this.lblCngSizeSquare.Name = "lblCngSizeSquare";
            // 
            // numHeight
            // 
            resources.ApplyResources(this.numHeight, "numHeight");
            this.numHeight.DecimalPlaces = 1;
            this.numHeight.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numHeight.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numHeight.Name = "numHeight";
            this.numHeight.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numHeight.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // numWidth
            // 
            resources.ApplyResources(this.numWidth, "numWidth");
            this.numWidth.DecimalPlaces = 1;
            this.numWidth.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numWidth.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numWidth.Name = "numWidth";
            this.numWidth.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numWidth.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblHeight
            // 
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // lblWidth
            // 
            resources.ApplyResources(this.lblWidth, "lblWidth");
            this.lblWidth.Name = "lblWidth";
            // 
            // lblCngMargin
            // 
            resources.ApplyResources(this.lblCngMargin, "lblCngMargin");
            this.lblCngMargin.Name = "lblCngMargin";
            // 
            // numLeft
            // 
            resources.ApplyResources(this.numLeft, "numLeft");
            this.numLeft.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numLeft.Name = "numLeft";
            this.numLeft.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblLeft
            // 
            resources.ApplyResources(this.lblLeft, "lblLeft");
            this.lblLeft.Name = "lblLeft";
            // 
            // numTop
            // 
            resources.ApplyResources(this.numTop, "numTop");
            this.numTop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numTop.Name = "numTop";
            this.numTop.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblTop
            // 
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Name = "lblTop";
            // 
            // numRight
            // 
            resources.ApplyResources(this.numRight, "numRight");
            this.numRight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numRight.Name = "numRight";
            this.numRight.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblRight
            // 
            resources.ApplyResources(this.lblRight, "lblRight");
            this.lblRight.Name = "lblRight";
            // 
            // numBottom
            // 
            resources.ApplyResources(this.numBottom, "numBottom");
            this.numBottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numBottom.Name = "numBottom";
            this.numBottom.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblBottom
            // 
            resources.ApplyResources(this.lblBottom, "lblBottom");
            this.lblBottom.Name = "lblBottom";
            // 
            // numVert
            // 
            resources.ApplyResources(this.numVert, "numVert");
            this.numVert.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numVert.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numVert.Name = "numVert";
            this.numVert.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numVert.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // numHorz
            // 
            resources.ApplyResources(this.numHorz, "numHorz");
            this.numHorz.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numHorz.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numHorz.Name = "numHorz";
            this.numHorz.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numHorz.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // lblVert
            // 
            resources.ApplyResources(this.lblVert, "lblVert");
            this.lblVert.Name = "lblVert";
            // 
            // lblHorz
            // 
            resources.ApplyResources(this.lblHorz, "lblHorz");
            this.lblHorz.Name = "lblHorz";
            // 
            // lblCngSquare
            // 
            resources.ApplyResources(this.lblCngSquare, "lblCngSquare");
            this.lblCngSquare.Name = "lblCngSquare";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numVert);
            this.Controls.Add(this.numHorz);
            this.Controls.Add(this.lblVert);
            this.Controls.Add(this.lblHorz);
            this.Controls.Add(this.lblCngSquare);
            this.Controls.Add(this.numBottom);
            this.Controls.Add(this.lblBottom);
            this.Controls.Add(this.numRight);
            this.Controls.Add(this.lblRight);
            this.Controls.Add(this.numTop);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.numLeft);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.lblCngMargin);
            this.Controls.Add(this.numHeight);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblCngSizeSquare);
            this.Controls.Add(this.numVertM);
            this.Controls.Add(this.numHorzM);
            this.Controls.Add(this.lblVertM);
            this.Controls.Add(this.lblHorzM);
            this.Controls.Add(this.lblCngSquareM);
            this.Name = "GridForm";
            ((System.ComponentModel.ISupportInitialize)(this.numHorzM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVertM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHorz)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblCngSquareM;
        private System.Windows.Forms.Label lblHorzM;
        private System.Windows.Forms.Label lblVertM;
        private System.Windows.Forms.NumericUpDown numHorzM;
        private System.Windows.Forms.NumericUpDown numVertM;
        private System.Windows.Forms.Label lblCngSizeSquare;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblCngMargin;
        private System.Windows.Forms.NumericUpDown numLeft;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.NumericUpDown numTop;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.NumericUpDown numRight;
        private System.Windows.Forms.Label lblRight;
        private System.Windows.Forms.NumericUpDown numBottom;
        private System.Windows.Forms.Label lblBottom;
        private System.Windows.Forms.NumericUpDown numVert;
        private System.Windows.Forms.NumericUpDown numHorz;
        private System.Windows.Forms.Label lblVert;
        private System.Windows.Forms.Label lblHorz;
        private System.Windows.Forms.Label lblCngSquare;

    }
}
