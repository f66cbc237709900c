/*
 * Tool window with every PencilColor value in an owner-drawn, multi-column list, Black selected at
 * start; SelectColor gives the current selection. Each row draws a grey-framed swatch in the
 * colour GridTool.FromPencilColor gives, followed by the name from GridTool.PencilColorName.
 */
namespace PzlPaint.SubForm {
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Pencil colour tool window. Every PencilColor is listed with its swatch and name;
	/// Transparent is the eraser.
	/// </summary>
	public class ColorForm : PuzzleToolForm {
		System.ComponentModel.Container components = null;
		ListBox lstColor;

		public ColorForm(ToolStripMenuItem referitem) : base(referitem) {
			InitializeComponent();
			foreach (PencilColor c in Enum.GetValues(typeof(PencilColor))) {
				this.lstColor.Items.Add(c);
			}
			this.lstColor.SelectedItem = PencilColor.Black;
		}

		public PencilColor SelectColor {
			get { return (PencilColor)this.lstColor.SelectedItem; }
		}

		void OnDrawItem(object sender, DrawItemEventArgs e) {
			if (e.Index < 0) return;
			e.DrawBackground();
			PencilColor c = (PencilColor)this.lstColor.Items[e.Index];
			// The swatch is one and a half row heights wide; with 18-pixel rows that is 27 by 13
			// pixels, 2 pixels in from the row's top left.
			Rectangle sw = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Height * 3 / 2, e.Bounds.Height - 5);
			using (SolidBrush br = new SolidBrush(GridTool.FromPencilColor(c))) {
				e.Graphics.FillRectangle(br, sw);
			}
			e.Graphics.DrawRectangle(Pens.Gray, sw);
			TextRenderer.DrawText(e.Graphics, GridTool.PencilColorName(c), e.Font,
				new Point(sw.Right + 4, e.Bounds.Top + 2), e.ForeColor);
			e.DrawFocusRectangle();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.lstColor = new ListBox();
			this.SuspendLayout();
			// lstColor
			this.lstColor.Dock = DockStyle.Fill;
			this.lstColor.DrawMode = DrawMode.OwnerDrawFixed;
			this.lstColor.ItemHeight = 18;
			this.lstColor.MultiColumn = true;
			this.lstColor.ColumnWidth = 114;
			this.lstColor.IntegralHeight = false;
			this.lstColor.Name = "lstColor";
			this.lstColor.DrawItem += new DrawItemEventHandler(this.OnDrawItem);
			// ColorForm
			this.ClientSize = new Size(232, 220);
			this.Controls.Add(this.lstColor);
			this.Name = "ColorForm";
			this.Text = "Colour";
			this.ResumeLayout(false);
		}
	}
}
