using System;
using System.IO;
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
            string path = Path.Combine(Path.GetTempPath(), "words.txt");
            File.WriteAllText(path, "word\thint\nねこ\tcat\nいぬ\tdog\nねこ\tkitten\n");
            var dic = new PzlDictionary();
            dic.DeleteDictionary("imported");

            // As DictEditForm.OnClickAddDic builds it for the tab-separated type.
            var form = new DicImportForm(dic, path, Encoding.UTF8, true);
            Program.Field<TextBox>(form, "txtName").Text = "imported";
            Program.Field<ComboBox>(form, "cmbHint").SelectedIndex = 2;
            form.Shown += delegate { Program.Call(form, "OnClickImport", form, EventArgs.Empty); };
            form.ShowDialog();

            int id = form.AddDictionaryData.id;
            Assert.Equal(id, dic.GetDictionaryID("imported"));
            Assert.Equal(2L, dic.SQLite.ExecScalar("select count(*) from dic" + id));
            Assert.Equal("cat", dic.SQLite.ExecScalar("select hint from dic" + id + " where word = 'ネコ'"));
            Assert.Equal("dog", dic.SQLite.ExecScalar("select hint from dic" + id + " where word = 'イヌ'"));
            dic.DeleteDictionary("imported");
        }

        [Fact]
        public void TheFileTypePickedInTheOpenDialogIsReported()
        {
            // As DictEditForm.OnClickAddDic shows it; the stand-in's user picks comma-separated.
            int index = 0;
            var dialog = new FileDialogEx(true);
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
            Assert.Equal(2, index);
        }
    }
}
