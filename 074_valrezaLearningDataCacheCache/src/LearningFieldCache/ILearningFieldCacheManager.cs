/*
 * Declares the manager for learning-field caches: adding and removing learning fields, rebuilding
 * lookups, and finding learning fields that share a regex, a keyword or a field with a given one.
 * VariantLearningFieldCache instances are held in VariantCache under int keys.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Data.Cache.Cache.LearningFieldCache
{
    public interface ILearningFieldCacheManager
    {
        void BuildCache();
        /// <summary>
        /// buildCache defaults to true; VariantLearningFieldCache.AddLearningField takes the same
        /// flag, and there false skips rebuilding its sorted lookups.
        /// </summary>
        void AddLearningField(LearningField learningField, bool buildCache = true);
        void RemoveLearningField(LearningField learningField);
        Dictionary<int, VariantLearningFieldCache> VariantCache { get; set; }
        void Clear();
        List<LearningField> GetLearningFieldsSameRegex(LearningField learningField);
        List<LearningField> GetLearningFieldsSameKeyword(LearningField learningField);
        List<LearningField> GetLearningFieldsSameField(LearningField learningField);
        List<LearningField> GetLearningFieldsSameRegexAndKeyword(LearningField learningField);
        List<LearningField> GetLearningFieldsSameRegexOrFormatForField(LearningField learningField, Field field, IFormatService formatService);
        List<LearningField> GetLearningFieldsSameRegexForField(LearningField learningField);
        List<LearningField> GetLearningFieldsSameKeywordForField(LearningField learningField);
        List<LearningField> GetLearningFieldsSameRegexAndKeywordForField(LearningField learningField);
        /// <summary>
        /// Takes both a field id and a variant id, whereas
        /// VariantLearningFieldCache.GetAllKeywordsForField takes only the field id.
        /// </summary>
        string[] GetAllKeywordsForField(int fieldId, int variantId);
    }
}
