/*
 * Runs twelve SQL scripts in a fixed order. The first is named for new tables, followed by
 * recognition results, documents and views. After those come scripts named for document counts,
 * training, sender names, supplier statistics and the service queue. Success is reported once the
 * last call returns.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 0, 0, 0)]
    [VersionDescription("Training Improvements")]
    public class UpdateV_4_3_0 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_0));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // Each call finishes before the next starts, and none is wrapped in a try, so an
            // exception from one script stops all later ones and no result is returned.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_NewTables);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_RecognitionResults);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_documents);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_Views);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetCompleteDocumentCountForExternalNumber);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetDocumentCountEarlyTrainingForExternalNumber);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetDocumentCountToTrainForExternalNumber);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetDocumentsEarlyTrainingForExternalNumber);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetDocumentsToTrainForExternalNumber);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetSenderName);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetDocumentsForSupplierStatistic);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_0_GetNextServiceQueueEntry);

            // Success is set whenever all twelve calls return.
            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
