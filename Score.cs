/*
 * Counts how often each value is appended, in a Dictionary keyed by the value, and reports the
 * most frequent one through TopData; Reset empties the counts.
 */
using System.Collections.Generic;

namespace PzlPaint
{
    public class Score<T> : IComparer<Score<T>>
    {
        private Dictionary<T, int> hash;

        public int Compare(Score<T> x, Score<T> y)
        {
            return Comparer<T>.Default.Compare(x.data, y.data);
        }
        private T data = default(T);
        public Score()
        {
            hash = new Dictionary<T, int>();
        }

        public void Reset()
        {
            hash.Clear();
        }

        public void Append(T t)
        {
            if (hash.ContainsKey(t))
            {
                hash[t] = hash[t] + 1;
            }
            else
            {
                hash.Add(t, 1);
            }
        }

        public T TopData
        {
            // Keeps the first key that strictly beats the best count, so ties go to whichever
            // comes first in Dictionary enumeration; with no values it returns default(T).
            get
            {
                T n = default(T);
                int m = 0;
                foreach (KeyValuePair<T, int> kv in hash)
                {
                    if (m < kv.Value)
                    {
                        n = kv.Key;
                        m = kv.Value;
                    }
                }
                return n;
            }
        }

    }

}
