/*
 * Fills in archive full text for documents that have none. SetFullTextForDocuments fetches up to
 * maxDocuments archive IDs from the repository. For each ID it opens the document through the
 * document manager and hands the loaded document to the archive search service; load failures are
 * stored as "STORAGE-ERROR" text instead. Progress is logged and, when an event manager is
 * registered, reported as a percentage. A failing document is logged and the loop moves on.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.Learning.Data.IRepositories;
using Ninject;

namespace valreza.Learning.Core.Services
{
    public class ArchiveSearchFullTextUpdater : ServiceBase.ServiceBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArchiveSearch));

        private readonly IDocumentManager _docmngr;
        private readonly IArchiveSearch _archiveSearch;

        public ArchiveSearchFullTextUpdater(IDocumentManager docmngr)
        {
            // A missing document manager fails construction at once; the archive search service is
            // resolved here once and reused for every document.
            _docmngr = docmngr ?? throw new ArgumentNullException("docmngr");
            _archiveSearch = ServiceFactory.Get<IArchiveSearch>();
        }

        private void SetFullText(string archiveId)
        {
            try
            {
                DocumentContainer container = new DocumentContainer();

                // An archive ID that is not a GUID throws FormatException here, which reaches the
                // catch block below.
                container.Header.DocumentId = Guid.Parse(archiveId);
                container.Header.ItemizedMemberList = RelevantDocumentData.Header | RelevantDocumentData.BLOB;
                container.Header.CurrentAction = DocumentControlAction.Open;

                var cmdresult = _docmngr.OpenDocument(container, (WorkstationConfigData)null);

                // Full text is taken only from the linked document of a successful result; any
                // other outcome stores the fixed load-failed marker for this ID.
                if(cmdresult.Success && cmdresult.HasLinkedDocument)
                {
                    container = cmdresult.LinkedDocument;

                    _archiveSearch.SetFullTextForDocumentContainer(container);
                }
                else
                {
                    _archiveSearch.SetFullText(archiveId, $"STORAGE-ERROR: LOAD-FAILED");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                _archiveSearch.SetFullText(archiveId, $"STORAGE-ERROR: {ex.Message}");
                throw;
            }
        }

        public int SetFullTextForDocuments(int maxDocuments = 100)
        {
            var eventManager = Kernel.Instance.TryGet<IEventManager>();
            eventManager?.OnProgressStarts("Start Migration of Fulltext", false, true);

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var archiveIds = GetArchiveIdsWithoutFullText(maxDocuments);

            for (var i = 0; i < archiveIds.Count; i++)
            {
                try
                {
                    var archiveId = archiveIds[i];
                    SetFullText(archiveId);
                    // The percentage is truncated after each processed document, e.g. the first of
                    // 3 gives 33 and the last gives 100; a failed document reports no progress at
                    // all.
                    int percentage = (int)(((double)(i + 1) / (double)archiveIds.Count) * 100);
                    string progressTextLog = string.Format("SetFullTextForDocuments: {0} {1}% ({2}/{3}) {4} Seconds", archiveId, percentage, i + 1, archiveIds.Count, stopwatch.Elapsed.TotalSeconds);
                    _log.Info(progressTextLog);
                    eventManager?.OnReportProgress(progressTextLog, percentage);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            stopwatch.Stop();

            string progressTextLogEnd = string.Format("Finished SetFullTextForDocuments in {0} Seconds", stopwatch.Elapsed.TotalSeconds);
            eventManager?.OnProgressEnds(progressTextLogEnd);

            // Returns how many IDs were fetched, including ones that failed, not how many
            // succeeded.
            return archiveIds.Count;
        }

        private IList<string> GetArchiveIdsWithoutFullText(int maxDocuments = 0)
        {
            try
            {
                IList<string> result;

                using (var uow = CreateUnitOfWork())
                {
                    var archiveSearchRepository = RepositoryFactory.Get<IArchiveSearchRepository>(uow);
                    result = archiveSearchRepository.GetArchiveIdsWithoutFullText(maxDocuments);
                    uow.Commit();
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
