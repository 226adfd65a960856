using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Helpers;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DmsFingerPrints;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Common.Helper;
using valreza.Learning.Common.Caching;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories.FindUtils;
using valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Data.Repositories.Helper;
using valreza.Learning.Data.Repositories.Queries;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Fields;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Enumerations.SplitThis;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Web-backed result repository: every read and the delete are passed straight to Proxy, so
    /// results, nulls and exceptions are whatever the remote connection returns or throws. Nothing
    /// is cached or checked here.
    /// </summary>
    public class ResultRepositoryWeb : RepositoryBase, IResultRepository
    {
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
            // Removes every field result for this learning field in the table chosen by tableType;
            // the table is picked by the remote side, not here.
            Proxy.DeleteFieldResultsForLearningField(learningFieldId, tableType);
        }

        /// <summary>
        /// Gets results for archive id.
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        public List<RecognitionResult> GetResults(string archiveId)
        {
            // Returns the list produced by the remote call unchanged, with no filtering or copying
            // in this class.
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
            // The archive id and field id are forwarded as given; no lookup by field name happens
            // here.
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
            // Both fieldName and fieldId are forwarded, so the remote side decides how the two
            // identify the field.
            return Proxy.GetFinalResult(archiveId, fieldName, fieldId);
        }

        #endregion

        #endregion

        #region LearningToolDoctype

        /// <summary>
        /// Always returns null whatever archiveId is passed, so callers must handle a null doctype
        /// from this repository.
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
            // The archive id is the only key passed for the sender freeform proposal.
            return Proxy.GetSenderFreeFormProposalById(archiveId);
        }

        #region ctor
        public ResultRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) { }
        #endregion
    }
}
