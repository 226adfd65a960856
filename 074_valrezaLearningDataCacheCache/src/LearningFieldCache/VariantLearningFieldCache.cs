/*
 * Indexes a set of learning fields by Id and groups them into one FieldLearningFieldCache per
 * FieldId. Sorted arrays of the distinct regexes and keywords act as membership tests: the
 * unscoped queries binary-search them first and only then scan all stored fields. Field-scoped
 * queries go to the matching sub-cache and return null when there is none. Both arrays start as
 * null, and Array.BinarySearch throws on a null array, so a build has to run before any unscoped
 * query.
 */
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices;

namespace valreza.Learning.Data.Cache.Cache.LearningFieldCache
{
    public class VariantLearningFieldCache
    {
        #region Private fields
        /// <summary>
        /// One sub-cache per FieldId; entries are created on first add and are only dropped by
        /// Clear, never by RemoveLearningField.
        /// </summary>
        private readonly Dictionary<int, FieldLearningFieldCache> _fieldCache = new Dictionary<int, FieldLearningFieldCache>();
        /// <summary>
        /// Keyed by learning-field Id, so adding the same Id again replaces the earlier entry
        /// instead of adding a duplicate.
        /// </summary>
        private readonly Dictionary<int, LearningField> _learningFields = new Dictionary<int, LearningField>();
        /// <summary>
        /// These arrays must stay sorted with the default comparer, because every lookup on them
        /// uses Array.BinarySearch.
        /// </summary>
        private string[] _keywords = null;
        private string[] _regexes = null;
        #endregion
        #region Public methods

        public void Clear()
        {
            _learningFields.Clear();
            foreach (var format in _fieldCache)
            {
                format.Value.Clear();
            }
            _fieldCache.Clear();
            // With the arrays back to null, unscoped queries need a rebuild before they can run
            // again.
            _keywords = null;
            _regexes = null;
        }

        #endregion
        internal void AddLearningField(LearningField learningField, bool buildCache)
        {
            if (_fieldCache.ContainsKey(learningField.FieldId) == false)
            {
                _fieldCache.Add(learningField.FieldId, new FieldLearningFieldCache());
            }
            _fieldCache[learningField.FieldId].AddLearningField(learningField, buildCache);
            if (_learningFields.ContainsKey(learningField.Id))
            {
                _learningFields[learningField.Id] = learningField;
            }
            else
            {
                _learningFields.Add(learningField.Id, learningField);
            }

            // With buildCache false the arrays are left as they are and miss this field's values
            // until BuildCache runs.
            if (buildCache)
            {
                // Rebuild only when the value is missing. Example: with _regexes {"a","c"}, adding
                // "b" makes BinarySearch return a negative index, so the array becomes
                // {"a","b","c"}; adding "c" returns 1 and nothing is rebuilt.
                if (_regexes == null || System.Array.BinarySearch(_regexes, learningField.ValueRegex) < 0)
                {
                    InitializeRegexCache();
                }
                if (_keywords == null || System.Array.BinarySearch(_keywords, learningField.Keyword) < 0)
                {
                    InitializeKeywordCache();
                }
            }
        }

        internal void RemoveLearningField(LearningField learningField)
        {
            // After removal both arrays are rebuilt from the remaining fields, so a value still
            // used by another field stays, and one used only by the removed field goes.
            _learningFields.Remove(learningField.Id);
            if (_fieldCache != null && _fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                fieldCache.RemoveLearningField(learningField);
            }
            InitializeKeywordCache();
            InitializeRegexCache();
        }
        internal void InitializeRegexCache()
        {
            // Distinct before the sort, so each regex appears once; with no learning fields the
            // result is an empty array, not null.
            _regexes = _learningFields.Select(c => c.Value.ValueRegex).Distinct().ToArray();
            System.Array.Sort(_regexes);
        }
        internal void InitializeKeywordCache()
        {
            _keywords = _learningFields.Select(c => c.Value.Keyword).Distinct().ToArray();
            System.Array.Sort(_keywords);
        }
        public List<LearningField> GetLearningFieldsSameRegex(LearningField learningField)
        {
            // The binary search is only a presence check: a hit leads to a full scan, and a miss
            // returns null rather than an empty list.
            if (System.Array.BinarySearch(_regexes, learningField.ValueRegex) > -1)
            {
                return _learningFields.Where(c => c.Value.ValueRegex == learningField.ValueRegex).Select(c => c.Value).ToList();
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameKeyword(LearningField learningField)
        {
            if (System.Array.BinarySearch(_keywords, learningField.Keyword) > -1)
            {
                return _learningFields.Where(c => c.Value.Keyword == learningField.Keyword).Select(c => c.Value).ToList();
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameRegexAndKeyword(LearningField learningField)
        {
            // Each value is checked on its own, so a keyword and a regex that both occur, but
            // never on the same learning field, give an empty list rather than null.
            if (System.Array.BinarySearch(_keywords, learningField.Keyword) > -1)
            {
                if (System.Array.BinarySearch(_regexes, learningField.ValueRegex) > -1)
                {
                    return _learningFields.Where(c => c.Value.Keyword == learningField.Keyword
                        && c.Value.ValueRegex == learningField.ValueRegex)
                        .Select(c => c.Value)
                        .ToList();
                }
            }
            return null;
        }
        /// <summary>
        /// Delegates to the sub-cache for the learning field's FieldId and returns null when that
        /// field has none.
        /// </summary>
        public List<LearningField> GetLearningFieldsSameRegexForField(LearningField learningField)
        {
            if (_fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                return fieldCache.GetLearningFieldsSameRegex(learningField);
            }

            return null;
        }

        public List<LearningField> GetLearningFieldsSameField(LearningField learningField)
        {
            if (_fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                return fieldCache.GetLearningFields(learningField);
            }

            return null;
        }

        public List<LearningField> GetLearningFieldsSameRegexOrFormatForField(LearningField learningField, Field field, IFormatService formatService)
        {
            if (_fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                return fieldCache.GetLearningFieldsSameRegexOrFormatForField(learningField, field, formatService);
            }

            return null;
        }

        public List<LearningField> GetLearningFieldsSameKeywordForField(LearningField learningField)
        {
            if (_fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                return fieldCache.GetLearningFieldsSameKeyword(learningField);
            }

            return null;
        }
        public List<LearningField> GetLearningFieldsSameRegexAndKeywordForField(LearningField learningField)
        {
            if (_fieldCache.TryGetValue(learningField.FieldId, out var fieldCache))
            {
                return fieldCache.GetLearningFieldsSameRegexAndKeyword(learningField);
            }

            return null;
        }
        /// <summary>
        /// Keywords come from the field's sub-cache, not from _keywords, so they cover only that
        /// field.
        /// </summary>
        internal string[] GetAllKeywordsForField(int fieldId)
        {
            if(_fieldCache.ContainsKey(fieldId))
            {
                var fieldCache = _fieldCache[fieldId];
                return fieldCache.keywords;
            }
            return null;
        }

        
        /// <summary>
        /// Rebuilds the arrays and then every sub-cache; this catches up after adds made with
        /// buildCache false.
        /// </summary>
        internal void BuildCache()
        {
            InitializeKeywordCache();
            InitializeRegexCache();
            foreach (var format in _fieldCache.Values)
            {
                format.BuildCache();
            }
        }
    }
}
