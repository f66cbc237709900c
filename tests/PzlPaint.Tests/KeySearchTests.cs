/*
 * Fills a throwaway dictionary with seven words, opens KeySearchForm on a row of cells and reads
 * back the words its list box offers. The checks cover word length, fixed characters and numcro
 * group numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PzlPaint;
using Xunit;

namespace PzlPaint.Tests
{
    public class KeySearchTests
    {
        // Lists what KeySearchForm offers for the given cells ("_" is an empty cell) and groups.
        static string[] Search(bool numcro, string chars, params int[] groups)
        {
            var dic = new PzlDictionary();
            // Deleting by name first drops any table left over from an earlier run, so these seven
            // words are the only ones searched.
            dic.DeleteDictionary("search");
            int id = dic.CreateDictionaryTable("search");
            foreach (var w in new[] { "cat", "car", "dog", "cart", "tot", "mom", "aaa" })
                dic.AppendWord(id, w, null);
            var cells = chars.Select((c, i) => new SquareDicData { c = c == '_' ? '\0' : c, n = groups.Length > 0 ? groups[i] : 0 }).ToArray();
            using (var f = new KeySearchForm(dic, numcro, false, new List<int> { id }, cells))
            {
                var list = Program.Field<ListBox>(f, "lstWord");
                dic.DeleteDictionary(id);
                // The words are sorted so that the checks do not depend on the order in which the
                // form lists them.
                return list.Items.Cast<string>().OrderBy(s => s).ToArray();
            }
        }

        [Fact]
        public void WordsFitTheLengthAndTheCharactersInTheCells()
        {
            Assert.Equal(new[] { "car", "cat" }, Search(false, "c__"));
            Assert.Equal(new[] { "aaa", "car", "cat", "dog", "mom", "tot" }, Search(false, "___"));
        }

        [Fact]
        public void NumcroGroupsTakeOneCharacterEachAndDifferentGroupsDiffer()
        {
            // Groups 1, 2, 1 tie the first and last letters together and keep the middle one
            // apart, so mom and tot fit but aaa does not. With group 0 in the middle, on the next
            // line, aaa comes back.
            Assert.Equal(new[] { "mom", "tot" }, Search(true, "___", 1, 2, 1));
            Assert.Equal(new[] { "aaa", "mom", "tot" }, Search(true, "___", 1, 0, 1));
        }
    }
}
