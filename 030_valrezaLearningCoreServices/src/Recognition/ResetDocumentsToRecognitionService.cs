/*
 * Decides when documents are due for another factual check. A profile's FactualCheckSettings holds
 * a list of time spans, and a document is due once its age has passed a span that lies at or after
 * the offset of its last recorded check. ResetDocuments scans documents in Matching state whose
 * next step is Recognition and sets due ones to Wait. ShouldDocumentWaitInRecognition decides
 * whether a document now in recognition must wait. Last-check times are read and written through
 * the time tracing repository, with a fresh unit of work per call, and everything is skipped when
 * settings are missing or multiple checks are disabled.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.Services.Recognition
{
    public class ResetDocumentsToRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, IResetDocumentsToRecognitionService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ResetDocumentsToRecognitionService));

        private readonly IProfileService _profileService;
        private readonly IDocumentService _documentService;

        public ResetDocumentsToRecognitionService(IProfileService profileService,
            IDocumentService documentService)
        {
            _profileService = profileService ?? throw new ArgumentNullException(nameof(profileService));
            _documentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
        }

        public void ResetDocuments()
        {
            // The default profile's settings apply to every scanned document.
            var profile = _profileService.GetDefaultProfile();
            var factualCheckSettings = profile.FactualCheckSettings;
            if (factualCheckSettings == null) return;

            var timeSpansEnabled = factualCheckSettings.MultipleFactualChecksEnabled;
            if (!timeSpansEnabled)
            {
                return;
            }

            var documents = _documentService.GetDocumentsByStateAndNextStep((int) DocumentStatus.Matching, ProcessingStepConstants.Recognition);
            foreach (var document in documents)
            {
                var currentFactualCheckTimeSpanSetting = GetCurrentFactualCheckTimeSpanSetting(factualCheckSettings, document);
                if (currentFactualCheckTimeSpanSetting != null)
                {
                    // Documents that are not yet due keep their current status.
                    _documentService.SetStatus(document.Id, DocumentStatus.Wait);
                }
            }
        }

        public FactualCheckTimeSpanSetting GetCurrentFactualCheckTimeSpanSetting(
            FactualCheckSettings factualCheckSettings, DateTime documentCreationTime, string archiveId)
        {

            var lastCheck = GetLastFactualCheckForDocument(archiveId);

            return GetCurrentFactualCheckTimeSpanSetting(factualCheckSettings, documentCreationTime, lastCheck,
                DateTime.Now);
        }

        private FactualCheckTimeSpanSetting GetCurrentFactualCheckTimeSpanSetting(FactualCheckSettings factualCheckSettings, Document document)
        {
            // The document's Id is passed where the other overload passes an archive id.
            var lastCheck = GetLastFactualCheckForDocument(document.Id);

            return GetCurrentFactualCheckTimeSpanSetting(factualCheckSettings, document.CreationTime, lastCheck, DateTime.Now);
        }

        public FactualCheckTimeSpanSetting GetCurrentFactualCheckTimeSpanSetting(
            FactualCheckSettings factualCheckSettings, DateTime documentCreationTime, DateTime? lastCheck, DateTime now)
        {
            // With no recorded check, the offset below is zero, so the smallest span shorter than
            // the document's age is chosen.
            var lastCheckTime = lastCheck ?? documentCreationTime;
            var lastCheckTimeSpan = lastCheckTime - documentCreationTime;
            var documentAge = now - documentCreationTime;

            // Example with spans 1h, 4h and 24h, a last check 1.5h after creation and an age of
            // 5h: 1h fails because 1.5h > 1h, 4h passes because 1.5h <= 4h < 5h, so 4h is
            // returned. At an age of 3h no span passes and null means not due.
            return factualCheckSettings.TimeSpanSettings.OrderBy(setting =>
                    setting.TimeSpan)
                .FirstOrDefault(setting =>
                    lastCheckTimeSpan <= setting.TimeSpan && setting.TimeSpan < documentAge);
        }

        public DateTime? GetLastFactualCheckForDocument(string archiveId)
        {
            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IFactualCheckTimeTracingRepository>(uow);
                return repo.GetLastFactualCheckForDocument(archiveId);
            }
        }

        /// <summary>
        /// Inserts a tracing row the first time an archive id is seen and updates it afterwards,
        /// inside one unit of work.
        /// </summary>
        public void SetFactualCheckTimeTracing(string archiveId)
        {
            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IFactualCheckTimeTracingRepository>(uow);
                if (repo.GetLastFactualCheckForDocument(archiveId) == null)
                {
                    repo.InsertFactualCheckTimeTracing(archiveId);
                    return;
                }

                repo.UpdateFactualCheckTimeTracing(archiveId);
            }
        }

        public bool ShouldDocumentWaitInRecognition(Profile profile, RecognitionDocument document)
        {
            return ShouldDocumentWaitInRecognition(profile, document, DateTime.Now);
        }

        public bool ShouldDocumentWaitInRecognition(Profile profile, RecognitionDocument document, DateTime now)
        {
            var factualCheckSettings = profile.FactualCheckSettings;

            if (factualCheckSettings == null)
            {
                return false;
            }

            var timeSpansEnabled = factualCheckSettings.MultipleFactualChecksEnabled;

            if (!timeSpansEnabled)
            {
                return false;
            }

            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IFactualCheckTimeTracingRepository>(uow);
                var lastCheck = repo.GetLastFactualCheckForDocument(document.ArchiveId);
                // Committed before the null check, so the read is closed out on both paths.
                uow.Commit();
                // Without a stored last check the document never waits; the gap is only logged.
                if (lastCheck == null)
                {
                    Log.WarnFormat("Für die Ausführung mehrerer Abgleiche wurde das Datum der letzten Ausführung nicht gespeichert. (ID: {0})", document.ArchiveId);
                    return false;
                }
            }

            var documentContainer = (DocumentContainer) document.DocumentContainer;
            // Only documents whose DocumentIssue contains "ERP" can be held back.
            if (!documentContainer.DocumentIssue.Contains("ERP"))
            {
                return false;
            }

            // Only the largest configured span matters here; an empty list means no waiting.
            var timeSpanSetting = profile.FactualCheckSettings.TimeSpanSettings
                .OrderByDescending(setting =>
                    setting.TimeSpan)
                .FirstOrDefault();
            if (timeSpanSetting == null)
            {
                return false;
            }

            var creationDate = document.CreationDate;
            // Example: with a largest span of 24h, a document created 20 hours ago is on or after
            // now minus 24h and waits, while one created 30 hours ago does not.
            var adjustedNow = now.Subtract(timeSpanSetting.TimeSpan);

            return creationDate >= adjustedNow;
        }
    }
}
