using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Data access for trained field rules and cached fields. Most members take a FieldtableType,
    /// so the same call can work on whichever field table that value selects. Callers own disposal,
    /// because the interface extends IDisposable.
    /// </summary>
    public interface ILearningFieldRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Returns an int, unlike the update and delete members. The generic constraint allows only
        /// FieldTableBase-derived rows, so the table type is passed separately rather than taken
        /// from T.
        /// </summary>
        int InsertFieldtableField<T>(T fieldtableField, FieldtableType tableType) where T : FieldTableBase;

        /// <summary>
        /// Works on the same generic row and table type as the insert, so both arguments must
        /// describe the same table.
        /// </summary>
        void UpdateFieldtableField<T>(T fieldtableField, FieldtableType tableType) where T : FieldTableBase;

        /// <summary>
        /// Removes a single row; DeleteLearningFields and DeleteFieldTableFields remove rows by id
        /// list or by field.
        /// </summary>
        void DeleteFieldtableField<T>(T fieldtableField, FieldtableType tableType) where T : FieldTableBase;

        /// <summary>
        /// Deletes the given learning fields.
        /// </summary>
        /// <param name="learningFieldIds">The learning field ids.</param>
        void DeleteLearningFields(List<int> learningFieldIds);

        /// <summary>
        /// Returns void, so any loaded data can only reach the caller through the passed
        /// fieldtableField object.
        /// </summary>
        void GetFieldtableFieldData<T>(T fieldtableField, FieldtableType tableType) where T : FieldTableBase;

        /// <summary>
        /// Gets the learning field.
        /// </summary>
        /// <param name="learningFieldId">The learning field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        LearningField GetLearningField(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// Gets the learning fields.
        /// </summary>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetLearningFields(FieldtableType tableType);

        /// <summary>
        /// Exists next to GetLearningFields with the same parameters; the pairs below follow the
        /// same pattern of a plain and an "All" variant, and the two must not be treated as
        /// interchangeable.
        /// </summary>
        List<LearningField> GetAllLearningFields(FieldtableType tableType);

        /// <summary>
        /// Gets the number of learning fields for the given learning fieldId.
        /// </summary>
        /// <param name="tableType">The table type.</param>
        /// <param name="fieldId">The field id.</param>
        /// <returns></returns>
        int GetCountOfLearningFields(FieldtableType tableType, int fieldId);

        /// <summary>
        /// Gets the learning fields.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetAllLearningFields(FieldtableType tableType, int fieldId);

        /// <summary>
        /// Gets the learning fields.
        /// </summary>
        /// <param name="fingerprintId">The fingerprintId.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetLearningFields(int fingerprintId, FieldtableType tableType);

        /// <summary>
        /// The "All" counterpart of GetLearningFields(fingerprintId, tableType), with identical
        /// parameters.
        /// </summary>
        List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType);

        /// <summary>
        /// Gets the learning fields.
        /// </summary>
        /// <param name="fingerprintId">The fingerprint id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// The "All" counterpart of GetLearningFields(fingerprintId, fieldId, tableType). Note that
        /// fingerprintId comes before fieldId, so swapping the two ints still compiles.
        /// </summary>
        List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// Gets the learning fields by file.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetLearningFieldsByFile(int fileId, FieldtableType tableType);
        /// <summary>
        /// Narrows the file overload above to one field id. fileId and fieldId are both ints, so
        /// argument order matters.
        /// </summary>
        List<LearningField> GetLearningFieldsByFile(int fileId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// Gets the learning field ids.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <returns></returns>
        List<int> GetLearningFieldIds(int fieldId);

        /// <summary>
        /// Adds a profile filter to GetLearningFieldIds(fieldId); both parameters are ints, so keep
        /// fieldId first.
        /// </summary>
        List<int> GetLearningFieldIds(int fieldId, int profileId);

        /// <summary>
        /// Same shape as the profile overload but filters by supplier; it has its own name because
        /// (int, int) is already taken.
        /// </summary>
        List<int> GetLearningFieldIdsForFieldAndSupplier(int fieldId, int supplierId);

        /// <summary>
        /// Gets the learning fields by file.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType);

        /// <summary>
        /// Gets the list of not released learning fields.
        /// </summary>
        /// <returns></returns>
        List<LearningField> GetNotReleasedLearningFields();

        /// <summary>
        /// A separate variant of GetNotReleasedLearningFields with no parameters; the two differ
        /// only in the name suffix.
        /// </summary>
        List<LearningField> GetNotReleasedLearningFieldsCloud();

        /// <summary>
        /// Marks the given learning fields as released.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="active"></param>
        /// <param name="releaseId">The release id.</param>
        void ReleaseLearningFields(List<LearningField> fields, bool active, int releaseId);

        /// <summary>
        /// Deletes the given learning fields.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        void DeleteLearningFieldsByRelease(int releaseId);

        /// <summary>
        /// Sets the learning field active state.
        /// </summary>
        /// <param name="learningField">The learning field.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        void SetLearningFieldActiveState(LearningField learningField, bool active);


        /// <summary>
        /// Sets the learning fields active state.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        void SetLearningFieldsActiveState(int releaseId, FieldtableType tableType, bool active);

        /// <summary>
        /// Gets the cache field.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="usedTrainingRuleIds">The used training rule ids.</param>
        /// <returns></returns>
        CacheField GetCacheField(int fileId, int fieldId, List<int> usedTrainingRuleIds);

        /// <summary>
        /// Gets the cache field.
        /// </summary>
        /// <param name="internalId"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        CacheField GetCacheField(int internalId, FieldtableType tableType);

        /// <summary>
        /// Gets the cache fields.
        /// </summary>
        /// <returns></returns>
        List<CacheField> GetCacheFields();

        /// <summary>
        /// The "All" counterpart of GetCacheFields(), with no parameters.
        /// </summary>
        List<CacheField> GetAllCacheFields();

        /// <summary>
        /// Gets the cache fields for a given file.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <returns></returns>
        List<CacheField> GetCacheFields(int fileId);

        /// <summary>
        /// The "All" counterpart of GetCacheFields(fileId).
        /// </summary>
        List<CacheField> GetAllCacheFields(int fileId);

        /// <summary>
        /// Gets the list of not released cache fields.
        /// </summary>
        /// <returns></returns>
        List<CacheField> GetNotReleasedCacheFields();

        /// <summary>
        /// Marks the given cache fields as released
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="active">if set to <c>true</c> [active].</param>
        /// <param name="releaseId">The release id.</param>
        void ReleaseCacheFields(List<CacheField> fields, bool active, int releaseId);

        /// <summary>
        /// detetes the cache fields for the given release.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        void DeleteCacheFieldsByRelease(int releaseId);

        /// <summary>
        /// Deletes the cache field.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="fieldId">The field id.</param>
        void DeleteCacheField(int fileId, int fieldId);

        /// <summary>
        /// Deletes the fieldtable fields.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        void DeleteFieldTableFields(int fieldId);

        /// <summary>
        /// The parameter is spelled fieldid here but fieldId in GetLearningFieldIds; named
        /// arguments must follow this spelling.
        /// </summary>
        List<int> GetAllLearningFieldIds(int fieldid);

        /// <summary>
        /// gets the fieldIds for the specified learningFieldIds
        /// </summary>
        /// <param name="learningFieldIds"></param>
        /// <returns></returns>
        Dictionary<int, int> GetFieldIds(List<int> learningFieldIds);

        /// <summary>
        /// Result is keyed by int with a list of ints per key, one entry per key in the result set.
        /// An empty fingerprintIds list gives the caller nothing to group.
        /// </summary>
        Dictionary<int, List<int>> GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType);

        /// <summary>
        /// Same input as GetFingerprintAndFieldIdsForFP, but each key maps to DoctypeDataResult
        /// values instead of plain ints.
        /// </summary>
        Dictionary<int, List<DoctypeDataResult>> GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType);

        /// <summary>
        /// Gets the keyword.
        /// </summary>
        /// <param name="learningFieldId">The learning field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        string GetKeyword(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// Gets the fieldvalue.
        /// </summary>
        /// <param name="learningFieldId">The learning field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        string GetFieldvalue(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// Returns all learningfields of all profiles
        /// which have equal keyword and value- which was rated as wrong
        /// </summary>
        /// <param name="releaseId"></param>
        /// <returns></returns>
        List<LearningField> GetLearningFieldsForRelease(int releaseId);

        /// <summary>
        /// Returns all cachefields of all profiles
        /// which have equal keyword and value- which was rated as wrong
        /// </summary>
        /// <param name="releaseId"></param>
        /// <returns></returns>
        List<CacheField> GetCacheFieldsForRelease(int releaseId);

        /// <summary>
        /// Gets the learning field by file.
        /// </summary>
        /// <param name="fileId">The id of the file.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <returns></returns>
        LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// gets the learningfields for fieldId
        /// loads all learningfields that were confirmed as correct
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="fieldtableType">Type of the fieldtable.</param>
        /// <returns></returns>
        List<LearningField> GetLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType);

        /// <summary>
        /// gets the learningfields for fieldId
        /// loads all learningfields even if entry was confirmed as wrong
        ///  -> used for keyword corrections in learning tool main form
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="fieldtableType"></param>
        /// <returns></returns>
        List<LearningField> GetAllLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType);

        /// <summary>
        /// Gets the count of learning fields for the given fileId.
        /// </summary>
        /// <param name="tableType">The table type.</param>
        /// <param name="fileId">The file id.</param>
        /// <returns></returns>
        int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId);

        /// <summary>
        /// Lookup by field, file and keyword. The return is a string, so a missing value is
        /// reported by the returned string rather than an exception in this contract.
        /// </summary>
        string GetMissingFieldValue(int fieldId, int fileId, string keyword);
    }
}
