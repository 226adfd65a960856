/*
 * Holds the learning fields of one owner by Id, plus sorted, distinct arrays of their keywords and
 * value regexes. The arrays let lookups reject an unknown keyword or regex with a binary search
 * before scanning the dictionary. The arrays must be built, through BuildCache or AddLearningField
 * with buildCache set, before any lookup. A lookup returns null when nothing can match and a new
 * list otherwise. A format-based lookup also asks an IFormatService which formats are attached to
 * each stored field.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Data.Cache.Cache.LearningFieldCache
{
    public class FieldLearningFieldCache
    {
        public void Clear()
        {
            _learningFields.Clear();
            keywords = null;
            regexes = null;
        }
        readonly Dictionary<int, LearningField> _learningFields = new Dictionary<int, LearningField>();
        public string[] keywords = null;
        string[] regexes = null;
        /// <summary>
        /// An existing Id is overwritten in place. Without buildCache the arrays are left as they
        /// are, so callers adding in bulk call BuildCache once afterwards.
        /// </summary>
        internal void AddLearningField(LearningField learningField, bool buildCache)
        {
            if (_learningFields.ContainsKey(learningField.Id))
            {
                _learningFields[learningField.Id] = learningField;
            }
            else
            {
                _learningFields.Add(learningField.Id, learningField);
            }

            if (buildCache)
            {
                // The regex array is rebuilt only when it does not exist yet or the new value is
                // missing from it. Adding a field whose regex is already known costs no rebuild.
                if (regexes == null || System.Array.BinarySearch(regexes, learningField.ValueRegex) < 0)
                {
                    InitializeRegexCache();
                }

                if (keywords == null || System.Array.BinarySearch(keywords, learningField.Keyword) < 0)
                {
                    InitializeKeywordCache();
                }
            }
        }

        /// <summary>
        /// Removal always rebuilds both arrays, because the removed field may have held the last
        /// occurrence of a keyword or regex.
        /// </summary>
        internal void RemoveLearningField(LearningField learningField)
        {
            _learningFields.Remove(learningField.Id);
            InitializeKeywordCache();
            InitializeRegexCache();
        }

        internal void InitializeRegexCache()
        {
            regexes = _learningFields.Select(c => c.Value.ValueRegex).Distinct().ToArray();
            // Sorting is required because every lookup uses Array.BinarySearch on this array.
            System.Array.Sort(regexes);
        }

        internal void InitializeKeywordCache()
        {
            keywords = _learningFields.Select(c => c.Value.Keyword).Distinct().ToArray();
            System.Array.Sort(keywords);
        }

        public List<LearningField> GetLearningFieldsSameRegex(LearningField learningField)
        {
            // BinarySearch returns a negative number when the value is absent. It throws if the
            // array has not been built, which is why a build must come first.
            if (System.Array.BinarySearch(regexes, learningField.ValueRegex) > -1)
            {
                return (from c in _learningFields
                        where c.Value.ValueRegex == learningField.ValueRegex
                        select c.Value).ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns every stored field as a new list, whatever argument is passed.
        /// </summary>
        public List<LearningField> GetLearningFields(LearningField learningField)
        {
            return _learningFields.Select(c => c.Value).ToList();
        }

        public List<LearningField> GetLearningFieldsSameKeyword(LearningField learningField)
        {
            if (System.Array.BinarySearch(keywords, learningField.Keyword) > -1)
            {
                return (from c in _learningFields
                        where c.Value.Keyword == learningField.Keyword
                        select c.Value).ToList();
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameRegexAndKeyword(LearningField learningField)
        {
            // Both the keyword and the regex must be known before the dictionary is scanned for
            // fields that match on both.
            if (System.Array.BinarySearch(keywords, learningField.Keyword) > -1)
            {
                if (System.Array.BinarySearch(regexes, learningField.ValueRegex) > -1)
                {
                    return (from c in _learningFields
                            where c.Value.Keyword == learningField.Keyword &&
                                  c.Value.ValueRegex == learningField.ValueRegex
                            select c.Value).ToList();
                }
            }
            return null;
        }

        internal void BuildCache()
        {
            InitializeKeywordCache();
            InitializeRegexCache();
        }

        /// <summary>
        /// Fields with a special format match by regex alone. Format fields match on shared format
        /// providers. Any other field yields null, and so does a format field whose learning field
        /// has no format results. An empty list means nothing matched.
        /// </summary>
        internal List<LearningField> GetLearningFieldsSameRegexOrFormatForField(LearningField learningField, Field field, IFormatService formatService)
        {
            if (field.IsSpecialFormatField())
            {
                return GetLearningFieldsSameRegex(learningField);
            }
            if (field.IsFormatField() && learningField.FormatMatchResult != null &&
                learningField.FormatMatchResult.FormatResults.Count > 0)
            {
                var formatProviders = learningField.FormatMatchResult.FormatResults
                    .Select(x => x.Format.FormatProvider).ToList();
                var retList = new List<LearningField>();
                foreach (var learningFi in _learningFields)
                {
                    // The table type decides whether the stored field's Id goes in the supplier or
                    // the cloud slot of the query container. Any other table type throws
                    // NotSupportedException.
                    var contentContainer = new CiDbContentContainer();
                    switch (learningFi.Value.TableType)
                    {
                        case FieldtableType.Supplier:
                            {
                                contentContainer.FieldTableSupplierId = learningFi.Value.Id;
                                break;
                            }
                        case FieldtableType.Cloud:
                            {
                                contentContainer.FieldTableCloudId = learningFi.Value.Id;
                                break;
                            }
                        default:
                            throw new System.NotSupportedException(learningFi.Value.TableType.ToString());
                    }
                    var foundFormats = formatService.GetAttachedFormats(contentContainer, true, true);
                    foreach (var attachedFormat in foundFormats)
                    {
                        // CompareTo is used here as a boolean equality test between providers. The
                        // break ensures each stored field is added at most once, even if several
                        // of its formats match.
                        if (formatProviders.Any(x => x.CompareTo(attachedFormat.RelatedFormat.FormatProvider)))
                        {
                            retList.Add(learningFi.Value);
                            break;
                        }
                    }
                }

                return retList;
            }
            return null;
        }
    }
}
