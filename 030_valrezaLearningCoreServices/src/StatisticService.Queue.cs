/*
 * Statistic part of StatisticService: sender numbers on documents, the statistic service queue,
 * ignored-field settings, overview data for training and report tables. Most public members go
 * through Read or Write, which open a unit of work, get the statistic repository, run one call and
 * commit, so each call stands alone. Members that need several repositories or services open one
 * unit and take all of them from it, so their reads and writes commit together. Setting a sender
 * number or changing ignored fields can end by queueing a supplier or sender-group statistic,
 * always after the change itself has been committed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using valreza.Translation.Service;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The statistic service queue, the ignored-field settings, the sender statistics of a
    /// document and the report queries, mostly handed on to the statistic repository.
    /// </summary>
    public partial class StatisticService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticService));

        /// <summary>
        /// Static, so one value is shared by every StatisticService instance in the process; it
        /// starts at DateTime.MinValue.
        /// </summary>
        private static DateTime _lastRefreshInvalidStatisticResults = DateTime.MinValue;

        private ITranslationService _translationService
        {
            // Resolved from the Ninject kernel on each access instead of being stored in a field.
            get { return IoC_Kernel.Kernel.Instance.Get<ITranslationService>(); }
        }

        private bool IgnoringSupplierEnabled(int supplierId)
        {
            return Read(r => r.IgnoringSupplierEnabled(supplierId));
        }

        /// <summary>
        /// Uses a NoTransactionFastReadOnly unit of work, so it is meant only for calls that read;
        /// the repository comes from that unit and the result is returned after Commit.
        /// </summary>
        private T Read<T>(Func<IStatisticRepository, T> read)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var result = read(RepositoryFactory.Get<IStatisticRepository>(uow));
                uow.Commit();
                return result;
            }
        }

        /// <summary>
        /// Uses the default unit of work; if the action throws, Commit is never reached, so nothing
        /// the action did is committed.
        /// </summary>
        private void Write(Action<IStatisticRepository> write)
        {
            using (var uow = CreateUnitOfWork())
            {
                write(RepositoryFactory.Get<IStatisticRepository>(uow));
                uow.Commit();
            }
        }

        #region Sender number and documents

        /// <summary>
        /// Gives client id 0 when no document exists for the archive id, instead of throwing.
        /// </summary>
        private int GetClientIdOfDocument(IUnitOfWork uow, string archiveId)
        {
            var document = RepositoryFactory.Get<IDocumentRepository>(uow).GetById(archiveId);
            return document == null ? 0 : document.ClientId;
        }

        public void UpdateSenderNumber(string archiveId, string senderNumber, int supplierId)
        {
            using (var uow = CreateUnitOfWork())
            {
                // Unlike the overload below, the caller passes the supplier id, and this overload
                // opens and commits its own unit.
                RepositoryFactory.Get<IDocumentRepository>(uow).UpdateSenderNumber(archiveId, senderNumber, supplierId);
                uow.Commit();
            }
        }

        /// <summary>
        /// Writes the sender number that completion set on the document (the web variant hands it
        /// to the server).
        /// </summary>
        public virtual void UpdateSenderNumber(IUnitOfWork uow, string archiveId, string senderNumber)
        {
            var documentRepository = RepositoryFactory.Get<IDocumentRepository>(uow);
            // The supplier id is looked up from the archive id in the caller's unit of work; the
            // caller must commit that unit.
            documentRepository.UpdateSenderNumber(archiveId, senderNumber, documentRepository.GetSupplierIdByArchiveId(archiveId));
        }

        /// <summary>
        /// After completion: stores the document's sender number and queues the statistic of that
        /// sender.
        /// </summary>
        public void SetSenderNumberAndRunSupplierStatisticFromCompletion(DocumentContainer documentContainer, Profile profile)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            if (profile == null) throw new ArgumentNullException("profile");

            // The recognized SupplierRefId field comes first. The container's SenderNumber is used
            // only when that field is missing or blank, and when both are blank nothing is stored
            // or queued.
            var senderNumber = documentContainer.GetResultByInternalName("SupplierRefId")?.Text;
            if (String.IsNullOrWhiteSpace(senderNumber)) senderNumber = documentContainer.SenderNumber;
            if (String.IsNullOrWhiteSpace(senderNumber)) return;

            using (var uow = CreateUnitOfWork())
            {
                // The header's DocumentId, turned into a string, is the archive id, and the sender
                // number is committed before the statistic is queued.
                UpdateSenderNumber(uow, documentContainer.Header.DocumentId.ToString(), senderNumber);
                uow.Commit();
            }
            InsertStatisticServiceQueueForSupplierStatistic(senderNumber, documentContainer.Header.ClientId, (int)profile.Id, ActionType.SupplierStatistic);
        }

        /// <summary>
        /// Counts the exported document in the file count history of its sender.
        /// </summary>
        public void IncreaseExportedDocCountForAddress(DocumentContainer documentContainer, Profile profile)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            var senderNumber = documentContainer.SenderNumber;
            if (String.IsNullOrWhiteSpace(senderNumber)) return;

            int clientId = documentContainer.Header.ClientId;
            // Scanned input is counted under the Sender address type, and every other input type
            // under CustomerAddress.
            var addressType = documentContainer.GetDocumentInputType() == DocumentInputType.Scan ? AddressType.Sender : AddressType.CustomerAddress;
            using (var uow = CreateUnitOfWork())
            {
                var supplier = ServiceFactory.Get<ISupplierService>(uow).TryGetSupplier(senderNumber, (int)profile.Id, clientId, addressType);
                // When no supplier matches the number, profile, client and address type, no count
                // is raised, but the unit is still committed.
                if (supplier != null)
                {
                    RepositoryFactory.Get<IStatisticRepository>(uow).IncreaseFileCountHistory(senderNumber, clientId, addressType, profile, supplier);
                }
                uow.Commit();
            }
        }

        public void MoveDocumentsToRecognition(Supplier supplier, WorkflowFullConfigData workflowConfig, int clientId, int profileId)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            if (workflowConfig == null) throw new ArgumentNullException("workflowConfig");

            // Both stations must be in the workflow, because their processing steps tell the
            // repository where documents move from and to.
            var recognition = workflowConfig.GetConfigData(StationType2.Recognition);
            var completion = workflowConfig.GetConfigData(StationType2.Completion);
            if (recognition == null || completion == null)
            {
                throw new InvalidOperationException("The workflow has no recognition or completion station.");
            }
            // Only one id is set and the other is 0. For example, sender group 5 gives SupplierId
            // 0 and ParentSenderGroupId 5, while supplier 9 gives SupplierId 9 and
            // ParentSenderGroupId 0.
            var config = new MoveDocumentsToRecognitionConfig
            {
                RecognitionStep = recognition.ProcessingStep,
                CompletionStep = completion.ProcessingStep,
                SupplierId = supplier.IsSenderGroup ? 0 : supplier.Id,
                ParentSenderGroupId = supplier.IsSenderGroup ? supplier.Id : 0,
            };
            Write(r => r.MoveDocumentsToRecognition(config));
        }

        public List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                // The filter is passed on unchanged; the read-only unit is committed before the
                // list is returned.
                var ids = RepositoryFactory.Get<IDocumentRepository>(uow).MustRecognize(archiveIds, clientId, senderNumber);
                uow.Commit();
                return ids;
            }
        }

        public List<string> MustRecognize(List<string> files)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var ids = RepositoryFactory.Get<IDocumentRepository>(uow).MustRecognize(files);
                uow.Commit();
                return ids;
            }
        }

        public void SetProcessedDark(string archiveId, bool processedDark)
        {
            Write(r => r.SetProcessedDark(archiveId, processedDark));
        }

        public List<FileLoadFile> GetTrainedFiles(int clientId, Supplier supplier, bool fullSenderGroup = false)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            // With fullSenderGroup a member of a sender group gives the files of the whole group.
            int supplierId = fullSenderGroup && supplier.IsInSenderGroup ? supplier.ParentSendergroupId : supplier.Id;
            return GetTrainedFiles(clientId, supplierId);
        }

        public List<FileLoadFile> GetTrainedFiles(int clientId, int supplierId)
        {
            // The repository takes the supplier id first and the client id second, the reverse of
            // this method's parameters.
            return Read(r => r.GetTrainedFiles(supplierId, clientId));
        }

        public int GetDocumentsForSupplierByState(int supplierClientId, int supplierId, params DocumentStatus[] documentStatus)
        {
            // The params array goes through as it is; with no status given, an empty array is
            // passed.
            return Read(r => r.GetDocumentsForSupplierByState(supplierClientId, supplierId, documentStatus));
        }

        public int GetFileCountHistory(int supplierClientId, string supplierCustomerSupplierNumber)
        {
            return Read(r => r.GetFileCountHistory(supplierClientId, supplierCustomerSupplierNumber));
        }

        public string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId)
        {
            return Read(r => r.GetSenderName(externalNumber, clientId, documentInputType, profileId));
        }

        public void SetNameForStatisticResult(StatisticMonitorResult statisticResult)
        {
            if (statisticResult == null) throw new ArgumentNullException("statisticResult");
            // Fills only Name on the given object, using the sender name query with the number,
            // client, input type and profile of that result.
            statisticResult.Name = GetSenderName(statisticResult.Number, statisticResult.ClientId, statisticResult.DocumentInputType, statisticResult.ProfileId);
        }

        #endregion

        #region Suppliers

        public List<Supplier> GetSuppliersWorkingInRecognition(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var numbersAndClients = RepositoryFactory.Get<IStatisticRepository>(uow).GetSuppliersWorkingInRecognition();
                var supplierService = ServiceFactory.Get<ISupplierService>(uow);
                // Distinct drops repeated pairs of number and client id before lookup. Every pair
                // is looked up as a CustomerAddress, and pairs without a supplier are dropped.
                var suppliers = numbersAndClients.Distinct()
                    .Select(x => supplierService.TryGetSupplier(x.Item1, (int)profile.Id, x.Item2, AddressType.CustomerAddress))
                    .Where(x => x != null)
                    .ToList();
                uow.Commit();
                return suppliers;
            }
        }

        /// <summary>
        /// The suppliers whose statistic changed after lastLoadOn; lastLoadOn moves on to the
        /// latest change found.
        /// </summary>
        public List<Supplier> GetChangedSupplier(Profile profile, ref DateTime lastLoadOn)
        {
            // A ref parameter cannot be used inside the lambda, so the value is copied into a
            // local first.
            DateTime lastCheck = lastLoadOn;
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var changes = RepositoryFactory.Get<IStatisticRepository>(uow).GetChangedSupplier(lastCheck);
                // Each supplier id is requested once, even when it appears in several changes.
                var suppliers = ServiceFactory.Get<ISupplierService>(uow).GetSuppliers(changes.Select(x => x.Item1).Distinct().ToList());
                uow.Commit();
                if (changes.Any())
                {
                    // For example, changes (12, 10:00), (12, 10:05) and (15, 09:30) return
                    // suppliers 12 and 15 and move lastLoadOn to 10:05; with no changes it stays
                    // as it was.
                    lastLoadOn = changes.Max(x => x.Item2);
                }
                return suppliers;
            }
        }

        public bool HasServiceQueueEntry(Supplier supplier, Profile profile, int clientId)
        {
            return Read(r => r.HasServiceQueueEntry(supplier, profile, clientId));
        }

        #endregion

        #region Statistic service queue

        public void InsertStatisticServiceQueueForSupplierStatistic(List<string> archiveIds)
        {
            // A null or empty list returns before any unit of work is opened.
            if (archiveIds == null || !archiveIds.Any()) return;
            using (var uow = CreateUnitOfWork())
            {
                var documentRepository = RepositoryFactory.Get<IDocumentRepository>(uow);
                // One default profile is read for all documents; its Id is the profile of every
                // queue entry.
                var profile = ServiceFactory.Get<IProfileService>(uow).GetDefaultProfile();
                foreach (var archiveId in archiveIds)
                {
                    var senderNumber = documentRepository.GetSenderNumber(archiveId);
                    // Documents without a sender number are skipped. A document that cannot be
                    // found is queued with client id 0.
                    if (String.IsNullOrWhiteSpace(senderNumber)) continue;
                    var document = documentRepository.GetById(archiveId);
                    RunSupplierStatisticForEarlyTraining(uow, senderNumber, document == null ? 0 : document.ClientId, (int)profile.Id, ActionType.SupplierStatistic);
                }
                // A single commit covers all documents, so an exception on any one of them leaves
                // none committed.
                uow.Commit();
            }
        }

        public void RunStatisticEvents(Supplier supplier, int profileId, int clientId, AddressType addrressType, int queueId, List<string> archiveIds)
        {
            var eventManager = EventManager;
            // Without an event manager, no event is raised and nothing else happens.
            if (eventManager == null) return;
            // Started is raised before Completed, one call after the other, with no statistic work
            // between them in this method.
            eventManager.OnSupplierStatisticStarted(archiveIds, supplier, clientId, addrressType, queueId);
            eventManager.OnSupplierStatisticCompleted(supplier, clientId, addrressType);
        }

        public void RunStatisticEventsForSupplierStatistic(Supplier supplier, int profileId, int clientId, AddressType addressType, int queueId)
        {
            // Passes null as the archive ids, so Started receives no document list.
            RunStatisticEvents(supplier, profileId, clientId, addressType, queueId, null);
        }

        public Status GetStatusForStatisticServiceQueue(int queueId)
        {
            return Read(r => r.GetStatusForStatisticServiceQueue(queueId));
        }

        public StatisticServiceQueue GetStatisticServiceQueue(int queueId)
        {
            // The queue id is passed to the repository's next-active-queue read.
            return Read(r => r.GetNextActiveStatisticServiceQueue(queueId));
        }

        public void UpdateServiceQueue(StatisticServiceQueue queue)
        {
            Write(r => r.UpdateStatisticServiceQueue(queue));
        }

        public void UpdateServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument)
        {
            Write(r => r.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument));
        }

        public void DeleteQueueAndDocumentEntriesOlderThenDate(DateTime queueDate)
        {
            // Removes queue entries together with their document entries, older than the given
            // date.
            Write(r => r.DeleteQueueAndDocumentEntriesOlderThenDate(queueDate));
        }

        public bool NeedsStatisticRun()
        {
            return Read(r => r.NeedsStatisticRun());
        }

        #endregion

        #region Ignored fields

        public void AddIgnoringField(int fieldId, int supplierId, int doctypeId, bool ignored)
        {
            Write(r => r.AddIgnoringField(fieldId, supplierId, doctypeId, ignored));
        }

        public void DeleteIgnoredFieldsForSupplier(int supplierId)
        {
            Write(r => r.DeleteIgnoredFieldsForSupplier(supplierId));
        }

        /// <summary>
        /// Flips the ignore flag of the field for the supplier and doctype; with recalcStatistic
        /// the supplier's statistic is queued again.
        /// </summary>
        public void SwitchIgnoringField(int fieldId, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId)
        {
            SwitchIgnoringField(new List<int> { fieldId }, supplierId, clientId, profileId, recalcStatistic, doctypeId);
        }

        public void SwitchIgnoringField(List<int> fieldIds, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId)
        {
            foreach (var fieldId in fieldIds)
            {
                // Each field is read and then written in its own units of work, flipped from its
                // current state: a field now ignored is set to false. Recalculation is off here,
                // so the statistic is queued at most once, after the loop.
                SetIgnoringField(new List<int> { fieldId }, supplierId, clientId, profileId, false, doctypeId, !IgnoringFieldEnabled(fieldId, supplierId, doctypeId));
            }
            // RecalcStatistic runs once for the whole list, and only when recalcStatistic is set.
            if (recalcStatistic) RecalcStatistic(supplierId, clientId, profileId);
        }

        public void SetIgnoringField(List<int> fieldIds, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId, bool valueToSet)
        {
            if (fieldIds == null) throw new ArgumentNullException("fieldIds");
            // Every field is removed and then added again inside one unit of work, so either all
            // the new values are committed or none.
            Write(r =>
            {
                foreach (var fieldId in fieldIds)
                {
                    r.RemoveIgnoringField(fieldId, supplierId);
                    // The removal takes no doctype, so any earlier setting for the field and
                    // supplier goes before the new one is added with this doctype.
                    r.AddIgnoringField(fieldId, supplierId, doctypeId, valueToSet);
                }
            });
            // Queued only after the Write above has committed.
            if (recalcStatistic) RecalcStatistic(supplierId, clientId, profileId);
        }

        private void RecalcStatistic(int supplierId, int clientId, int profileId)
        {
            Supplier supplier;
            using (var uow = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                // The supplier is read in a read-only unit committed before queueing; an unknown
                // supplier id queues nothing.
                supplier = ServiceFactory.Get<ISupplierService>(uow).GetSupplier(supplierId);
                uow.Commit();
            }
            if (supplier == null) return;
            // Queued under the supplier's CustomerSupplierNumber, with the sender-group action for
            // a sender group and the supplier action otherwise.
            InsertStatisticServiceQueueForSupplierStatistic(supplier.CustomerSupplierNumber, clientId, profileId,
                supplier.IsSenderGroup ? ActionType.SenderGroupStatistic : ActionType.SupplierStatistic);
        }

        public bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId)
        {
            return Read(r => r.IgnoringFieldEnabled(fieldId, supplierId, doctypeId));
        }

        public bool? IgnoringFieldEnabledExact(int fieldId, int supplierId, int doctypeId)
        {
            // Returns a nullable bool from the repository, while IgnoringFieldEnabled returns a
            // plain bool.
            return Read(r => r.IgnoringFieldEnabledExact(fieldId, supplierId, doctypeId));
        }

        public bool IsEnabledForStatistic(int fieldId, int supplierId, int doctypeId)
        {
            // The exact negation of IgnoringFieldEnabled, so a field counts for the statistic
            // exactly when it is not ignored.
            return !IgnoringFieldEnabled(fieldId, supplierId, doctypeId);
        }

        public List<int> GetStatisticIgnoredFieldsForSupplier(int supplierId)
        {
            return Read(r => r.GetStatisticIgnoredFieldsForSupplier(supplierId));
        }

        public void AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(int docTypeFieldId)
        {
            Write(r => r.AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(docTypeFieldId));
        }

        /// <summary>
        /// One setting for every supplier in place of the suppliers' own ones.
        /// </summary>
        public void AddIgnoringFieldForAllSuppliers(int fieldId)
        {
            Write(r =>
            {
                // Removal and add happen in one unit: the per-supplier entries go and the setting
                // for all suppliers is added, committed together.
                r.RemoveIgnoringFieldForAllSuppliers(fieldId);
                r.AddIgnoringField(fieldId);
            });
        }

        public void AddIgnoringFieldWithoutStatistic(int fieldId)
        {
            // Adds the field for all suppliers without first removing per-supplier entries and
            // without queueing any statistic.
            Write(r => r.AddIgnoringField(fieldId));
        }

        public void RemoveIgnoringFieldWithoutStatistic(int fieldId)
        {
            Write(r => r.RemoveIgnoringField(fieldId));
        }

        public void RemoveIgnoringFieldForDocTypeAndAllSuppliers(int fieldId, int doctypeId)
        {
            Write(r => r.RemoveIgnoringFieldForDocTypeAndAllSuppliers(fieldId, doctypeId));
        }

        public void SetIgnoredDoctypeForStatistic(bool ignored)
        {
            Write(r => r.SetIgnoredDoctypeForStatistic(ignored));
        }

        public bool GetIgnoredDoctypeForStatistic()
        {
            return Read(r => r.GetIgnoredDoctypeForStatistic());
        }

        public IList<IgnoredFieldsForStatistic> GetIgnoredFieldsForStatistic(int fieldId)
        {
            return Read(r => r.GetIgnoredFieldsForStatistic(fieldId));
        }

        #endregion

        #region Overview data

        /// <summary>
        /// The sender level: statistic of the sender number field over the quota's documents and
        /// those of the training.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDatasForSupplier(Supplier supplier, int profileId, int clientId, AddressType addressType,
            List<string> archiveIds, bool removeIgnoredFields, List<string> archiveIdsFromTraining = null)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);
                var profile = ServiceFactory.Get<IProfileService>(uow).GetById(profileId);
                // When the profile has no quota setting, 20 is used as the file count.
                int countForQuota = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA, 20);
                // The archive ids are replaced here, so the query below runs on the ids chosen for
                // the training overview rather than on the ones passed in.
                archiveIds = GetArchiveIdsForTrainingOverview(supplier, archiveIds, archiveIdsFromTraining, statisticRepository, countForQuota);

                var senderFieldId = ServiceFactory.Get<IFieldService>(uow).GetFieldByInternalName("SupplierRefId").Id;
                bool showFreeform = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_FREEFORM_IN_TRAINING, true);
                // Only the sender number field is queried. A null supplier is passed as id -1, and
                // the free-form flag comes from the profile, defaulting to true.
                var statisticOverviewDatas = statisticRepository.GetStatisticOverviewDatasForFields(profileId, clientId, archiveIds, new List<int> { senderFieldId },
                    addressType, supplier == null ? -1 : supplier.Id, removeIgnoredFields, showFreeform, false, false);
                UpdateFieldNamesInStatisticOverviewData(statisticOverviewDatas);
                foreach (var s in statisticOverviewDatas)
                {
                    // Caps the recognized count at the document count. For example, 25 recognized
                    // over 20 documents is reported as 20.
                    s.RecognizedCount = Math.Min(s.RecognizedCount, s.DocumentCount);
                }
                uow.Commit();
                return statisticOverviewDatas;
            }
        }

        /// <summary>
        /// The table statistics of the profile's tables over the given documents.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDataForTables(Supplier supplier, int profileId, int clientId, AddressType addressType, List<string> archiveIds)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                var tables = profileService.GetRelevantTablesForProfile(profileService.GetById(profileId), true);
                var statisticOverviewDatas = ServiceFactory.Get<ITableStatisticService>(uow)
                    .GetStatisticOverviewDatasForTables(tables, archiveIds ?? new List<string>(), supplier == null ? -1 : supplier.Id);
                uow.Commit();
                return statisticOverviewDatas;
            }
        }

        #endregion

        #region Reports

        public DataTable GetDocumentDarkProcessingInfo(List<int> clientIds, DateTime checkDocumentsSince)
        {
            return Read(r => r.GetDocumentDarkProcessingInfo(clientIds, checkDocumentsSince));
        }

        public decimal GetDarkProcessingQuoteForSupplier(int supplierId)
        {
            return Read(r => r.GetDarkProcessingQuoteForSupplier(supplierId));
        }

        public DataTable GetExportSourcesByDate(List<int> clientIds, DateTime documentsSinceDate)
        {
            return Read(r => r.GetExportSourcesByDate(clientIds, documentsSinceDate));
        }

        public DataTable GetFieldStatisticOverviewPerDocument(List<int> clientIds, DateTime checkDocumentsSince)
        {
            // Client ids go to the repository as strings; a null list stays null.
            var clientIdStrings = clientIds == null ? null : clientIds.Select(x => x.ToString()).ToList();
            return Read(r => r.GetFieldStatisticOverviewPerDocument(clientIdStrings, checkDocumentsSince));
        }

        public DataTable GetDocumentsPerClient(DateTime documentsSinceDate)
        {
            return Read(r => r.GetDocumentsPerClient(documentsSinceDate));
        }

        public DataTable GetTopSendersPerClient(bool senderAreGlobal, int cleanupDays)
        {
            return Read(r => r.GetTopSendersPerClient(senderAreGlobal, cleanupDays));
        }

        public DataTable GetDocumentCountPerClient(DateTime documentsSinceDate)
        {
            return Read(r => r.GetDocumentCountPerClient(documentsSinceDate));
        }

        public DataTable GetDocumentPerDoctype(DateTime documentsSinceDate)
        {
            return Read(r => r.GetDocumentPerDoctype(documentsSinceDate));
        }

        public DataTable GetNumberOfTrainedFingerprintRulesForClients(List<int> clientIds)
        {
            return Read(r => r.GetNumberOfTrainedFingerprintRulesForClients(clientIds));
        }

        public DataTable GetNumberOfTrainedRulesFields(List<int> clientIds)
        {
            return Read(r => r.GetNumberOfTrainedRulesFields(clientIds));
        }

        /// <summary>
        /// The rows of the field, fingerprint and table rule counts in one table.
        /// </summary>
        public DataTable GetNumberOfTotalTrainedRules(List<int> clientIds)
        {
            var total = new DataTable("TrainedRules");
            // The field, fingerprint and table rule tables are merged in that order.
            // MissingSchemaAction.Add adds columns the merged table does not yet have, so a row
            // from one query has no value in columns that only another query returns.
            total.Merge(GetNumberOfTrainedRulesFields(clientIds), false, MissingSchemaAction.Add);
            total.Merge(GetNumberOfTrainedFingerprintRulesForClients(clientIds), false, MissingSchemaAction.Add);
            total.Merge(Read(r => r.GetNumberOfTrainedTableRules(clientIds)), false, MissingSchemaAction.Add);
            return total;
        }

        /// <summary>
        /// The total rule counts summed per client (first column), over the numeric columns.
        /// </summary>
        public DataTable GetNumberOfTotalTrainedRulesGrouped(List<int> clientIds)
        {
            var total = GetNumberOfTotalTrainedRules(clientIds);
            // Clone copies the columns without rows.
            var grouped = total.Clone();
            // The grouping below reads column 0 of each row, so a table with no columns returns
            // the empty clone at once.
            if (total.Columns.Count == 0) return grouped;
            foreach (var group in total.Rows.Cast<DataRow>().GroupBy(row => Convert.ToString(row[0])))
            {
                var newRow = grouped.NewRow();
                foreach (DataColumn column in total.Columns)
                {
                    bool numeric = column.DataType == typeof(int) || column.DataType == typeof(long) || column.DataType == typeof(decimal) || column.DataType == typeof(double);
                    // Numeric columns are summed as decimal, with DBNull counted as 0, and
                    // converted back to the column type; other columns take the first non-null
                    // value in the group. For example, client "1" with rows of 3 and 4 gives 7.
                    newRow[column.ColumnName] = numeric
                        ? Convert.ChangeType(group.Sum(row => row.IsNull(column) ? 0m : Convert.ToDecimal(row[column])), column.DataType)
                        : group.Select(row => row[column]).FirstOrDefault(value => value != DBNull.Value) ?? DBNull.Value;
                }
                // One row is added per distinct text of the first column, so the grouped table has
                // as many rows as there are clients.
                grouped.Rows.Add(newRow);
            }
            return grouped;
        }

        public int GetNumberOfTrainedFieldsRules(int supplierId)
        {
            return Read(r => r.GetNumberOfTrainedFieldsRules(supplierId));
        }

        public DataTable GetTrainingOverview(List<int> clientIds)
        {
            // Handed to the repository as it is, in a read-only unit.
            return Read(r => r.GetTrainingOverview(clientIds));
        }

        #endregion
    }
}
