/*
 * Decides which words of a text count as relevant for a full-text column. Initialize builds
 * lower-cased lookup data for the replace and ignore word settings and sets IsTextType from the
 * field types. IsRelevant then filters each word by length, by the sorted ignore list and, for
 * non-text columns, by a format match through IValueService, so Initialize must have run first.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.Services.Recognition.FullText.FullTextColumns;
using valreza.Learning.Core.IServices;
using Ninject;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class DefaultFullTextColumnConfiguration : FullTextColumnBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultFullTextColumnConfiguration));

        private IValueService _valueService;

        public DefaultFullTextColumnConfiguration(string columnName)
        {
            this.ColumnName = columnName;
        }

        public bool IsTextType { get; set; }

        private bool _initialized;
        /// <summary>
        /// The lock object is static, so initialization of every instance is serialized on one
        /// lock, while _initialized is kept per instance.
        /// </summary>
        private static volatile object _lock = new object();

        public override void Initialize()
        {
            Initialize(this);
        }

        private void Initialize(ITextNormalizationContainer config)
        {
            if (_initialized)
                return;

            lock (_lock)
            {
                // When two keys become equal once lower-cased, for example "Str" and "str", the
                // first one is kept.
                config.ReplaceWordsConfiguration.ReplacementsIgnoreCase = config.ReplaceWordsConfiguration.Replacements.GroupBy(c => c.Key.ToLower()).ToDictionary(g => g.Key, g => g.First().Value.ToLower());

                config.IgnoreWordsConfiguration.WordsLowerCase = config.IgnoreWordsConfiguration.Words.Select(c => c.ToLower()).ToList();
                config.IgnoreWordsConfiguration.WordsAsArray = config.IgnoreWordsConfiguration.WordsLowerCase.ToArray();
                // Sorted with the default string comparer because IsRelevant looks words up with
                // Array.BinarySearch, which needs the array in that order.
                Array.Sort(config.IgnoreWordsConfiguration.WordsAsArray);

                // IsTextType ends true when there are no field types or at least one is text;
                // otherwise it stays false and the value service fetched here does the format
                // checks.
                if (this.FieldTypes != null && this.FieldTypes.Any())
                {
                    _valueService = IoC_Kernel.Kernel.Instance.Get<IValueService>();

                    foreach (var f in FieldTypes)
                    {
                        if (f.IsText())
                        {
                            IsTextType = true;
                        }
                    }
                }
                else
                {
                    IsTextType = true;
                }

                _initialized = true;
            }
        }

        public override bool IsRelevant(string text)
        {
            // Zero disables a bound: with MinimumWordLength 3 and MaximumWordLength 0, "ab" is
            // rejected and any longer word passes this check.
            if (this.MinimumWordLength > 0 && text.Length < this.MinimumWordLength || this.MaximumWordLength > 0 && text.Length > this.MaximumWordLength)
            {
                return false;
            }
            else if (this.IgnoreWordsConfiguration.WordsAsArray != null && Array.BinarySearch(this.IgnoreWordsConfiguration.WordsAsArray, text) > -1)
            {
                return false;
            }

            // A non-text column keeps the word only if it matches the format of at least one field
            // type.
            if (!IsTextType && FieldTypes.Count > 0)
            {
                bool isMatch = false;

                foreach (var f in FieldTypes)
                {
                    if (_valueService.IsFormatMatch(text, f))
                    {
                        isMatch = true;
                        break;
                    }
                }

                if (!isMatch)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
