/*
 * Declares the recognition result store, which extends IService. It covers field, page and final
 * results, statistic tables, completion values, learning-tool doctypes and sender proposals,
 * mostly keyed by archive id or field id. Results can be deleted at several scopes, written one
 * record at a time, and read back by archive, field, date range or message id. The service also
 * sets or resets a document's doctype, client number and sender number, and marks documents
 * completed.
 */
using System;
using valreza.AF.Core.Services;using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IResultService : IService
    {
        /// <summary>
        /// Scoped by a learning field id plus a FieldtableType, whereas the next two delete by
        /// plain field id, the second narrowed to one archive id.
        /// </summary>
        void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType);
        void DeleteFieldResultsForField(int fieldId);
        void DeleteFieldResultsForFileAndFieldId(string archiveId, int fieldId);
        void SetFinalResultFieldNull(int fieldId);

        RecognitionResult GetRecognitionResult(string archiveId, string fieldName, int fieldId);
        /// <summary>
        /// Unlike the other SetCompletionValues overload, this one also takes profile and client
        /// ids and lets setSafeByCompletion default to false; the other overload requires the flag.
        /// </summary>
        void SetCompletionValues(string archiveId, Dictionary<string, CompletionValue> values, int profileId, int clientId, bool setSafeByCompletion = false);
        /// <summary>
        /// SetCompleted accepts either a list of archive ids or a single archive id.
        /// </summary>
        void SetCompleted(List<string> archiveIds);
        void SetCompleted(string archiveId);
        void SetCompletionValues(string archiveId, Dictionary<string, CompletionValue> values, bool setSafeByCompletion);
        void InsertStatisticTableData(List<RecognitionPage> pages, bool fromLearningTool, RecognitionDocument document);
        void InsertScriptStatisticTableData(List<RecognitionResult> results, string archiveId, List<int> profileFieldIds);

        /// <summary>
        /// Besides the found results, this takes a separate missingResults list, the profile field
        /// ids and an inTrainingMode flag.
        /// </summary>
        void InsertFinalStatisticTableData(List<RecognitionResult> results, String archiveId, List<RecognitionResult> missingResults, List<int> profileFieldIds, bool inTrainingMode);

        /// <summary>
        /// DeleteFieldResults, DeletePageResults and DeleteFinalResults each take one archive id,
        /// whereas DeletePageResultsForVariant takes a fingerprint id.
        /// </summary>
        void DeleteFieldResults(string archiveId);
        void DeletePageResults(string archiveId);
        void DeletePageResultsForVariant(int fingerprintId);
        void DeleteFinalResults(string archiveId);
        void InsertRecognitionFieldResult(RecognitionResult result);
        void InsertRecognitionPageResult(RecognitionPage result);
        List<RecognitionResult> GetRecognitionFieldResults(string archiveId);
        CompletionValue GetCompletionValueFromFinalResults(string archiveId, int fieldId);
        List<CompletionValue> GetCompletionValuesFromFinalResults(string archiveId);

        RecognitionPage GetPageResult(String archiveId, int page);
        void ResetDmsFingerprintIds(String archiveId);

        /// <summary>
        /// GetFinalResults has four overloads: a date range with field name and id, a date range
        /// alone, a message id, and a field id.
        /// </summary>
        List<RecognitionResult> GetFinalResults(DateTime from, DateTime to, string fieldName, int fieldId);
        void UpdatePageResult(RecognitionPage pageResult, bool fromLearningTool);
        List<int> GetFingerprintIDs(string archiveId, FieldtableType tableType);
        DateTime GetMinRecognitionDateForPageResults(string archiveId);
        bool PageResultsExist(string archiveId);

        bool IsIFingerprintResultsForPageFilled(string archiveId);

        LearningToolDoctype GetLearningToolDoctype(string archiveId);
        void InsertOrUpdateLearningToolDoctype(LearningToolDoctype learningToolDoctype);
        List<string> GetArchiveIdsLastChangeOlderThen(DateTime startDate, int documentStatus);
        void DeleteLearningToolDoctype(string archiveId);

        string GetArchiveIdByRecFieldValue(string fieldName, string value);

        List<RecognitionResult> GetFinalResults(DateTime from, DateTime to);

        List<RecognitionResult> GetFinalResults(string messageId);

        void LoadAdditionalFieldResults(List<RecognitionResult> results);

        List<RecognitionResult> GetRecognitionResults(int fieldId);

        /// <summary>
        /// Same name as the archive-id overload above, but this one selects by integer field id.
        /// </summary>
        List<RecognitionResult> GetRecognitionFieldResults(int fieldId);

        int CountResults(int fieldId);

        int CountFinalResults(int fieldId);

        void UpdateFieldResultById(RecognitionResult recognitionFieldResult);
        void UpdateFinalResultById(RecognitionResult recognitionResult);

        List<RecognitionResult> GetFinalResults(int fieldId);

        void UpdateSenderNumber(string archiveId, string newNumber);

        void InsertOrUpdate(SenderFreeformProposal proposal);

        SenderFreeformProposal GetById(string archiveId);

        void InsertFinalResult(RecognitionResult finalResult);

        void UpdateFinalResult(RecognitionResult finalResult);

        void DeleteFieldResultsForTraining(string archiveId);

        void DeleteResultsForTraining(string archiveId);

        void SetDoctype(string archiveId,
            int doctypeId, 
            bool selectedByUser);

        void ResetDoctype(string archiveId);

        void UpdateClientNumber(string archiveId, int clientId);

        void RefreshByScriptResults(RecognitionDocument currentDocument);
        /// <summary>
        /// The Dictionary overload of Update is marked Obsolete with error set to true, so any call
        /// to it fails to compile and updates must go through this one, one field name and value at
        /// a time.
        /// </summary>
        void Update(string documentId, string fieldName, string recognisedValue);



        /// <summary>
        /// Is not correctly implemented.
        /// </summary>
        [Obsolete("Ist nicht korrekt implementiert.", true)]
        void Update(string documentId, Dictionary<string, string> companyOrganisationvalreZaFieldValues);

        /// <summary>
        /// Takes the old and new field ids together with the new field name, so the id and the name
        /// of the field reference change in one call.
        /// </summary>
        void UpdateFieldReferenceForExistingRecognitionResult(int oldFieldId, int newFieldId, string newFieldName);
    }
}
