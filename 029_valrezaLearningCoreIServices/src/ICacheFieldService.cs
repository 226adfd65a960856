/*
 * Declares persistence of cache fields, looked up by id, by file and field id, or by those plus
 * the training rule ids used. They are grouped into learning-field releases that can be created,
 * read and deleted by release id.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface ICacheFieldService : IService
    {
        void DeleteNotReleasedCacheFields();
        CacheField GetCacheField(int id);
        CacheField GetCacheField(int fileId, int fieldId);
        CacheField GetCacheField(int fileId, int fieldId, List<int> usedTrainingRuleIds);
        void GetCacheFieldData(CacheField cacheField);
        List<CacheField> GetCacheFields(int fileId);
        List<CacheField> GetAllCacheFields(int fileId);
        void InsertCacheField(CacheField cacheField);
        void UpdateCacheField(CacheField cacheField);
        void Delete(CacheField cacheField);
        /// <summary>
        /// oldCacheField is passed by ref, so the implementation may replace the caller's
        /// reference.
        /// </summary>
        bool HasBeenTrained(CacheField cacheField, ref CacheField oldCacheField);
        void Delete(int fieldId, int fileId);
        void CreateNewLearningFieldRelease(int releaseId, List<LearningField> releasedFields);
        List<CacheField> GetCacheFieldsForRelease(int releaseId);
        void DeleteCacheFieldsForRelease(int releaseId);
    }
}
