/*
 * Runs one statistic pass at a time. Each call either does light housekeeping, when the statistic
 * service reports no pending run, or drives the training-recognition and supplier-statistic steps
 * in a fixed order. RunRecognition is passed as the callback to each recognition step; it builds a
 * single shared RecognitionManagerForStatistics on first use and applies dark-processing rules to
 * each recognised document. ArchiveConnection is handed to every recognition step, so the hosting
 * service assigns it during start-up before any run.
 */
using System;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Recognition.LearningSolution;
using valreza.Workflow.ArchiveLink;
using valreza.Workflow.Core;

namespace valreza.Workflow.Services.Statistic
{
    public static class StatisticServiceImpl
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(StatisticServiceImpl));
        /// <summary>
        /// Shared by Run for whole passes and by RunRecognition for the lazy creation of the
        /// recognition manager.
        /// </summary>
        static readonly object _lock = new object();
        static RecognitionManagerForStatistics _recognitionManagerForStatistics = null;

        /// <summary>
        /// Read outside the lock, so a second caller returns at once instead of queueing behind a
        /// running pass; volatile makes the running thread's write visible to that check.
        /// </summary>
        static volatile bool _running = false;
        /// <summary>
        /// MinValue makes the first idle pass perform a queue cleanup immediately.
        /// </summary>
        static DateTime _lastQueueCleanup = DateTime.MinValue;

        private static IArchiveConnection _archiveConnection;
        public static IArchiveConnection ArchiveConnection
        {
            get { return _archiveConnection; }
            set { _archiveConnection = value; }
        }

        public static void Run()
        {
            if (_running)
                return;

            lock (_lock)
            {
                try
                {
                    _running = true;

                    var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    if (!statisticService.NeedsStatisticRun())
                    {
                        // Cleanup runs at most every 15 minutes. For example, with the last
                        // cleanup at 10:00, an idle pass at 10:16 deletes queue and document
                        // entries older than 09:16 and then records 10:16.
                        if (_lastQueueCleanup.AddMinutes(15) < DateTime.Now)
                        {
                            var date = DateTime.Now.AddHours(-1);
                            statisticService.DeleteQueueAndDocumentEntriesOlderThenDate(date);
                            GarbageCollectorHelper.Collect();
                            _lastQueueCleanup = DateTime.Now;
                        }

                        // The memory check and the refresh of invalid results run on every idle
                        // pass, not only after a cleanup.
                        CheckMaxUsageOfRAM.CheckForMemoryUsage();
                        statisticService.RefreshInvalidStatisticResults();
                        return;
                    }

                    // Processed and unprocessed documents are each recognised and then followed by
                    // their supplier statistic; the two fault classes get recognition only.
                    statisticService.RunTrainingRecognition(RunRecognition, _archiveConnection, ActionType.ProcessedDocuments);
                    statisticService.RunSupplierStatistic(ActionType.ProcessedDocumentSuppliers);
                    statisticService.RunTrainingRecognition(RunRecognition, _archiveConnection, ActionType.UnprocessedDocuments);
                    statisticService.RunSupplierStatistic(ActionType.UnprocessedDocumentSuppliers);
                    statisticService.RunTrainingRecognition(RunRecognition, _archiveConnection, ActionType.FaultProcessedDocuments);
                    statisticService.RunTrainingRecognition(RunRecognition, _archiveConnection, ActionType.FaultUnprocessedDocuments);
                }
                finally
                {
                    // Cleared in finally, so an exception from any step does not leave later calls
                    // returning early forever.
                    _running = false;
                }
            }
        }

        static RecognitionDocument RunRecognition(int clientId, string archiveId, int profileId, string externalSenderNumber,
            IArchiveConnection archiveConnection, AddressType addressType, StatisticServiceQueueDocument document)
        {
            lock (_lock)
            {
                // The manager is created once and reused. The field is assigned only after
                // Initialize succeeds, so a half-initialised instance is never stored.
                if (_recognitionManagerForStatistics == null)
                {
                    try
                    {
                        _log.InfoFormat("Create: RecognitionManagerForStatistics");
                        var tmp = new RecognitionManagerForStatistics();
                        tmp.Initialize(ManagerMode.Statistics);
                        _log.InfoFormat("Created: RecognitionManagerForStatistics");
                        _recognitionManagerForStatistics = tmp;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        _recognitionManagerForStatistics = null; //sicherheithalber versuchen wir beim nächsten mal nochmal
                        throw;
                    }
                }
            }

            // Recognition itself runs outside the lock, so only the creation of the manager is
            // serialised.
            var recognitionDocument = _recognitionManagerForStatistics.Recognize(clientId, archiveId, profileId, externalSenderNumber, archiveConnection, addressType, document);

            if (recognitionDocument != null)
            {
                // A failure in the dark-processing rules is logged and swallowed, so the
                // recognised document is still returned to the caller.
                try
                {
                    // The rules run only when the container is the concrete DocumentContainer; any
                    // other implementation skips them.
                    DocumentContainer documentContainer = recognitionDocument.DocumentContainer as DocumentContainer;
                    if (documentContainer != null)
                    {
                        DarkProcessingHelper.RunDarkProcessingRules(profileId, recognitionDocument, documentContainer);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            return recognitionDocument;
        }
    }
}
