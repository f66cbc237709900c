/*
 * Tool window for editing a pair of numbers, each from -1000 to 1000. The second one is optional,
 * and short.MinValue marks it as absent in both Number and Number2nd. Digits can be typed in two
 * ways. CheckNumberMode starts a mode on Divide or Multiply and appends digits until any other key
 * ends it. UpdateFromKey builds a number from digits pressed less than a second apart, and Alt
 * sends it to the second box.
 */
namespace PzlPaint {
	using System;
	using System.Windows.Forms;

	public class NumberForm : PuzzleToolForm {
		System.ComponentModel.IContainer components;
		CheckBox chkUse2;
		NumericUpDown num1st;
		NumericUpDown num2nd;
		Label lbl1st;

		public NumberForm(ToolStripMenuItem referitem) : base(referitem) {
			InitializeComponent();
			// Runs the handler once so that num2nd's Enabled state matches the checkbox at start;
			// it never reads e.
			this.OnCheckChanged(this.chkUse2, null);
		}

		void OnCheckChanged(object sender, EventArgs e) {
			if (sender == this.chkUse2) {
				this.num2nd.Enabled = this.chkUse2.Checked;
			}
		}

		public int Number1st {
			get { return (int)this.num1st.Value; }
		}

		public int Number2nd {
			get { return this.chkUse2.Checked ? (int)this.num2nd.Value : short.MinValue; }
		}

		public SquareNumber Number {
			set {
				// NumericUpDown.Value throws ArgumentOutOfRangeException for values outside
				// -1000..1000.
				this.num1st.Value = value.a;

				if (value.b == short.MinValue) {
					this.chkUse2.Checked = false;
				} else {
					this.chkUse2.Checked = true;
					this.num2nd.Value = value.b;
				}
			}
		}

		public void IncNumber(bool first) {
			NumericUpDown num = first ? this.num1st : this.num2nd;
			// At the limit the value stays unchanged instead of throwing.
			int n = (int)num.Value + 1;
			if (n <= num.Maximum) num.Value = n;
		}

		public void DecNumber(bool first) {
			NumericUpDown num = first ? this.num1st : this.num2nd;
			int n = (int)num.Value - 1;
			if (n >= num.Minimum) num.Value = n;
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			this.UpdateFromKey(e.KeyCode);
		}

		bool nummode;
		bool firstbox;

		public bool IsNumMode { get { return this.nummode; } }

		public bool CheckNumberMode(Keys key) {
			if (key == Keys.Divide || key == Keys.Multiply) {
				this.nummode = true;
				if (key == Keys.Divide) {
					this.firstbox = true;
					this.num1st.Value = 0;
				} else if (key == Keys.Multiply) {
					this.firstbox = false;
					this.num2nd.Value = 0;
				}
			} else if (this.nummode) {
				if ((int)key >= (int)Keys.NumPad0 && (int)key <= (int)Keys.NumPad9) {
					// Maps keypad digits onto the top-row digit keys, so NumPad7 becomes D7.
					key = key - (int)Keys.NumPad0 + (int)Keys.D0;
				}
				if ((int)key >= (int)Keys.D0 && (int)key <= (int)Keys.D9) {
					NumericUpDown target = this.firstbox ? this.num1st : this.num2nd;
					// If the box holds 12, pressing 3 gives 123; a result above 1000 is ignored,
					// but the mode stays on.
					int n = ((int)target.Value) * 10 + ((int)key - (int) Keys.D0);
					if (n <= target.Maximum) target.Value = n;
				} else {
					// Any non-digit key ends the mode, and the method then returns false for that
					// key.
					this.nummode = false;
				}
			}
			return this.nummode;
		}

        /// <summary>
        /// Environment.TickCount of the last digit key, used to measure the gap to the next one.
        /// </summary>
        int lastpresstime;
		int num;

		public void UpdateFromKey(Keys key) {
			if ((int)key >= (int)Keys.NumPad0 && (int)key <= (int)Keys.NumPad9) {
				key = (Keys) ((int)Keys.D0 + (int)key - (int)Keys.NumPad0);
			}
			if ((int)key >= (int)Keys.D0 && (int)key <= (int)Keys.D9) {
				bool alt = (ModifierKeys & Keys.Alt) != 0;
				int tickcount = Environment.TickCount;
				// After a gap of more than 1000 ms the entry starts fresh; otherwise the chosen
				// box's value shifts one place, so 4 then 2 gives 42.
				if(tickcount - this.lastpresstime > 1000) {
					this.num = 0;
				} else {
					this.num = (int)(alt ? num2nd.Value : num1st.Value) * 10;
				}
				this.num += (int)key - (int)Keys.D0;
				// A result over 1000 leaves the box unchanged.
				if (!alt && this.num <= this.num1st.Maximum) this.num1st.Value = this.num;
				else if(alt && this.num <= this.num2nd.Maximum) this.num2nd.Value = this.num;
				this.lastpresstime=tickcount;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberForm));
			this.chkUse2 = new CheckBox();
			this.num1st = new NumericUpDown();
			this.num2nd = new NumericUpDown();
			this.lbl1st = new Label();
			((System.ComponentModel.ISupportInitialize)this.num1st).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.num2nd).BeginInit();
			this.SuspendLayout();
			// chkUse2
			resources.ApplyResources(this.chkUse2, "chkUse2");
			this.chkUse2.Name = "chkUse2";
			this.chkUse2.UseVisualStyleBackColor = true;
			this.chkUse2.CheckedChanged += new EventHandler(this.OnCheckChanged);
			// num1st
			resources.ApplyResources(this.num1st, "num1st");
			this.num1st.Maximum = 1000;
			this.num1st.Minimum = -1000;
			this.num1st.Name = "num1st";
			this.num1st.Value = 1;
			// num2nd
			resources.ApplyResources(this.num2nd, "num2nd");
			this.num2nd.Maximum = 1000;
			this.num2nd.Minimum = -1000;
			this.num2nd.Name = "num2nd";
			this.num2nd.Value = 1;
			// lbl1st
			resources.ApplyResources(this.lbl1st, "lbl1st");
			this.lbl1st.Name = "lbl1st";
			// NumberForm
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lbl1st);
			this.Controls.Add(this.num2nd);
			this.Controls.Add(this.num1st);
			this.Controls.Add(this.chkUse2);
			this.Name = "NumberForm";
			((System.ComponentModel.ISupportInitialize)this.num1st).EndInit();
			((System.ComponentModel.ISupportInitialize)this.num2nd).EndInit();
			this.ResumeLayout(false);
		}
	}
}
