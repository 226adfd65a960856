/*
 * Declares the service contract, built on IService, for reading, counting, caching, releasing,
 * training and deleting LearningField records, and for running recognition with them on one OCR
 * page. Records are selected by fingerprint, field, file, profile or release, and many lookups
 * also take a FieldtableType. GetKeyword returns the OcrItem that GetValue takes as its first
 * argument, so keyword and value lookup can run as two steps. Recognize accepts the same inputs as
 * GetKeyword and yields a RecognitionResult in one call.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface ILearningFieldService : IService
    {
        void LoadLearningFieldCache(int supplierId);
        void ClearLearningFieldCache();
        void DeleteLearningFieldsForFingerprint(int fingerprintId, int fieldId);
        // Release
        void DeleteNotReleasedLearningFields();
        /// <summary>
        /// The caller receives the fields in fieldsToRelease through the out parameter, and C#
        /// makes every implementation assign it before a normal return, even when fingerprintIds is
        /// empty.
        /// </summary>
        void CreateNewLearningFieldRelease(int releaseId, List<int> fingerprintIds, out List<LearningField> fieldsToRelease);

        /// <summary>
        /// When only fingerprintId is given, the defaults select the Keyword table and set
        /// allLearningFields to false. The result groups lists of LearningField under int keys.
        /// </summary>
        Dictionary<int, List<LearningField>> GetLearningFieldsForRecognition(int fingerprintId, FieldtableType tableType = FieldtableType.Keyword, bool allLearningFields = false);
        /// <summary>
        /// delete field table data Loeschen (Values Cache).
        /// </summary>
        void DeleteFieldTableFields(int fieldId);

        // Learning Field
        List<LearningField> GetAllLearningFields(FieldtableType tableType);

        int GetCountOfLearningFields(FieldtableType tableType, int fieldId);
        int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId);

        /// <summary>
        /// Each Get overload in this group has a GetAll counterpart with the same parameters, so
        /// the signature does not show how the records the two return differ.
        /// </summary>
        List<LearningField> GetAllLearningFields(FieldtableType tableType, int fieldId);

        List<LearningField> GetLearningFields(FieldtableType tableType);
        List<LearningField> GetLearningFields(int fingerprintId, FieldtableType tableType);
        List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType = FieldtableType.Keyword);

        List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType);
        /// <summary>
        /// This adds fromLearningTool to the overload above. It has no default, so callers must
        /// always pass it.
        /// </summary>
        List<LearningField> GetLearningFields(int fingerprintId, int fieldId, FieldtableType tableType, bool fromLearningTool);
        List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// Only for Field learnings
        /// </summary>
        List<LearningField> GetLearningFieldsByFile(int fileId, FieldtableType tableType);
        /// <summary>
        /// This returns a single LearningField for the file and field, while the next overload,
        /// with identical parameters, returns a list.
        /// </summary>
        LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType);
        List<LearningField> GetLearningFieldsByFile(int fileId, int fieldId, FieldtableType tableType);
        List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType);

        /// <summary>
        /// Get the learning ids for training from the old fieldtable
        /// </summary>
        /// <param name="fieldId"></param>
        List<int> GetLearningFieldIds(int fieldId);
        List<int> GetLearningFieldIds(int fieldId, int profileId);

        LearningField GetLearningField(int learningFieldId, FieldtableType tableType);
        void DeactiveLearningField(LearningField learningField);
        /// <summary>
        /// This works on a whole release and table type, whereas DeactiveLearningField takes one
        /// LearningField instance.
        /// </summary>
        void DeactivateLearningFields(int releaseId, FieldtableType tableType);

        List<CacheField> GetCacheFields();
        List<CacheField> GetAllCacheFields();

        /// <summary>
        /// Gets LearningField-Attributes from database
        /// </summary>
        void GetLearningFieldData(LearningField learningField);

        void Train(KeywordCheckResult keywordCheckResult, QALevel qALevel);

        /// <returns>int: LF_ID; int: F_ID</returns>
        Dictionary<int, int> GetFieldIdsForLF(List<int> lfIds);

        void Insert(LearningField learningField);

        void Delete(LearningField learningField);

        void UpdateLearningField(LearningField learningField);

        void DeleteLearningFieldsForRelease(int releaseId);

        RecognitionResult RecognizeDoctype(SinglePageResultReader reader, Profile profile, LearningField learningField, bool enlargeCompleteImage);
        RecognitionResult Recognize(SinglePageResultReader reader, Profile profile, LearningField learningField, int clientId, bool enlargeCompleteImage);
        OcrItem GetKeyword(SinglePageResultReader reader, Profile profile, LearningField learningField, int clientId, bool enlargeCompleteImage);
        RecognitionResult GetValue(OcrItem keywordItem, SinglePageResultReader reader, LearningField learningField, int clientId);

        void DeleteTrainedDataForFieldId(int fieldId, int fileId, FieldtableType tableType, Profile profile);
        void DeleteTrainedDataForDoctype(int fileId, FieldtableType tableType, Profile profile);
        List<LearningField> GetLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType);
        List<LearningField> GetAllLearningFieldsByFieldId(int fieldId, FieldtableType fieldtableType);
        List<LearningField> GetLearningFieldsForRecognitionByFieldId(int fieldId, FieldtableType tableType, bool fromLearningTool);

        /// <summary>
        /// This takes only the two fingerprint ids, unlike MoveFingerprintIdOnTrainedLineItems in
        /// ILineItemService, which also needs a destination supplier id.
        /// </summary>
        void MoveFingerprintIdOnLearningFields(int sourceFingerprintId, int destinationFingerprintId);
        string GetMissingFieldValue(int fieldId, int fileId, string keyword);

    }
}
