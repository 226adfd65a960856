/*
 * Serves recognition results, final results, completion values and sender freeform proposals for
 * an archive id by passing each request unchanged to Proxy and returning its answer, so the class
 * holds no result data of its own. Proxy is used here but not declared in this class. The
 * constructor hands the unit of work to RepositoryBase, and the only other state is a static
 * logger that no method here writes to. Arguments are not checked or changed before the call, so
 * null or unknown archive ids, field ids, field names and table types reach Proxy as given.
 * Whatever Proxy returns or throws reaches the caller directly. GetLearningToolDoctype returns
 * null without any call, and the remaining interface members throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Common;
using valreza.Learning.Data.IRepositories;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Implements IResultRepository on top of RepositoryBase. Only the five members that forward to
    /// Proxy do real work: two field-result members, the final completion value, the final result,
    /// and the sender freeform proposal lookup.
    /// </summary>
    public class ResultRepositoryWeb : RepositoryBase, IResultRepository
    {
        /// <summary>
        /// Static and readonly, so one logger, created with this class's type, is shared by every
        /// instance and set once when the type is initialised.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ResultRepositoryWeb));

        #region CRUD

        #region FieldResult fieldpositions

        /// <summary>
        /// Deletes all fieldresults for the field id in the respective results table.
        /// </summary>
        /// <param name="learningFieldId"></param>
        /// <param name="tableType"></param>
        public void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType)
        {
            // The whole deletion happens in Proxy. The table type decides which results table is
            // affected, and nothing here confirms that rows were removed or reports how many.
            Proxy.DeleteFieldResultsForLearningField(learningFieldId, tableType);
        }

        /// <summary>
        /// Gets results for archive id.
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        public List<RecognitionResult> GetResults(string archiveId)
        {
            // The list is Proxy's result, returned as is. Whether an unknown archive id yields an
            // empty list or something else is decided by Proxy, not here.
            return Proxy.GetRecognitionResults(archiveId);
        }

        #endregion

        #region final results fieldpositions

        /// <summary>
        /// get the completion value 
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public CompletionValue GetCompletionValueFinal(string archiveId, int fieldId)
        {
            // Both keys pass through unchanged. The archive id picks the document, and the field
            // id picks the field whose final completion value is read.
            return Proxy.GetCompletionValueFinal(archiveId, fieldId);
        }

        #endregion

        #region results page and doctype, completion page and picture

        /// <summary>
        /// Get the final result of an archive for a field name and field id
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public RecognitionResult GetFinalResult(string archiveId, string fieldName, int fieldId)
        {
            // Field name and field id are both sent, so Proxy receives the full key of the final
            // result rather than one value derived from the other.
            return Proxy.GetFinalResult(archiveId, fieldName, fieldId);
        }

        #endregion

        #endregion

        #region LearningToolDoctype

        /// <summary>
        /// Returns null for every archive id without reaching Proxy, so the argument is ignored and
        /// callers always get null from this method.
        /// </summary>
        public LearningToolDoctype GetLearningToolDoctype(string archiveId)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// get a sender freeform proposal by archive id
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        public SenderFreeformProposal GetById(string archiveId)
        {
            // The archive id is the only key, and the proposal object Proxy returns is handed back
            // without any check.
            return Proxy.GetSenderFreeFormProposalById(archiveId);
        }

        #region ctor
        /// <summary>
        /// The unit of work is only passed to RepositoryBase. This class keeps no field of its own
        /// for it.
        /// </summary>
        public ResultRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) { }
        #endregion

        /// <summary>
        /// From here to the end of the class, each member throws NotImplementedException on every
        /// call. A caller reaching them through IResultRepository gets that exception and no value,
        /// count or side effect.
        /// </summary>
        public int CountFinalResults(int fieldId)
        {
            throw new NotImplementedException();
        }

        public int CountResults(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldResultsForField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldResultsForFileAndFieldId(string archiveId, int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldResultsForSupplier(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFieldResultsForTraining(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFinalResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteLearningToolDoctype(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeletePageResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeletePageResultsForVariant(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public void DeleteResultsForTraining(string archiveId)
        {
            throw new NotImplementedException();
        }

        public bool FieldResultFinalExists(string archiveId, string fieldname, int fieldId)
        {
            throw new NotImplementedException();
        }

        public bool FieldResultScriptExists(string archiveId, int fieldId)
        {
            throw new NotImplementedException();
        }

        public string GetArchiveIdByRecFieldValue(string fieldName, string recognizedValue)
        {
            throw new NotImplementedException();
        }

        public List<string> GetArchiveIdsLastChangeOlderThen(DateTime startDate, int documentStatus)
        {
            throw new NotImplementedException();
        }

        public List<CompletionValue> GetCompletionValuesFromFinalResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Three GetFinalResults overloads differ only in their key: a date range plus field name
        /// and id, a field id alone, or an archive id. Overload resolution picks one by argument
        /// types, and all three throw.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(DateTime from, DateTime to, string fieldName, int fieldId)
        {
            throw new NotImplementedException();
        }

        public List<RecognitionResult> GetFinalResults(int fieldId)
        {
            throw new NotImplementedException();
        }

        public List<RecognitionResult> GetFinalResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public List<int> GetFingerprintIDs(string archiveId, FieldtableType fieldtableType)
        {
            throw new NotImplementedException();
        }

        public DateTime GetMinRecognitionDateForPageResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public RecognitionPage GetPageResult(string archiveId, int page)
        {
            throw new NotImplementedException();
        }

        public List<RecognitionResult> GetRecognitionFieldResults(int fieldId)
        {
            throw new NotImplementedException();
        }

        public List<RecognitionResult> GetRecognitionFieldResults(string archiveId)
        {
            throw new NotImplementedException();
        }

        public RecognitionResult GetRecognitionResult(string archiveId, string fieldName, int fieldId)
        {
            throw new NotImplementedException();
        }

        public List<RecognitionResult> GetRecognitionResults(int fieldId)
        {
            throw new NotImplementedException();
        }

        public bool HasAnRecognitionResultInDatabase(string archiveId, string fieldname, int fieldId)
        {
            throw new NotImplementedException();
        }

        public void InsertFieldResult(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void InsertFinalResult(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void InsertOrUpdate(SenderFreeformProposal proposal)
        {
            throw new NotImplementedException();
        }

        public void InsertOrUpdateLearningToolDoctype(LearningToolDoctype learningToolDoctype)
        {
            throw new NotImplementedException();
        }

        public void InsertPageResult(RecognitionPage result)
        {
            throw new NotImplementedException();
        }

        public bool IsIFingerprintResultsForPageFilled(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void LoadAdditionalFieldResults(List<RecognitionResult> results)
        {
            throw new NotImplementedException();
        }

        public bool PageResultExists(RecognitionPage result)
        {
            throw new NotImplementedException();
        }

        public bool PageResultsExist(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void ResetDmsFingerprintIds(string archiveId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// setSafeByCompletion defaults to false, so callers that leave it out pass false. The same
        /// default appears on the two SetCompletionValues methods below.
        /// </summary>
        public bool SetCompletionValuesForFinalResult(string archiveId, string fieldname, CompletionValue value, bool setSafeByCompletion = false)
        {
            throw new NotImplementedException();
        }

        public bool SetCompletionValuesForRecognitionResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false)
        {
            throw new NotImplementedException();
        }

        public bool SetCompletionValuesForResult(string archiveId, int fieldId, CompletionValue value, bool setSafeByCompletion = false)
        {
            throw new NotImplementedException();
        }

        public void SetFinalResultFieldNull(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionDocResultCompleted(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionDocResultsCompleted(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionFieldResultCompleted(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionFieldResultsCompleted(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionResultCompleted(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void SetRecognitionResultsCompleted(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Update is overloaded on a dictionary of field values versus a single field name and
        /// value. The argument types select the overload at compile time.
        /// </summary>
        public void Update(string documentId, Dictionary<string, string> orgaLevelFieldValues)
        {
            throw new NotImplementedException();
        }

        public void Update(string documentId, string fieldName, string recognisedValue)
        {
            throw new NotImplementedException();
        }

        public void UpdateClientNumber(string archiveId, int clientId)
        {
            throw new NotImplementedException();
        }

        public void UpdateFieldReferenceForExistingRecognitionResult(int oldFieldId, int newFieldId, string newFieldName)
        {
            throw new NotImplementedException();
        }

        public void UpdateFieldResultById(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void UpdateFieldResultScript(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void UpdateFinalResult(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void UpdateFinalResultById(RecognitionResult result)
        {
            throw new NotImplementedException();
        }

        public void UpdatePageResult(RecognitionPage result, bool fromLearningTool)
        {
            throw new NotImplementedException();
        }

        public void UpdateSenderNumber(string archiveId, string newNumber)
        {
            throw new NotImplementedException();
        }
    }
}
