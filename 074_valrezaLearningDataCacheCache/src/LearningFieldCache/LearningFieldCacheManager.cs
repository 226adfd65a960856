/*
 * Groups learning fields into one VariantLearningFieldCache per FingerprintId and creates each
 * group the first time a field for it arrives. Every query is routed to the group for the field's
 * FingerprintId, and null is returned when no such group exists. BuildCache and Clear fan out to
 * all groups. The VariantCache property exposes the dictionary itself, so callers can read or
 * replace the whole grouping.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Common.Tools;

namespace valreza.Learning.Data.Cache.Cache.LearningFieldCache
{
    public class LearningFieldCacheManager : ILearningFieldCacheManager
    {
        private Dictionary<int, VariantLearningFieldCache> variantCache =
            new Dictionary<int, VariantLearningFieldCache>();

        /// <summary>
        /// Rebuilds the lookup structures of every group, for example after many fields were added
        /// with buildCache set to false.
        /// </summary>
        public void BuildCache()
        {
            foreach (KeyValuePair<int, VariantLearningFieldCache> c in variantCache)
            {
                c.Value.BuildCache();
            }
        }

        public void AddLearningField(LearningField learningField, bool buildCache)
        {
            // A field must be linked to both a field and a fingerprint. A zero or negative Id for
            // either throws InvalidOperationException before anything is stored.
            if (learningField.FieldId <= 0)
            {
                throw new System.InvalidOperationException("Es Learning Feld ohne Verknüpfung zu einen Feld darf nicht hinzugefügt werden.");
            }

            if (learningField.FingerprintId <= 0)
            {
                throw new System.InvalidOperationException("Es Learning Feld ohne Verknüpfung zu einen Fingerprint darf nicht hinzugefügt werden.");
            }

            // The fingerprint's group is created lazily here, so AddLearningField is the only way
            // a new group appears, apart from replacing VariantCache.
            if (!variantCache.ContainsKey(learningField.FingerprintId))
            {
                variantCache.Add(learningField.FingerprintId, new VariantLearningFieldCache());
            }

            variantCache[learningField.FingerprintId].AddLearningField(learningField, buildCache);
        }

        /// <summary>
        /// A field whose fingerprint has no group is ignored silently. An emptied group stays in
        /// the dictionary.
        /// </summary>
        public void RemoveLearningField(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                variantCache[learningField.FingerprintId].RemoveLearningField(learningField);
            }
        }
        public Dictionary<int, VariantLearningFieldCache> VariantCache
        {
            get { return variantCache; }
            // The setter replaces the dictionary reference, so later calls work only on the
            // assigned instance.
            set { variantCache = value; }
        }
        public void Clear()
        {
            // Each group is cleared before the dictionary is emptied, so code still holding a
            // group reference also sees it empty.
            foreach (KeyValuePair<int, VariantLearningFieldCache> c in variantCache)
            {
                c.Value.Clear();
            }
            variantCache.Clear();
        }
        /// <summary>
        /// This and the following query methods share one pattern: look up the group by the field's
        /// FingerprintId, delegate the query, and return null when there is no group.
        /// </summary>
        public List<LearningField> GetLearningFieldsSameRegex(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameRegex(learningField);
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameKeyword(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameKeyword(learningField);
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameField(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameField(learningField);
            }
            return null;
        }


        public List<LearningField> GetLearningFieldsSameRegexAndKeyword(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameRegexAndKeyword(learningField);
            }
            return null;
        }

        /// <summary>
        /// The format service is passed through so the group can ask which formats are attached to
        /// its stored fields.
        /// </summary>
        public List<LearningField> GetLearningFieldsSameRegexOrFormatForField(
            LearningField learningField, Field field, IFormatService formatService)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameRegexOrFormatForField(learningField, field, formatService);
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameRegexForField(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameRegexForField(learningField);
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameKeywordForField(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameKeywordForField(learningField);
            }
            return null;
        }

        public List<LearningField> GetLearningFieldsSameRegexAndKeywordForField(LearningField learningField)
        {
            if (variantCache.ContainsKey(learningField.FingerprintId))
            {
                return variantCache[learningField.FingerprintId].GetLearningFieldsSameRegexAndKeywordForField(learningField);
            }
            return null;
        }
        /// <summary>
        /// The variantId is used as the dictionary key, the same key that AddLearningField fills
        /// from FingerprintId. An unknown id returns null rather than an empty array.
        /// </summary>
        public string[] GetAllKeywordsForField(int fieldId, int variantId)
        {
            if (variantCache.TryGetValue(variantId, out var c))
            {
                return c.GetAllKeywordsForField(fieldId);
            }
            return null;
        }
    }
}
