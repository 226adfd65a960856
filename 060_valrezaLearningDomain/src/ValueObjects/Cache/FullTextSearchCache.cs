/*
 * Keeps a static, process-wide full-text search cache and the string helpers that prepare text for
 * it. The cache nests three levels: a value-list id maps to a TableCache, a column name to a
 * ColumnCache, and a word to a WordCache holding a list of keys. A separate set records value-list
 * ids flagged as missing, and Clear empties both collections and resets the init timestamp. The
 * extension methods lowercase their input and then either split it into search terms or run it
 * through a TextNormalizer under a column configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Cache
{
    public static class FullTextSearchCache
    {
        public static DateTime LastInitDateTime { get; set; }

        private static readonly Dictionary<int, TableCache> _cachesForValueLists = new Dictionary<int, TableCache>();
        public static Dictionary<int, TableCache> CachesForValueLists
        {
            get { return _cachesForValueLists; }
        }

        public static readonly HashSet<int> _missingValueLists = new HashSet<int>(50);
        public static HashSet<int> MissingValueLists
        {
            get { return _missingValueLists; }
        }

        public static void Clear()
        {
            MissingValueLists.Clear();
            CachesForValueLists.Clear();
            // Reset to DateTime.MinValue, the same value an untouched static DateTime field holds.
            LastInitDateTime = DateTime.MinValue;
        }
    }

    [Serializable]
    public class TableCache
    {
        public TableCache(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Dictionary<string, ColumnCache> Columns { get; set; } = new Dictionary<string, ColumnCache>();

        public override string ToString()
        {
            return $"{nameof(Name)}: {Name}, {nameof(Columns)}: {Columns.Count}";
        }
    }

    [Serializable]
    public class ColumnCache
    {
        public ColumnCache(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Dictionary<string, WordCache> Words { get; set; } = new Dictionary<string, WordCache>();

        public override string ToString()
        {
            return $"{nameof(Name)}: {Name}, {nameof(Words)}: {Words.Count}";
        }
    }

    [Serializable]
    public class WordCache
    {
        private List<string> _keys;

        /// <summary>
        /// Gets or sets the Keys.
        /// </summary>
        public List<string> Keys
        {
            // Created lazily with capacity 5; a null assigned through the setter is replaced by a
            // fresh list on the next read.
            get { return _keys ?? (_keys = new List<string>(5)); }
            set { _keys = value; }
        }

        public void AddKey(string key)
        {
            Keys.Add(key);
        }

        public override string ToString()
        {
            return $"{nameof(Keys)}: {Keys.Count}";
        }
    }

    public static class FullTextSearchExtensions
    {
        public static readonly char[] CharsForSplit = { ' ', '*', '-', '¬', '+', ':', ',', '.', ';', '/', '\\', '|' };
        private static readonly TextNormalizer _textNormalizer = new TextNormalizer();

        public static IList<string> SplitForFullTextSearch(this string input)
        {
            // ReSharper disable once StringLiteralTypo
            string inputResult = input.ToLower();
            // Trimming the split characters first turns "-abc." into "abc", so the whole-string
            // check below compares against the trimmed form.
            inputResult = inputResult.Trim(CharsForSplit);

            // ReSharper disable once StringLiteralTypo
            string[] t1 = inputResult.Split(CharsForSplit, StringSplitOptions.RemoveEmptyEntries);
            var result = t1.ToList();

            // The trimmed input is kept as an extra term unless splitting left it whole: "foo bar"
            // yields foo, bar and "foo bar", while "foo" yields only foo.
            if (!result.Contains(inputResult))
            {
                result.Add(inputResult);
            }

            return result;
        }

        public static string NormalizeForSearch(this string input, IFullTextSearchColumnConfiguration normalizationConfig)
        {
            string result = input.ToLower();

            // Lowercasing happens first, so the normalizer always receives lowercase text.
            result = _textNormalizer.Normalize(result, normalizationConfig);

            return result;
        }
    }
}
