/*
 * Manages the statistic queue for suppliers and sender groups, and builds the per-supplier
 * statistic results. The enqueue methods create a StatisticServiceQueue row, plus one
 * StatisticServiceQueueDocument row per archive id for training recognition, and then raise an
 * EventManager event carrying the new queue id. RunSupplierStatistic takes the next queue entry
 * for an action type and, for trigger-style entries, builds a StatisticMonitorResult. That path
 * goes through CreateStatisticMonitorResults, GetAddressType, FillAndUpdateStatisticMonitorResult
 * and RefreshQuotaAndCounters, which resolve or create the supplier and compute quotas, counters
 * and thresholds before saving the result. Each public method opens its own unit of work, and
 * IsInIdleMode is shared across successive RunSupplierStatistic polls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using Ninject;

namespace valreza.Learning.Core.Services
{
    public partial class StatisticService : valreza.Learning.Core.ServiceBase.ServiceBase, valreza.Learning.Core.IServices.IStatisticService, valreza.AF.Core.Services.IService
    {
        /// <summary>
        /// Re-queues training recognition for one supplier. The profile's training file cap limits
        /// how many files GetFilesToTrain returns. Sender groups are queued under
        /// Client.NonClientId with SenderGroupTraining, and other suppliers are queued under the
        /// given client with SupplierAddressTraining. Nothing is queued when the SupplierRefId
        /// field is not found, but the unit of work is still committed.
        /// </summary>
        public void RerunStatisticAndTrainingRecognitionForSupplier(Supplier supplier, int clientId, int profileId)
            {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                var profile = profileService.GetById(profileId);
                // 20 is passed as the fallback for the profile's training file count setting; the
                // same cap is applied again in RefreshQuotaAndCounters.
                var trainFileCountMax =
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_TRAINING, 20);
                var fieldService = ServiceFactory.Get<IFieldService>(uow);
                var supplierRefField = fieldService.GetFieldByInternalName("SupplierRefId");
                if (supplierRefField != null)
                {
                    var filesToRecognize = GetFilesToTrain(supplier, clientId, profileId, trainFileCountMax);
                    // Only archive ids go to the queue;
                    // InsertStatisticQueueEntryForTrainingRecognition removes duplicates and opens
                    // its own unit of work for the insert.
                    var filesToRecognizeArchIds = filesToRecognize.Select(datafile => datafile.ArchiveId).ToList();

                    if (supplier.IsSenderGroup)
                    {
                        InsertStatisticQueueEntryForTrainingRecognition(filesToRecognizeArchIds,
                            supplier.CustomerSupplierNumber, Client.NonClientId, profileId, ActionType.SenderGroupTraining);
                        }
                    else
                    {
                        InsertStatisticQueueEntryForTrainingRecognition(filesToRecognizeArchIds,
                            supplier.CustomerSupplierNumber, clientId, profileId, ActionType.SupplierAddressTraining);
                    }
                }
                uow.Commit();
            }
        }

        /// <summary>
        /// Handles a finished recognition: null documents and documents whose mode is not Complete
        /// are ignored entirely. For a Complete document with a client id of at least 1, a
        /// sender-group result takes precedence over the supplier reference. In every Complete
        /// case, the document is then flagged as available for training.
        /// </summary>
        public void InsertStatisticQueueEntryFromRecognition(RecognitionDocument document)
        {
            if (document != null && document.Mode == ManagerMode.Complete)
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
                {
                    // A document with ClientId 0 or below queues nothing, but it still reaches
                    // UpdateAvailableForTraining below.
                    if (document.ClientId >= 1)
                    {
                        var fieldService = ServiceFactory.Get<IFieldService>(uow);
                        var supplierRefField = fieldService.GetFieldByInternalName("SupplierRefId");
                        var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
                        var senderGroupIsStatistic = false;
                        if (senderGroupField != null)
                        {
                            var senderGroupResult = document.GetFinalResult(senderGroupField);
                            // The as-cast gives null when the final value is not a row, for
                            // example plain text, so such a document falls through to the
                            // supplier-reference path instead.
                            var rowValueResult = senderGroupResult?.InternalValue as IValueRow;
                            if (rowValueResult != null)
                            {
                                    // A sender-group training entry uses the row's Key as its name
                                    // and NonClientId instead of the document's client.
                                    InsertStatisticQueueEntryForTrainingRecognition(
                                        new List<string>() { document.ArchiveId },
                                    rowValueResult.Key, Client.NonClientId, document.ProfileId, ActionType.SenderGroupTraining);
                                senderGroupIsStatistic = true;
                            }
                        }

                            // The flag set above keeps one document from being queued both as
                            // sender-group training and as supplier-address training.
                            if (supplierRefField != null && !senderGroupIsStatistic)
                        {
                            var finalResult = document.GetFinalResult(supplierRefField);
                            // An empty or missing SupplierRefId result produces no queue entry.
                            if (!string.IsNullOrEmpty(finalResult?.Text))
                            {
                                    InsertStatisticQueueEntryForTrainingRecognition(new List<string>() { document.ArchiveId },
                                    finalResult.Text, document.ClientId, document.ProfileId, ActionType.SupplierAddressTraining);
                            }
                        }
                    }
                    var documentService = ServiceFactory.Get<IDocumentService>(uow);
                    documentService.UpdateAvailableForTraining(document.ArchiveId, true);

                    uow.Commit();
                }
            }
        }

        /// <summary>
        /// Non-transactional wrapper around the early-training enqueue;
        /// InsertStatisticServiceQueueForSupplierStatistic runs the same helper with the default
        /// unit of work type.
        /// </summary>
        public void InsertStatisticServiceQueueForEarlyTraining(string supplierNumber, int clientId, int profileId, ActionType actionType)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                    RunSupplierStatisticForEarlyTraining(uow, supplierNumber, clientId, profileId, actionType);
                uow.Commit();
            }
        }

        /// <summary>
        /// Inserts a queue row with status Preparing before looking up the supplier, then raises
        /// OnSupplierStatisticStarted with that row's id. If the supplier cannot be found, the
        /// error is logged and no event fires, but the inserted row is still committed by the
        /// caller.
        /// </summary>
        private void RunSupplierStatisticForEarlyTraining(IUnitOfWork uow, string supplierNumber, int clientId, int profileId, ActionType actionType)
        {
            var statisticRepo = RepositoryFactory.Get<IStatisticRepository>(uow);
            var queueItem = new StatisticServiceQueue()
            {
                ActionType = actionType,
                ActionName = supplierNumber,
                ClientId = clientId,
                Date = DateTime.Now,
                Status = Status.Preparing,
                StationId = Guid.NewGuid(),
                ProfileId = profileId,
            };
            // queueItem.Id is read after this insert and passed on with the event below.
            statisticRepo.InsertStatisticServiceQueue(queueItem);
            var eventManager = EventManager;
            var supplierService = ServiceFactory.Get<ISupplierService>(uow);
            AddressType addressType = AddressType.CustomerAddress;
            // Sender-group action types look the number up as a sender group; all other action
            // types look it up as a customer address.
            if (actionType.IsSenderGroup())
            {
                addressType = AddressType.SenderGroup;
            }
            var supplier = supplierService.TryGetSupplier(supplierNumber, profileId, clientId, addressType);
            if (supplier == null)
            {
                _log.ErrorFormat("Supplier {0} does not exist!", supplierNumber);
                return;
            }
            // A supplier found as a customer address can itself be a sender group; in that case
            // the event reports the SenderGroup address type.
            if (supplier.IsSenderGroup)
            {
                addressType = AddressType.SenderGroup;
            }
            eventManager.OnSupplierStatisticStarted(null, supplier, clientId, addressType, queueItem.Id);
        }

        /// <summary>
        /// Read-only lookup of the queue entry for a supplier id. Ids of 0 or below are rejected
        /// before any database access. Any failure is logged and rethrown, and the unit of work is
        /// disposed without a commit.
        /// </summary>
        public StatisticServiceQueue GetStatisticServiceQueueForSupplier(int supplierId)
        {
            if (supplierId <= 0)
            {
                throw new InvalidEnumArgumentException();
            }
            try
            {
                StatisticServiceQueue statisticServiceQueue;
                using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
                {
                    var statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);
                    statisticServiceQueue = statisticRepository.GetStatisticServiceQueueForSupplier(supplierId);
                }
                return statisticServiceQueue;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same steps as InsertStatisticServiceQueueForEarlyTraining, but CreateUnitOfWork is
        /// called without an explicit type.
        /// </summary>
        public void InsertStatisticServiceQueueForSupplierStatistic(string supplierNumber, int clientId, int profileId, ActionType actionType)
        {
            using (var uow = CreateUnitOfWork())
            {
                RunSupplierStatisticForEarlyTraining(uow, supplierNumber, clientId, profileId, actionType);
                uow.Commit();
            }
        }

        /// <summary>
        /// Writes one queue head and one document row per distinct archive id, all Unprocessed. It
        /// then moves the head to Preparing and raises OnTrainingRecognitionStarted with the queue
        /// id, the resolved supplier and an address type.
        /// </summary>
        public void InsertStatisticQueueEntryForTrainingRecognition(List<string> archiveIds, string customerSupplierNumber,
            int clientId, int profileId, ActionType actionType)
        {
            // Removes duplicate ids, for example ["A","B","A"] becomes ["A","B"], so each archive
            // id gets at most one queue document row.
            archiveIds = archiveIds.Distinct().ToList();
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                var statisticRepo = RepositoryFactory.Get<IStatisticRepository>(uow);
                var queueItem = new StatisticServiceQueue()
                {
                    ActionType = actionType,
                    ActionName = customerSupplierNumber,
                    ClientId = clientId,
                    Date = DateTime.Now,
                    Status = Status.Unprocessed,
                    StationId = Guid.NewGuid(),
                    ProfileId = profileId,
                };
                statisticRepo.InsertStatisticServiceQueue(queueItem);
                foreach (var archiveId in archiveIds)
                {
                    var queueDocumentItem = new StatisticServiceQueueDocument();
                    queueDocumentItem.ArchiveId = archiveId;
                    // Each document row is linked to the head through the id assigned by the
                    // insert at 205.
                    queueDocumentItem.StatisticQueueId = queueItem.Id;
                    queueDocumentItem.Status = Status.Unprocessed;
                    statisticRepo.InsertStatisticServiceQueueDocument(queueDocumentItem);
                }
                // The head moves to Preparing only after all of its document rows exist.
                queueItem.Status = Status.Preparing;
                statisticRepo.UpdateStatisticServiceQueue(queueItem);
                var eventManager = EventManager;
                if (!String.IsNullOrEmpty(customerSupplierNumber))
                {
                    // This supplier service is obtained without passing uow, unlike the other
                    // factory calls in this method.
                    var supplierService = ServiceFactory.Get<ISupplierService>();
                    var supplier = supplierService.TryGetSupplier(customerSupplierNumber, profileId, clientId, AddressType.CustomerAddress);
                    // When no customer-address supplier matches, a sender-group lookup is tried;
                    // an exception from that lookup is logged and swallowed, leaving supplier
                    // null.
                    if (supplier == null)
                    {
                        try
                        {
                            supplier = supplierService.TryGetSupplier(customerSupplierNumber, profileId, clientId, AddressType.SenderGroup);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    // CustomerAddress is reported only for a found supplier that is not a sender
                    // group. A null supplier also takes the else branch, so it is reported as
                    // SenderGroup.
                    if (supplier != null && !supplier.IsSenderGroup)
                    {
                        eventManager.OnTrainingRecognitionStarted(archiveIds, supplier, clientId, AddressType.CustomerAddress, queueItem.Id);
                    }
                    else
                    {
                        eventManager.OnTrainingRecognitionStarted(archiveIds, supplier, clientId, AddressType.SenderGroup, queueItem.Id);
                    }
                }
                else
                {
                    // With no supplier number there is no lookup; the event carries a null
                    // supplier and CustomerAddress.
                    eventManager.OnTrainingRecognitionStarted(archiveIds, null, clientId, AddressType.CustomerAddress, queueItem.Id);
                }
                uow.Commit();
            }
        }

        /// <summary>
        /// Handles at most one queue entry per call. The entry is marked InProgress, and a
        /// statistic is built for Trigger, TriggerUsecase and P3_DokumentenPool entries. The entry
        /// is then either marked Processed or deleted. When the queue is empty, the call prints an
        /// idle line and runs RefreshInvalidStatisticResults.
        /// </summary>
        public void RunSupplierStatistic(ActionType actionType)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                var statisticRepo = RepositoryFactory.Get<IStatisticRepository>(uow);
                var queueEntry = statisticRepo.GetNextSupplierStatisticServiceQueue(actionType);
                if (queueEntry != null)
                {
                    try
                    {
                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine($"RunSupplierStatistic for {queueEntry} started");
                        }
                        queueEntry.Status = Status.InProgress;
                        statisticRepo.UpdateStatisticServiceQueue(queueEntry);
                        // Leaving idle mode ends the overwritten idle line on the console with a
                        // newline.
                        if (IsInIdleMode)
                        {
                            IsInIdleMode = false;
                            if (Environment.UserInteractive)
                            {
                                Console.WriteLine();
                            }
                        }
                        _log.InfoFormat("Process: {0}", queueEntry);
                        // Entries of any other action type skip the statistic but still reach the
                        // Processed-or-delete step below.
                        if ((queueEntry.ActionType == ActionType.Trigger || queueEntry.ActionType == ActionType.TriggerUsecase) || queueEntry.ActionType == ActionType.P3_DokumentenPool)
                        {
                            if (string.IsNullOrWhiteSpace(queueEntry.ActionName))
                            {
                                _log.WarnFormat("ActionName for {0} is empty", queueEntry);
                            }
                            else
                            {
                                var actionName = queueEntry.ActionName;
                                var clientId = queueEntry.ClientId;
                                // A client id is required except for P3_DokumentenPool entries,
                                // which may run with ClientId 0 or below.
                                if (queueEntry.ClientId > 0 || (queueEntry.ActionType == ActionType.P3_DokumentenPool))
                                {
                                    var profileId = queueEntry.ProfileId;
                                    _log.InfoFormat("Create Statistik for #{0}", actionName);
                                    Stopwatch sw = new Stopwatch();
                                    sw.Start();
                                    // The method's actionType parameter is passed here, not
                                    // queueEntry.ActionType, and the input type is always
                                    // DigitalImport.
                                    CreateStatisticMonitorResults(actionName, clientId, DocumentInputType.DigitalImport,
                                        profileId, actionType);
                                    sw.Stop();
                                    _log.InfoFormat("Finished Statistik for #{0} in {1}ms", actionName, sw.ElapsedMilliseconds);
                                }
                            }
                        }
                        // This choice depends on the actionType parameter: P3_DokumentenPool and
                        // TriggerUsecase keep the entry as Processed, and every other action type
                        // deletes it.
                        if (actionType == ActionType.P3_DokumentenPool || actionType == ActionType.TriggerUsecase)
                        {
                            queueEntry.Status = Status.Processed;
                            statisticRepo.UpdateStatisticServiceQueue(queueEntry);
                        }
                        else
                        {
                            statisticRepo.DeleteQueueEntry(queueEntry);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the entry is set to Processed before the exception is
                        // rethrown, and leaving the using block this way skips the commit at 341.
                        queueEntry.Status = Status.Processed;
                        statisticRepo.UpdateStatisticServiceQueue(queueEntry);
                        _log.Error(ex);
                        throw;
                    }
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine($"RunSupplierStatistic for {queueEntry} finished");
                    }
                }
                else
                {
                    if (Environment.UserInteractive)
                    {
                        // While already idle, the cursor returns to column 0 so each idle poll
                        // overwrites the same console line. Otherwise a newline is written first,
                        // but only if the cursor is mid-line.
                        if ((IsInIdleMode))
                        {
                            Console.SetCursorPosition(0, Console.CursorTop);
                        }
                        else
                        {
                            if (Console.CursorLeft != 0)
                                Console.WriteLine();
                        }
                        var printText = String.Format("{0} - Idle! (Statistic)", DateTime.Now);
                        Console.Write(printText);
                    }
                    IsInIdleMode = true; // to prevent newline/cr after test
                    // Because the flag is set just above, this check always passes, so
                    // RefreshInvalidStatisticResults runs on every poll that finds no entry.
                    if ((IsInIdleMode))
                    {
                        RefreshInvalidStatisticResults();
                    } 
                }
                uow.Commit();
            }
        }

        /// <summary>
        /// Rejects a blank number or a profile id of 0 or below. It derives the address type, seeds
        /// a new result with number, profile, client and input type, and hands it to
        /// FillAndUpdateStatisticMonitorResult.
        /// </summary>
        public StatisticMonitorResult CreateStatisticMonitorResults(string externalNumber, int clientId, DocumentInputType documentInputType,
            int profileId, ActionType actionType)
        {
            if (string.IsNullOrWhiteSpace(externalNumber)) throw new ArgumentNullException("externalNumber");
            if (profileId <= 0) throw new ArgumentOutOfRangeException("profileId", profileId, "muss größer 0 sein");

            var addressType = GetAddressType(documentInputType, actionType);
            StatisticMonitorResult statisticMonitorResult = new StatisticMonitorResult(addressType);
            statisticMonitorResult.Number = externalNumber;
            statisticMonitorResult.ProfileId = profileId;
            statisticMonitorResult.ClientId = clientId;
            statisticMonitorResult.DocumentInputType = documentInputType;
            return FillAndUpdateStatisticMonitorResult(actionType, statisticMonitorResult);
        }

        /// <summary>
        /// Maps the action and input types to an address type. P3_DokumentenPool,
        /// SenderGroupStatistic and SenderGroupTraining give SenderGroup whatever the input type.
        /// Otherwise DigitalImport gives CustomerAddress, Scan gives Sender, and any other input
        /// throws. For example, Trigger with Scan yields Sender, which
        /// FillAndUpdateStatisticMonitorResult then rejects with NotSupportedException.
        /// </summary>
        private static AddressType GetAddressType(DocumentInputType documentInputType, ActionType actionType)
        {
            AddressType addressType = AddressType.Undefined;
            if (actionType == ActionType.P3_DokumentenPool)
            {
                addressType = AddressType.SenderGroup;
            }
            else if (actionType == ActionType.SenderGroupStatistic)
            {
                addressType = AddressType.SenderGroup;
            }
            else if (actionType == ActionType.SenderGroupTraining)
            {
                addressType = AddressType.SenderGroup;
            }
            if (addressType == AddressType.Undefined)
            {
                if (documentInputType == DocumentInputType.DigitalImport)
                {
                    addressType = AddressType.CustomerAddress;
                }
                else if (documentInputType == DocumentInputType.Scan)
                {
                    addressType = AddressType.Sender;
                }
                else
                {
                    throw new OperationCanceledException(String.Format("ActionType:{0} DocumentInputType:{1}", actionType, documentInputType));
                }
            }
            return addressType;
        }

        /// <summary>
        /// Validates the seeded result, then resolves or creates the supplier. Next it gathers the
        /// archive ids to analyze, sets name and search text, computes quota, counters and
        /// threshold text, and saves the result. Number, a defined address type and a positive
        /// profile id are required. Each failed check throws ArgumentNullException, even for the
        /// profile id.
        /// </summary>
        public StatisticMonitorResult FillAndUpdateStatisticMonitorResult(ActionType actionType, StatisticMonitorResult statisticMonitorResult)
        {
            if (statisticMonitorResult == null) throw new ArgumentNullException("statisticMonitorResult");
            var number = statisticMonitorResult.Number;
            if (String.IsNullOrWhiteSpace(number)) throw new ArgumentNullException("statisticMonitorResult.Number");
            var addressType = statisticMonitorResult.AddressType;
            if (addressType == AddressType.Undefined) throw new ArgumentNullException("statisticMonitorResult.AddressType");
            var profileId = statisticMonitorResult.ProfileId;
            if (profileId <= 0) throw new ArgumentNullException("statisticMonitorResult.ProfileId");
            // Client id is not checked here, so the P3 path can arrive with ClientId 0 or below.
            var clientId = statisticMonitorResult.ClientId;

            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                var statisticRepo = RepositoryFactory.Get<IStatisticRepository>(uow);
                var supplierStatisticRepo = RepositoryFactory.Get<ISupplierStatisticRepository>(uow);

                var supplierService = ServiceFactory.Get<ISupplierService>(uow);
                var supplierStatisticService = ServiceFactory.Get<ISupplierStatisticService>(uow);
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                var fieldService = ServiceFactory.Get<IFieldService>(uow);
                var documentService = ServiceFactory.Get<IDocumentService>(uow);

                // Only CustomerAddress and SenderGroup are handled; Sender, which Scan input
                // produces, ends at the NotSupportedException below.
                if (addressType == AddressType.CustomerAddress || addressType == AddressType.SenderGroup)
                {
                    var supplier = supplierService.TryGetSupplier(number, profileId, clientId, addressType);
                    // A sender group not found for this profile and client gets a second lookup by
                    // number alone.
                    if (supplier == null && addressType == AddressType.SenderGroup)
                    {
                        supplier = supplierService.GetSenderGroupSupplierByNumber(number);
                    }
                    if (supplier == null)
                    {
                        // Sender groups are never created here; a missing one cancels the
                        // operation, while a missing customer-address supplier is created below.
                        if (addressType == AddressType.SenderGroup)
                        {
                            throw new OperationCanceledException("Absendergruppe '" + number + "' muss bereits vorher angelegt sein!");
                        }
                        supplier = new Supplier()
                        {
                            Active = true,
                            CustomerSupplierNumber = number,
                            Name = GetSenderName(number, clientId, statisticMonitorResult.DocumentInputType, profileId),
                            ClientId = clientId
                        };
                        // Inserts the new supplier with an existence check under the result's
                        // address type; the Id checks assume the returned supplier has been
                        // stored.
                        supplier = supplierService.InsertWithExistenceCheck(supplier, profileId, clientId, statisticMonitorResult.AddressType);
                        Debug.Assert(supplier.Id != 0);
                    }
                    else
                    {
                        // Only suppliers that already existed get IgnoreSupplierWarning set from
                        // their stored setting; newly created ones keep the result's default.
                        statisticMonitorResult.IgnoreSupplierWarning = IgnoringSupplierEnabled(supplier.Id);
                    }

                    statisticMonitorResult.Supplier = supplier;
                    supplierStatisticService.SetVisibleInSupplierStatisticResult(supplier, statisticMonitorResult);

                    Debug.Assert(supplier.Id != 0);
                }
                else
                {
                    throw new NotSupportedException(addressType.ToString());
                }

                var profile = profileService.GetById(profileId);
                var currentSupplier = statisticMonitorResult.Supplier;
                // The supplier set on the result just above is the one whose documents are
                // analyzed and whose FullName appears in the logs.
                var archiveIds = GetArchiveIdsToAnalyze(profile, addressType, documentService, currentSupplier, statisticRepo);
                _log.InfoFormat("Use {0} Documents from {1} and ClientId {2} for Statistic",
                    archiveIds.Count, currentSupplier.FullName, clientId);
                SetNameForStatisticResult(statisticMonitorResult);
                SetAdditionalSearchText(statisticMonitorResult, profile, supplierService, currentSupplier, clientId);

                // Calculate quota & update Counters
                RefreshQuotaAndCounters(statisticMonitorResult, archiveIds, fieldService, profile, 
                    currentSupplier, uow, statisticRepo);

                // History rows are created unless the profile turns this setting off, since true
                // is the fallback.
                var createHistory = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_CREATE_HISTORY,
                    true);

                supplierStatisticRepo.InsertOrUpdateSupplierMonitorResult(statisticMonitorResult, createHistory);
                _log.Info($"StatisticMonitorResult for {currentSupplier.FullName} saved! (ClientId: {statisticMonitorResult.ClientId})");
                uow.Commit();
                return statisticMonitorResult;
            }
        }

        /// <summary>
        /// Refreshes the Quota in StatisticMonitorResults and DocumentCounter
        /// </summary>
        /// <param name="statisticMonitorResult">Statistic to refresh with supplierrefid Quota and Treshold</param>
        /// <param name="profile">The profile to refresh CIS and ACR and EarlyTraining Quota</param>
        /// <param name="archiveIds">List of archiveIds to refresh Quota, CIS and FileCount</param>
        /// <returns>Refreshed statistic</returns>
        public StatisticMonitorResult RefreshQuotaAndCounters(StatisticMonitorResult statisticMonitorResult,
            List<string> archiveIds, Profile profile, Supplier supplier)
        {
            // Public entry point that runs the refresh in its own unit of work and commits it.
            // FillAndUpdateStatisticMonitorResult instead calls the private overload inside its
            // existing unit of work.
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NotTransactional))
            {
                var statisticRepo = RepositoryFactory.Get<IStatisticRepository>(uow);
                var fieldService = ServiceFactory.Get<IFieldService>(uow);
                RefreshQuotaAndCounters(statisticMonitorResult, archiveIds, fieldService, profile, 
                    supplier, uow, statisticRepo);
                uow.Commit();
            }
            return statisticMonitorResult;
        }

        private void RefreshQuotaAndCounters(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds,
            IFieldService fieldService, Profile profile, Supplier supplier, IUnitOfWork uow, IStatisticRepository statisticRepository)
        {
            // The SupplierRefId field must exist: its Id is read directly for both the field
            // overview and the address percentage.
            var supplierRefField = fieldService.GetFieldByInternalName("SupplierRefId");
            // The field overview feeds both FillStatisticMonitorResult and the threshold text at
            // the end, so it is computed once before both.
            var fieldStatistic = GetFieldOverviewData(statisticMonitorResult, profile, supplier, supplierRefField.Id, archiveIds, uow, statisticRepository);

            // Add quota calculation:
            var percentOfSender = statisticRepository.GetAddressPercentage(statisticMonitorResult, archiveIds, supplierRefField.Id);
            statisticMonitorResult.PercentOfSender = percentOfSender;
            FillStatisticMonitorResult(statisticMonitorResult, archiveIds, fieldStatistic);
            // refresh Counter
            var trainingFilesDarkEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Training_LoadProcessedDarkDocuments, false);
            // Dark-processed documents are counted only when the profile's
            // Training_LoadProcessedDarkDocuments setting is on; false is the fallback.
            statisticRepository.UpdateDocumentCounterForSupplierMonitorResult(statisticMonitorResult, archiveIds,
                trainingFilesDarkEnabled);
                // refresh Treshold / Early
            var trainFileCountMax = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_TRAINING, 20);
            // Caps the early-training count at the profile limit: with the fallback limit of 20, a
            // count of 35 becomes 20, and a count of 12 stays 12.
            if (statisticMonitorResult.FileCountEarlyTraining > trainFileCountMax)
            {
                statisticMonitorResult.FileCountEarlyTraining = trainFileCountMax;
            }

            // Tresholds
            statisticMonitorResult.TresholdWarning = SetTresholdTextForStatisticResult(profile, fieldStatistic);
        }


        /// <summary>
        /// Sender groups get their search text from the supplier service. Other address types
        /// change it only when ExternalNumber2 display is enabled. In that case the address
        /// mapping's ExternalNumber2 is used, or the literal "SenderNo2" when no mapping exists.
        /// When display is disabled, the existing text is left unchanged.
        /// </summary>
        private static void SetAdditionalSearchText(StatisticMonitorResult statisticMonitorResult,
            Profile profile, ISupplierService supplierService,
            Supplier supplier, int clientId)
            {
            var showExternalNr2 = profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);
            if (statisticMonitorResult.AddressType == AddressType.SenderGroup)
            {
                    statisticMonitorResult.AdditionalSearchText = supplierService.GetAdditionalSearchText(statisticMonitorResult, showExternalNr2);
            }
            else
            {
                if (showExternalNr2)
                {
                // The address service comes from the IoC kernel rather than from a unit of work,
                // so this mapping lookup is not bound to the caller's uow.
                var addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                    var addressMap = addressService.GetAddressMapping(supplier.Id, supplier.CustomerSupplierNumber, clientId);
                if (addressMap != null)
                {
                        statisticMonitorResult.AdditionalSearchText = addressMap.ExternalNumber2;
                }
                else
                {
                        statisticMonitorResult.AdditionalSearchText = "SenderNo2";
                    }
                }
            }
        }
    }
}
