/*
 * Tests PzlDictionary's word lists end to end: creating one, adding words, finding it by name and
 * in the listing, and deleting it after a partly read query.
 */
using System.Linq;
using PzlPaint;
using Xunit;

namespace PzlPaint.Tests
{
    public class DictionaryTests
    {
        [Fact]
        public void WordListIsCreatedFilledListedAndDeleted()
        {
            var dic = new PzlDictionary();
            dic.DeleteDictionary("animals");
            int id = dic.CreateDictionaryTable("animals");
            dic.AppendWord(id, "ねこ", null);
            dic.AppendWord(id, "いぬ", "dog");
            // Repeating a word adds no row, hence the count of 2 below.
            dic.AppendWord(id, "ねこ", null);

            Assert.Contains(dic.EnumDictionaries(), d => d.name == "animals" && d.id == id);
            Assert.Equal(2L, dic.SQLite.ExecScalar("select count(*) from dic" + id));
            Assert.Equal(id, dic.GetDictionaryID("animals"));
            // An unknown name gives -1, not an exception.
            Assert.Equal(-1, dic.GetDictionaryID("no such list"));

            // A query closed before its last row leaves the list free to delete.
            DbResult reader = dic.SQLite.ExecCommand("select word from dic" + id);
            reader.MoveNext();
            // Closing a reader before its last row is what frees the table for the delete below.
            reader.Close();
            dic.DeleteDictionary("animals");
            Assert.DoesNotContain(dic.EnumDictionaries(), d => d.name == "animals");
        }
    }
}
