using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Field, final, page and document results keyed by archive id. "Field" results and "Final"
    /// results are separate stores with parallel insert, update, delete and completion methods, so
    /// a change to one usually needs the matching change to the other.
    /// </summary>
    public interface IResultRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Batch form of SetRecognitionFieldResultCompleted; the list and single overloads below
        /// come in pairs.
        /// </summary>
        void SetRecognitionFieldResultsCompleted(List<string> archiveIds);
        /// <summary>
        /// Single-document form of the batch method above.
        /// </summary>
        void SetRecognitionFieldResultCompleted(string archiveId);
        /// <summary>
        /// Batch form of SetRecognitionResultCompleted.
        /// </summary>
        void SetRecognitionResultsCompleted(List<string> archiveIds);
        /// <summary>
        /// Single-document form of the batch method above.
        /// </summary>
        void SetRecognitionResultCompleted(string archiveId);

        /// <summary>
        /// Addresses the final result by field name; SetCompletionValuesForResult addresses by
        /// field id. setSafeByCompletion defaults to false, so the flag is only set when a caller
        /// passes true. The bool return reports whether the value was applied.
        /// </summary>
        bool SetCompletionValuesForFinalResult(string archiveId, string fieldname, CompletionValue value, bool setSafeByCompletion = false);

        /// <summary>
        /// Same as the final-result variant but keyed by field id.
        /// </summary>
        bool SetCompletionValuesForResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false);

        /// <summary>
        /// Inserts the field result.
        /// </summary>
        /// <param name="result">The result.</param>
        void InsertFieldResult(RecognitionResult result);

        /// <summary>
        /// Deletes the field results.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        void DeleteFieldResults(string archiveId);

        /// <summary>
        /// Narrower delete than DeleteFieldResults for the same archive id, limited by its name to
        /// supplier results.
        /// </summary>
        void DeleteFieldResultsForSupplier(string archiveId);

        /// <summary>
        /// Deletes by field across all archive ids, so it has a wider reach than the archive-based
        /// deletes.
        /// </summary>
        void DeleteFieldResultsForField(int fieldId);

        /// <summary>
        /// Needs the table type because learning field ids are given per FieldtableType.
        /// </summary>
        void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// Sets the final result FK field set to null
        /// </summary>
        /// <param name="fieldId">The field id</param>
        void SetFinalResultFieldNull(int fieldId);

        /// <summary>
        /// Updates the field result by id.
        /// </summary>
        /// <param name="result">The result.</param>
        void UpdateFieldResultById(RecognitionResult result);

        /// <summary>
        /// Gets the recognition field results.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        List<RecognitionResult> GetRecognitionFieldResults(string archiveId);

        /// <summary>
        /// gets the results of the given fieldId
        /// </summary>
        /// <param name="fieldId">the fieldId</param>
        /// <returns></returns>
        List<RecognitionResult> GetRecognitionFieldResults(int fieldId);

        /// <summary>
        /// Shares the int fieldId signature with GetRecognitionFieldResults(int) under another
        /// name; the two must not be confused.
        /// </summary>
        List<RecognitionResult> GetRecognitionResults(int fieldId);

        /// <summary>
        /// Inserts the final result.
        /// </summary>
        /// <param name="result">The result.</param>
        void InsertFinalResult(RecognitionResult result);

        /// <summary>
        /// Deletes the final results.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        void DeleteFinalResults(string archiveId);

        /// <summary>
        /// Third completion setter, next to the final and result variants; all three take the same
        /// CompletionValue and default flag.
        /// </summary>
        bool SetCompletionValuesForRecognitionResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false);

        /// <summary>
        /// Determines whether an recognitionresult for this fieldname exists in the database.
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        bool HasAnRecognitionResultInDatabase(string archiveId, string fieldname, int fieldId);

        /// <summary>
        /// Checks for a script result of a field. UpdateFieldResultScript writes to that same
        /// result.
        /// </summary>
        bool FieldResultScriptExists(string archiveId, int fieldId);

        /// <summary>
        /// Determines whether the field result final exists.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="fieldname">The fieldname.</param>
        /// <param name="fieldId">The field id.</param>
        /// <returns>
        ///   <c>true</c> if [the field result final exists] [the specified archive id]; otherwise, <c>false</c>.
        /// </returns>
        bool FieldResultFinalExists(string archiveId, string fieldname, int fieldId);

        /// <summary>
        /// Updates the final result.
        /// </summary>
        /// <param name="result">The result.</param>
        void UpdateFinalResult(RecognitionResult result);

        /// <summary>
        /// Updates the final result by id.
        /// </summary>
        /// <param name="result">The result.</param>
        void UpdateFinalResultById(RecognitionResult result);

        /// <summary>
        /// Gets lthe completion value.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <returns></returns>
        CompletionValue GetCompletionValueFinal(string archiveId, int fieldId);

        /// <summary>
        /// Gets the completion values.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        List<CompletionValue> GetCompletionValuesFromFinalResults(string archiveId);

        /// <summary>
        /// Sets the recognition doc results completed.
        /// </summary>
        /// <param name="archiveIds">The archive ids.</param>
        void SetRecognitionDocResultsCompleted(List<string> archiveIds);

        /// <summary>
        /// add the doc result
        /// </summary>
        /// <param name="archiveId">the documents archiveId</param>
        void SetRecognitionDocResultCompleted(string archiveId);

        /// <summary>
        /// Determines whether the page result exists.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        ///   <c>true</c> if exists, otherwise <c>false</c>.
        /// </returns>
        bool PageResultExists(RecognitionPage result);

        /// <summary>
        /// Inserts the page result into the database.
        /// </summary>
        /// <param name="result">The result.</param>
        void InsertPageResult(RecognitionPage result);

        /// <summary>
        /// Resets the DMSFingerprint ids in the PageResult table.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        void ResetDmsFingerprintIds(string archiveId);

        /// <summary>
        /// Updates the page result in the database.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="fromLearningTool"></param>
        void UpdatePageResult(RecognitionPage result, bool fromLearningTool);

        /// <summary>
        /// Deletes the page results for the given archiveId.
        /// </summary>
        /// <param name="archiveId"></param>
        void DeletePageResults(string archiveId);

        /// <summary>
        /// delete the page result for no longer existing variants
        /// </summary>
        /// <param name="fingerprintId">the variant id</param>
        void DeletePageResultsForVariant(int fingerprintId);

        /// <summary>
        /// Gets the page result for the given archive id and page.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        RecognitionPage GetPageResult(string archiveId, int page);

        /// <summary>
        /// Writes the script part of a result; FieldResultScriptExists checks whether it is there.
        /// </summary>
        void UpdateFieldResultScript(RecognitionResult result);

        /// <summary>
        /// Both fieldName and fieldId are passed, as in HasAnRecognitionResultInDatabase, so they
        /// must refer to the same field.
        /// </summary>
        RecognitionResult GetRecognitionResult(string archiveId, string fieldName, int fieldId);

        /// <summary>
        /// gets the results of the given fieldId
        /// </summary>
        /// <param name="fieldId">the fieldId</param>
        /// <returns></returns>
        List<RecognitionResult> GetFinalResults(int fieldId);

        /// <summary>
        /// get all the results between given dates for given field
        /// </summary>
        /// <param name="from">from date</param>
        /// <param name="to">to date</param>
        /// <param name="fieldName">the field name or null for all fields</param>
        /// <param name="fieldId">the field id</param>
        /// <returns>the list of results</returns>
        List<RecognitionResult> GetFinalResults(DateTime from, DateTime to, string fieldName = null, int fieldId = 0);

        /// <summary>
        /// Counts the field results for a field, while CountFinalResults counts the final results.
        /// </summary>
        int CountResults(int fieldId);

        /// <summary>
        /// Final-result counterpart of CountResults.
        /// </summary>
        int CountFinalResults(int fieldId);

        /// <summary>
        /// The table type selects which fingerprint ids are returned for the archive id.
        /// </summary>
        List<int> GetFingerprintIDs(string archiveId, FieldtableType fieldtableType);

        /// <summary>
        /// gets the min recognition date for the specified archiveId (by pageResult)
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        DateTime GetMinRecognitionDateForPageResults(string archiveId);

        /// <summary>
        /// Determines whether the page results for the given archiveId exist.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        bool PageResultsExist(string archiveId);

        /// <summary>
        /// Determines whether is learningtool doctype result for pages is filled.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        bool IsIFingerprintResultsForPageFilled(string archiveId);

        /// <summary>
        /// Inserts or updates the given learning tool doctype.
        /// </summary>
        /// <param name="learningToolDoctype">The learning tool doctype.</param>
        void InsertOrUpdateLearningToolDoctype(LearningToolDoctype learningToolDoctype);

        /// <summary>
        /// Gets the learning tool doctype.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        LearningToolDoctype GetLearningToolDoctype(string archiveId);

        /// <summary>
        /// Deletes the learning tool doctype.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        void DeleteLearningToolDoctype(string archiveId);

        /// <summary>
        /// Reverse lookup from a recognized value to an archive id. It returns a single string, so
        /// when several documents share the value, only one of them is returned.
        /// </summary>
        string GetArchiveIdByRecFieldValue(string fieldName, string recognizedValue);

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <param name="archiveId">The archiveId.</param>
        /// <returns></returns>
        List<RecognitionResult> GetFinalResults(string archiveId);

        /// <summary>
        /// Loads additional field results (format01 to format04) for the given results.
        /// </summary>
        /// <param name="results">The results.</param>
        void LoadAdditionalFieldResults(List<RecognitionResult> results);

        /// <summary>
        /// Gets the archive ids with document result older then the given start date and the given doc status.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="documentStatus">The document status.</param>
        /// <returns></returns>
        List<string> GetArchiveIdsLastChangeOlderThen(DateTime startDate, int documentStatus);

        /// <summary>
        /// Update the senderNumber in the final result
        /// </summary>
        /// <param name="archiveId">The archiveid</param>
        /// <param name="newNumber">the new number</param>
        void UpdateSenderNumber(string archiveId, string newNumber);

        /// <summary>
        /// Upsert keyed by the proposal; GetById reads it back by archive id.
        /// </summary>
        void InsertOrUpdate(SenderFreeformProposal proposal);

        /// <summary>
        /// Despite its name, the key is an archive id string and not an int id.
        /// </summary>
        SenderFreeformProposal GetById(string archiveId);

        /// <summary>
        /// Training-specific delete of field results, separate from DeleteFieldResults.
        /// </summary>
        void DeleteFieldResultsForTraining(string archiveId);

        /// <summary>
        /// Training-specific delete of results for one archive id.
        /// </summary>
        void DeleteResultsForTraining(string archiveId);

        /// <summary>
        /// Removes one field's results within one document only.
        /// </summary>
        void DeleteFieldResultsForFileAndFieldId(string archiveId, int fieldId);

        /// <summary>
        /// Stores the client as an int id, while UpdateSenderNumber takes a string.
        /// </summary>
        void UpdateClientNumber(string archiveId, int clientId);

        /// <summary>
        /// Updates the specified document identifier.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="recognisedValue">The recognised value.</param>
        void Update(string documentId, string fieldName, string recognisedValue);

        /// <summary>
        /// Updates the specified document identifier.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        /// <param name="orgaLevelFieldValues">The orga level field values.</param>
        void Update(string documentId, Dictionary<string, string> orgaLevelFieldValues);

        /// <summary>
        /// Updates the field identifier in an existing recognition result.
        /// </summary>
        /// <param name="oldFieldId">The old field identifier.</param>
        /// <param name="newFieldId">The new field identifier.</param>
        /// <param name="newFieldName">Name of the new field.</param>
        void UpdateFieldReferenceForExistingRecognitionResult(int oldFieldId, int newFieldId, string newFieldName);
    }
}
