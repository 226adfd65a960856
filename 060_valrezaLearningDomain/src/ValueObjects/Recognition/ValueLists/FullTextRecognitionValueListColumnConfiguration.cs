/*
 * Holds the text normalization settings for one value-list column in full-text recognition:
 * minimum word length, word replacements, ignored words, regex replacements, OCR normalization
 * providers, field types and flags for special characters and whitespace. Initialize builds
 * lowercased lookup copies of the replacement and ignore-word lists and marks the configuration as
 * initialized. Those derived copies do not follow later edits to the source lists until Initialize
 * runs again. HasSameNormalizations compares two configurations setting by setting and returns
 * false at the first difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class FullTextRecognitionValueListColumnConfiguration : ITextNormalizationContainer
    {
        /// <summary>
        /// Defaults to -1 until a caller sets a length.
        /// </summary>
        private int _minimumWordLength = -1;
        /// <summary>
        /// Static, so this one lock serializes Initialize across all instances of the class, not
        /// per object.
        /// </summary>
        private static volatile object _lock = new object();
        /// <summary>
        /// Set only by Initialize and never reset, so it stays true even if the lists change
        /// afterwards.
        /// </summary>
        private bool _textNormalizationInitialized;
        private ReplaceWordsConfiguration _replaceWordsConfiguration = new ReplaceWordsConfiguration();
        private IgnoreWordsConfiguration _ignoreWordsConfiguration = new IgnoreWordsConfiguration();
        private List<IOcrNormalizationProvider> _normalizationProviders = new List<IOcrNormalizationProvider>();
        private RegexReplacementConfiguration _regexReplacementConfiguration = new RegexReplacementConfiguration();
        private bool _removeSpecialChars = true;
        private bool _ignoreWhitespace = true;
        /// <summary>
        /// Left null by default; HasSameNormalizations treats a null list and an empty list as
        /// different.
        /// </summary>
        private List<FieldType> _fieldTypes;

        public FullTextRecognitionValueListColumnConfiguration(string columnName)
        {
            ColumnName = columnName;
        }

        public int MinimumWordLength
        {
            get { return _minimumWordLength; }
            set { _minimumWordLength = value; }
        }

        public ReplaceWordsConfiguration ReplaceWordsConfiguration
        {
            get { return _replaceWordsConfiguration; }
            set { _replaceWordsConfiguration = value; }
        }

        public IgnoreWordsConfiguration IgnoreWordsConfiguration
        {
            get { return _ignoreWordsConfiguration; }
            set { _ignoreWordsConfiguration = value; }
        }

        public List<IOcrNormalizationProvider> NormalizationProviders
        {
            get { return _normalizationProviders; }
            set { _normalizationProviders = value; }
        }

        public RegexReplacementConfiguration RegexReplacementConfiguration
        {
            get { return _regexReplacementConfiguration; }
            set { _regexReplacementConfiguration = value; }
        }

        public bool RemoveSpecialChars
        {
            get { return _removeSpecialChars; }
            set { _removeSpecialChars = value; }
        }

        public string ColumnName { get; set; }

        public bool TextNormalizationInitialized
        {
            get { return _textNormalizationInitialized; }
        }

        public bool IgnoreWhitespace
        {
            get { return _ignoreWhitespace; }
            set { _ignoreWhitespace = value; }
        }

        /// <summary>
        /// Public entry point that builds the lowercased lookups for this instance through the
        /// private overload.
        /// </summary>
        public void Initialize()
        {
            Initialize(this);
        }

        /// <summary>
        /// Works through the ITextNormalizationContainer interface and writes the derived lookups
        /// back into the same configuration objects it reads from.
        /// </summary>
        private void Initialize(ITextNormalizationContainer config)
        {
            lock (_lock)
            {
                // When two keys differ only by case, e.g. "Str" and "str", the first one is kept.
                // Null keys or values throw.
                config.ReplaceWordsConfiguration.ReplacementsIgnoreCase = config.ReplaceWordsConfiguration.Replacements.GroupBy(c => c.Key.ToLower()).ToDictionary(g => g.Key,
                                                                                                                                        g => g.First().Value.ToLower());

                // Example: Words ["Der", "und"] gives WordsLowerCase ["der", "und"]. Words that
                // differ only by case, such as "Der" and "der", both stay as separate "der"
                // entries.
                config.IgnoreWordsConfiguration.WordsLowerCase = config.IgnoreWordsConfiguration.Words.Select(c => c.ToLower()).ToList();
                config.IgnoreWordsConfiguration.WordsAsArray = config.IgnoreWordsConfiguration.WordsLowerCase.ToArray();
                // Sorted with the default string comparer, so any binary search over WordsAsArray
                // must use that same comparer to give correct results.
                Array.Sort(config.IgnoreWordsConfiguration.WordsAsArray);

                // Set last, after both lookups are in place.
                _textNormalizationInitialized = true;
            }
        }

        public List<FieldType> FieldTypes
        {
            get { return _fieldTypes; }
            set { _fieldTypes = value; }
        }

        /// <summary>
        /// Compares only the settings that affect normalization; ColumnName, IgnoreWhitespace and
        /// the derived lookups are not part of the comparison.
        /// </summary>
        public bool HasSameNormalizations(FullTextRecognitionValueListColumnConfiguration configuration)
        {
            // A null argument never matches.
            if (null == configuration)
                return false;

            if (configuration._minimumWordLength != _minimumWordLength)
                return false;
            if (configuration._removeSpecialChars != _removeSpecialChars)
                return false;

            if (FieldTypes == null && configuration.FieldTypes != null)
                return false;
            if (FieldTypes != null && configuration.FieldTypes == null)
                return false;

            if (FieldTypes != null)
            {
                // Compares counts plus membership, so order is ignored and duplicates are not
                // counted. This [A, A] against [A, B] passes, since both have two items and A is
                // in the other list.
                if (FieldTypes.Count != configuration.FieldTypes.Count)
                    return false;

                foreach (FieldType fieldType in FieldTypes)
                {
                    if (!configuration.FieldTypes.Contains(fieldType))
                    {
                        return false;
                    }
                }
            }

            if (_ignoreWordsConfiguration == null && configuration._ignoreWordsConfiguration != null)
                return false;
            if (_ignoreWordsConfiguration != null && configuration._ignoreWordsConfiguration == null)
                return false;

            if (_ignoreWordsConfiguration != null)
            {
                // Same count-and-membership check as for field types, run on the source words
                // rather than on the lowercased lookups.
                if (_ignoreWordsConfiguration.Words.Count != configuration._ignoreWordsConfiguration.Words.Count)
                    return false;
                foreach (string item in _ignoreWordsConfiguration.Words)
                {
                    if (!configuration._ignoreWordsConfiguration.Words.Contains(item))
                    {
                        return false;
                    }
                }
            }

            if (_normalizationProviders == null && configuration._normalizationProviders != null)
                return false;
            if (_normalizationProviders != null && configuration._normalizationProviders == null)
                return false;

            if (_normalizationProviders != null)
            {
                if (_normalizationProviders.Count != configuration._normalizationProviders.Count)
                    return false;

                // Providers must match by position and by runtime type only, so two providers of
                // the same type with different settings count as equal.
                int i = 0;
                foreach (IOcrNormalizationProvider item in NormalizationProviders)
                {
                    if (item.GetType() != configuration.NormalizationProviders[i].GetType())
                    {
                        return false;
                    }
                    i++;
                }
            }

            if (_regexReplacementConfiguration == null && configuration._regexReplacementConfiguration != null)
                return false;
            if (_regexReplacementConfiguration != null && configuration._regexReplacementConfiguration == null)
                return false;

            if (_regexReplacementConfiguration != null)
            {
                if (_regexReplacementConfiguration.Replacements.Count != configuration._regexReplacementConfiguration.Replacements.Count)
                    return false;

                // Contains on key-value pairs matches key and value together, so the same pattern
                // with a different replacement fails the check.
                foreach (KeyValuePair<string, string> item in _regexReplacementConfiguration.Replacements)
                {
                    KeyValuePair<string, string> item1 = item;
                    if (!configuration._regexReplacementConfiguration.Replacements.Contains(item1))
                    {
                        return false;
                    }
                }
            }

            if (_replaceWordsConfiguration == null && configuration._replaceWordsConfiguration != null)
                return false;
            if (_replaceWordsConfiguration != null && configuration._replaceWordsConfiguration == null)
                return false;

            if (_replaceWordsConfiguration != null)
            {
                if (_replaceWordsConfiguration.Replacements.Count != configuration._replaceWordsConfiguration.Replacements.Count)
                    return false;

                // Compares the source Replacements, not the derived ReplacementsIgnoreCase lookup,
                // so the result does not depend on whether Initialize has run.
                foreach (KeyValuePair<string, string> item in _replaceWordsConfiguration.Replacements)
                {
                    KeyValuePair<string, string> item1 = item;
                    if (!configuration._replaceWordsConfiguration.Replacements.Contains(item1))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
