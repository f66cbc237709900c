/*
 * Drives MainForm through the test Program helper, calling its private handlers by reflection. It
 * checks a pen stroke on a new blank puzzle that is then saved, closing and restoring maximised
 * MDI windows from the tab strip's buttons, and the program's thread exception handler putting up
 * a message box. WaitIdle after each step lets the puzzle windows finish rebuilding before
 * anything is checked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void NewBlankPencilStrokeAndSave()
        {
            string path = Path.Combine(Path.GetTempPath(), "pencil.pzl");
            // The file is removed first, so the header read at the end comes from this save.
            File.Delete(path);
            MainForm main = Program.Start();
            try
            {
                Program.Call(main, "OnClickNewBlank", main, EventArgs.Empty);
                Program.WaitIdle(main);
                Program.Call(main, "OnCursorButtonClick", Program.Field<ToolStripButton>(main, "tbPen"), EventArgs.Empty);
                main.SelectChar = 'ネ';

                var pf = (PuzzleForm)main.ActiveMdiChild;
                Control panel = pf.PuzzleGridPanel;
                // A left drag along the panel's middle row, from 40 px left of centre to 40 px
                // right. The 80 px it covers must come out as an end point at least two cells to
                // the right of the start.
                var from = new MouseEventArgs(MouseButtons.Left, 1, panel.Width / 2 - 40, panel.Height / 2, 0);
                var to = new MouseEventArgs(MouseButtons.Left, 0, panel.Width / 2 + 40, panel.Height / 2, 0);
                Program.Call(panel, "OnMouseDown", from);
                Program.Call(panel, "OnMouseMove", to);
                Program.Call(panel, "OnMouseUp", to);
                Program.WaitIdle(main);

                // The stroke is read as the history list's second item, and it must lie on one
                // row.
                var stroke = (StampGridData)pf.HistoryListBox.Items[1];
                Assert.Equal(stroke.spt.Y, stroke.ept.Y);
                Assert.True(stroke.ept.X - stroke.spt.X >= 2);
                Assert.Equal('ネ', pf.TempGridData[stroke.ept.X, stroke.ept.Y].c);
                Assert.True(pf.IsDirty);

                main.FilePath = path;
                Program.Call(main, "OnClickSaveFile", main, EventArgs.Empty);
                // Saving clears the dirty flag and writes a file whose first eight bytes are the
                // ASCII text PzlPaint.
                Assert.False(pf.IsDirty);
                Assert.Equal("PzlPaint", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 0, 8));
            }
            finally
            {
                main.Dispose();
            }
        }

        [Fact]
        public void ClosingAMaximisedWindowFromTheTabStripLeavesItFollowingTheNextOne()
        {
            MainForm main = Program.Start();
            try
            {
                // With the startup window this makes two children, so one is left after the close
                // below.
                Program.Call(main, "OnClickAddWindow", main, EventArgs.Empty);
                Program.WaitIdle(main);
                foreach (Form f in main.MdiChildren)
                    f.WindowState = FormWindowState.Maximized;
                Program.WaitIdle(main);

                Program.Call(main, "OnMdiButtonClick", CaptionButton.Close);
                Program.WaitIdle(main);
                Assert.Single(main.MdiChildren);
                var buttons = Program.Field<MdiButtonPanel>(Program.Field<MdiTabControl>(main, "mditab"), "mdipanel");
                // With one window left, the tab strip's close button is disabled.
                Assert.False(Program.Field<MdiButton>(buttons, "clsbtn").Enabled);

                // Restore still acts on the remaining window and takes it out of the maximised
                // state.
                Program.Call(main, "OnMdiButtonClick", CaptionButton.Restore);
                Assert.Equal(FormWindowState.Normal, main.MdiChildren[0].WindowState);
            }
            finally
            {
                main.Dispose();
            }
        }

        [Fact]
        public void AnExceptionOnTheUIThreadIsShown()
        {
            bool shown = false;
            var timer = new Timer { Interval = 50 };
            // Every 50 ms the timer looks for a message box (a form type nested in MessageBox),
            // notes it and closes it. The ticks must come while the handler below waits in that
            // box, which is what lets Invoke return with shown set.
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.GetType().DeclaringType == typeof(MessageBox)) { shown = true; f.Close(); }
            };
            timer.Start();
            // PzlPaint's own Program, not the test helper of the same name, is found through
            // MainForm's assembly. Its private static OnThreadException is called with a null
            // sender and an IOException.
            typeof(MainForm).Assembly.GetType("PzlPaint.Program").GetMethod("OnThreadException", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { null, new System.Threading.ThreadExceptionEventArgs(new IOException("disk full")) });
            timer.Dispose();
            Assert.True(shown);
        }
    }
}
