/*
 * Walks every document and, for each trained one, moves all its training rules to the supplier its
 * archive id resolves to under the default profile. A RuleMoveHelper does the moving, progress is
 * reported through setStatus per document, and each document is handled inside its own try block,
 * so an exception is logged and the loop continues with the next document.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using Ninject;
using System;

namespace valreza.Learning.Core.Services
{
    public class MoveTrainingRulesToSenderOfFile
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MoveTrainingRulesToSenderOfFile));
        public void Run(SetStatus setStatus)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var moveHelper = new RuleMoveHelper();
            var docService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var documents = docService.GetDocuments();
            for (int index = 0; index < documents.Count; index++)
            {
                var doc = documents[index];
                // Truncated share of documents before this one, so the first document reports 0
                // and 100 is never reached inside the loop.
                var progress = (int)(index / (double)documents.Count * 100);
                setStatus("", progress);
                try
                {
                    var archiveId = doc.Id;
                    _log.InfoFormatOrConsole("Check {0} {1}/{2}={3}%", archiveId, index, documents.Count, progress);
                    // Untrained documents are passed over with only the check message logged.
                    if (docService.IsTrained(archiveId))
                    {
                        var supplier = docService.GetSupplierByArchiveId(archiveId, profile.Id);
                        // Without a supplier only an error is logged and the document's rules are
                        // not moved.
                        if (supplier != null)
                        {
                            _log.InfoFormatOrConsole("Verschiebe Regeln für " + archiveId + " und Absender " + supplier.FullName);
                            moveHelper.MoveAllRulesForFile(archiveId, supplier, profile);
                        }
                        else
                        {
                            _log.Error("Kein Absender für trainiertes Dokument " + archiveId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }
    }
}
