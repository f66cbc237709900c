/*
 * Keeps a set of spinners in step with a PuzzleGrid's part counts, cell size and margins, and
 * reports edits through ValueChanged. UpdateNumbers copies the grid's values into the spinners
 * with numchangelock set, so OnValueChanged ignores those writes. Changing a count in numHorzM or
 * numVertM rescales the cell size so the grid's total extent stays about the same. Every unlocked
 * edit then raises ValueChanged with all current values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace PzlPaint {
    /// <summary>
    /// Tool form for handling grid options.
    /// </summary>
    public partial class GridForm : PuzzleToolForm {
        PuzzleGrid pg;
        /// <summary>
        /// Set while UpdateNumbers writes the spinners, so their change events do not raise
        /// ValueChanged.
        /// </summary>
        bool numchangelock;
        public delegate void ValueChangedHandler(Size size, SizeF gridsize, Padding margin);
        public event ValueChangedHandler ValueChanged;

        /// <summary>
        /// Initialize this instance of <see cref="GridForm"/>.
        /// </summary>
        public GridForm(PuzzleGrid pg, ToolStripMenuItem referitem)
            : base(referitem) {
            this.pg = pg;
            InitializeComponent();
            UpdateNumbers();
        }

        /// <summary>
        /// Updates the numbers based on the grid.
        /// </summary>
        public void UpdateNumbers() {
            numchangelock = true;
            decimal h, w;
            w = pg.Size.Width; h = pg.Size.Height;
            // Counts above 15 are capped before they go into the spinners.
            if (w > 15) w = 15; if (h > 15) h = 15;
            numHorz.Value = numHorzM.Value = w; numVert.Value = numVertM.Value = h;
            numWidth.Value = (decimal)pg.GridSize.Width;
            numHeight.Value = (decimal)pg.GridSize.Height;
            numLeft.Value = pg.Margin.Left;
            numTop.Value = pg.Margin.Top;
            numBottom.Value = pg.Margin.Bottom;
            numRight.Value = pg.Margin.Right;
            numchangelock = false;
        }
        /// <summary>
        /// Rounds down to one decimal place to match the one-decimal size spinners; for example,
        /// 2.37 gives 2.3.
        /// </summary>
        float JustifyNumber(float v) {
            return (float)(Math.Floor(v * 10) / 10);
        }
        void OnValueChanged(object sender, EventArgs e) {
            if (numchangelock) return;
            float sz; decimal gsz;
            if (sender == numHorzM) { // Horizontal parts -> Horizontal grid size
                // Total width is the grid's current cell width times its part count: a 10 wide
                // cell with 6 parts gives 60, and 60 over 8 parts gives 7.5. If the result falls
                // outside numWidth's range, both spinners stay unchanged.
                sz = (pg.GridSize.Width * pg.Size.Width); gsz = (decimal)JustifyNumber(sz / (float)numHorzM.Value);
                if ((gsz >= numWidth.Minimum) && (gsz <= numWidth.Maximum)) {
                    numWidth.Value = gsz;
                    numHorz.Value = numHorzM.Value;
                }
            } else if (sender == numVertM) { // Vertical parts -> Vertical grid size
                sz = (pg.GridSize.Height * pg.Size.Height); gsz = (decimal)JustifyNumber(sz / (float)numVertM.Value);
                if ((gsz >= numWidth.Minimum) && (gsz <= numWidth.Maximum)) {
                    numHeight.Value = gsz;
                    numVert.Value = numVertM.Value;
                }
            }
            if (ValueChanged != null)
                ValueChanged(new Size((int)numHorz.Value, (int)numVert.Value), new SizeF((float)numWidth.Value, (float)numHeight.Value), new Padding((int)numLeft.Value, (int)numTop.Value, (int)numRight.Value, (int)numBottom.Value));
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
