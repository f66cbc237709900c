/*
 * Tests importing a word file into a new word list. Three tests drive DicImportForm through its
 * private handlers, reached with Program.Field and Program.Call, and check the list left in
 * PzlDictionary's database. One runs the whole path from the main window through the open dialog,
 * with the file picked through environment variables. The last checks the file type the open
 * dialog reports.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class DicImportTests
    {
        [Fact]
        public void TabSeparatedFileIsImportedIntoANewList()
        {
            // A header row, then a word repeated with a different hint; the asserts expect two
            // rows.
            string path = Path.Combine(Path.GetTempPath(), "words.txt");
            File.WriteAllText(path, "word\thint\nねこ\tcat\nいぬ\tdog\nねこ\tkitten\n");
            var dic = new PzlDictionary();
            // Drops any list of this name left over from an earlier run, so the import creates it
            // fresh.
            dic.DeleteDictionary("imported");

            // As DictEditForm.OnClickAddDic builds it for the tab-separated type.
            var form = new DicImportForm(dic, path, Encoding.UTF8, true);
            Program.Field<TextBox>(form, "txtName").Text = "imported";
            // With this hint choice, the asserts below find each line's second column stored as
            // the word's hint.
            Program.Field<ComboBox>(form, "cmbHint").SelectedIndex = 2;
            // Starting the import from Shown runs it inside the modal loop, and ShowDialog returns
            // only once the form has closed itself.
            form.Shown += delegate { Program.Call(form, "OnClickImport", form, EventArgs.Empty); };
            form.ShowDialog();

            // The new list's rows live in the table named "dic" followed by this id.
            int id = form.AddDictionaryData.id;
            Assert.Equal(id, dic.GetDictionaryID("imported"));
            // count(*) comes back as a long; the header row and the second ねこ are both left out.
            Assert.Equal(2L, dic.SQLite.ExecScalar("select count(*) from dic" + id));
            // The first hint for a repeated word is kept, and hiragana words are stored in
            // katakana.
            Assert.Equal("cat", dic.SQLite.ExecScalar("select hint from dic" + id + " where word = 'ネコ'"));
            Assert.Equal("dog", dic.SQLite.ExecScalar("select hint from dic" + id + " where word = 'イヌ'"));
            dic.DeleteDictionary("imported");
        }

        [Fact]
        public void CancelledImportLeavesNoList()
        {
            string path = Path.Combine(Path.GetTempPath(), "words.txt");
            // A thousand lines, so the import is still running when the cancel call comes straight
            // after it.
            File.WriteAllLines(path, Enumerable.Range(0, 1000).Select(i => "w" + i + "\th"));
            var dic = new PzlDictionary();
            dic.DeleteDictionary("cancelled");

            var form = new DicImportForm(dic, path, Encoding.UTF8, true);
            Program.Field<TextBox>(form, "txtName").Text = "cancelled";
            var w = Program.Field<BackgroundWorker>(form, "w");
            var timer = new Timer { Interval = 50 };
            // Closes the form only once the worker has stopped, so the asserts see what the
            // cancellation left.
            timer.Tick += delegate { if (!w.IsBusy) form.Close(); };
            form.Shown += delegate
            {
                Program.Call(form, "OnClickImport", form, EventArgs.Empty);
                Program.Call(form, "OnClickImportCancel", form, EventArgs.Empty);
                timer.Start();
            };
            form.ShowDialog();
            timer.Dispose();

            // Neither a result nor a table survives the cancelled import.
            Assert.Null(form.AddDictionaryData);
            Assert.Equal(-1, dic.GetDictionaryID("cancelled"));
        }

        [Fact]
        public void FileOfTheDialogsFirstTypeIsReadTabSeparated()
        {
            string path = Path.Combine(Path.GetTempPath(), "words.txt");
            File.WriteAllText(path, "word\thint\nねこ\tcat\n");
            var dic = new PzlDictionary();
            dic.DeleteDictionary("typed");

            // The user picks the file and keeps the type the dialog shows first.
            Environment.SetEnvironmentVariable("PZLPAINT_OPEN_FILE", path);
            var timer = new Timer { Interval = 50 };
            // OnClickAddDic shows the import form modally and doesn't return until it closes, so
            // the timer polls for it; it stops first so the import starts only once.
            timer.Tick += delegate
            {
                var f = Application.OpenForms.OfType<DicImportForm>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                timer.Stop();
                Program.Field<TextBox>(f, "txtName").Text = "typed";
                Program.Call(f, "OnClickImport", f, EventArgs.Empty);
            };
            timer.Start();
            MainForm main = Program.Start();
            try
            {
                var form = Program.Field<DictEditForm>(main, "dictform");
                // Blocks through the open dialog and the import form.
                Program.Call(form, "OnClickAddDic", form, EventArgs.Empty);
            }
            finally
            {
                timer.Dispose();
                // Cleared even on failure, since the tests share process state.
                Environment.SetEnvironmentVariable("PZLPAINT_OPEN_FILE", null);
                main.Dispose();
            }

            // A word of ネコ, not the whole line, shows the file was split at the tab.
            Assert.Equal("ネコ", dic.SQLite.ExecScalar("select word from dic" + dic.GetDictionaryID("typed")));
            dic.DeleteDictionary("typed");
        }

        [Fact]
        public void TheFileTypePickedInTheOpenDialogIsReported()
        {
            // As DictEditForm.OnClickAddDic shows it; the stand-in's user picks comma-separated.
            int index = 0;
            var dialog = new FileDialogEx(true);
            // The handler receives the filter index of the type picked.
            dialog.OnFilterIndexChanged += delegate(int n) { index = n; };
            Environment.SetEnvironmentVariable("PZLPAINT_OPEN_FILE", "words.csv");
            Environment.SetEnvironmentVariable("PZLPAINT_OPEN_TYPE", "2");
            try
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog(new Form()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PZLPAINT_OPEN_FILE", null);
                Environment.SetEnvironmentVariable("PZLPAINT_OPEN_TYPE", null);
            }
            // Filter indexes count from 1, so 2 is the second type in the filter.
            Assert.Equal(2, index);
        }
    }
}
