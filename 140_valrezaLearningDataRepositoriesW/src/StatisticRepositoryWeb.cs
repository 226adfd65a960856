/*
 * Implements IStatisticRepository by passing each supported call to the static Proxy from
 * WebConnection and returning the service's answer unchanged. The forwarding methods never pass
 * the unit of work given to the constructor. GetFieldStatisticOverviewPerDocument is the
 * exception: it opens its own unit of work and queries the database-backed StatisticRepository.
 * Several members come as overloads, and only one overload of each pair forwards to the service
 * while the other throws NotImplementedException. Every member below the Methods region throws.
 */
using valreza.Workflow.Core;
using System.Data;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects.Workflow;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// The constructor only stores the unit of work in RepositoryBase, and no member of this class
    /// reads it back.
    /// </summary>
    public class StatisticRepositoryWeb : RepositoryBase, IStatisticRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticRepositoryWeb));

        public StatisticRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        
        }

        #region Methods

        /// <summary>
        /// The queue and queue-document writes here do not pass the injected unit of work, so each
        /// one goes to the service as its own call, in the order the caller makes them.
        /// </summary>
        public void InsertStatisticServiceQueueDocument(StatisticServiceQueueDocument document)
        {
            Proxy.InsertStatisticServiceQueueDocument(document);
        }

        public void InsertStatisticServiceQueue(StatisticServiceQueue queueEntry)
        {
            Proxy.InsertStatisticServiceQueue(queueEntry);
        }

        public void UpdateStatisticServiceQueue(StatisticServiceQueue statEntry)
        {
            Proxy.UpdateStatisticServiceQueue(statEntry);
        }

        /// <summary>
        /// Of the two GetDocumentsForSupplierStatistic overloads, only this one reaches the
        /// service, and it passes docCount unchanged. The overload keyed by supplierId and
        /// parentSenderGroupId throws.
        /// </summary>
        public List<string> GetDocumentsForSupplierStatistic(string externalNumber, int clientId,
                                                             DocumentInputType documentInputType, int profileId,
                                                             int docCount)
        {
            return Proxy.GetDocumentsForSupplierStatistic(externalNumber, clientId, documentInputType, profileId, docCount);
        }

        /// <summary>
        /// Together with GetServiceQueueDocuments and UpdateStatisticServiceQueueDocument below,
        /// this lets a caller remove a queue entry, or read a queue's documents by its id, change
        /// them and write each one back.
        /// </summary>
        public void DeleteQueueEntry(StatisticServiceQueue queue)
        {
            Proxy.DeleteQueueEntry(queue);
        }

        public List<StatisticServiceQueueDocument> GetServiceQueueDocuments(int serviceQueueId)
        {
            return Proxy.GetServiceQueueDocuments(serviceQueueId);
        }

        public void UpdateStatisticServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument)
        {
            Proxy.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);
        }

        /// <summary>
        /// The call goes to the proxy method named GetFileToTrain, in the singular. The
        /// GetFilesToTrain overload keyed by supplierId and parentSenderGroupId further down
        /// throws.
        /// </summary>
        public List<FileLoadFile> GetFilesToTrain(int clientId, AddressType addressType, int profileId, string addressNumber, int maxCount, bool loadProcessedDark)
        {
            return Proxy.GetFileToTrain(clientId, addressType, profileId, addressNumber, maxCount, loadProcessedDark);
        }

        /// <summary>
        /// The ignoreSender argument is forwarded to the service as the caller passes it.
        /// </summary>
        public List<FieldOverviewData> GetStatisticOverviewDatasForFields(string externalNumber, int profileId, int clientId, List<string> archiveIds, List<int> allFieldsForProfile, AddressType addressType, int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields = false, bool isDoctype = false, bool ignoreSender = false)
        {
            // groupFields, isDoctype and ignoreSender default to false, and those defaults are
            // what the service receives when a caller leaves them out. The older overload that
            // returns StatisticOverviewData throws.
            return Proxy.GetStatisticOverviewDatasForFields(externalNumber, profileId, clientId, archiveIds,
                                                     allFieldsForProfile, addressType, supplierId, removeIgnoredFields, useFreeFormAndTrainingInStat, groupFields, isDoctype, ignoreSender);
        }

        /// <summary>
        /// Only this supplier-specific form reaches the service. RemoveIgnoringField(fieldId) and
        /// the forms for all suppliers or for a doctype with all suppliers throw.
        /// </summary>
        public void RemoveIgnoringField(int fieldId, int supplierId)
        {
            Proxy.RemoveIgnoringField(fieldId, supplierId);
        }

        public void AddIgnoringField(int fieldId, int supplierId, int doctypeId, bool ignored)
        {
            Proxy.AddIgnoringField(fieldId, supplierId);
        }

        public bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId)
        {
            return Proxy.IgnoringFieldEnabled(fieldId, supplierId);
        }

        public string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId)
        {
            return Proxy.GetSenderName(externalNumber, clientId, documentInputType, profileId);
        }
       
        /// <summary>
        /// The lookup uses only a queue id. The overload that selects by action type, client,
        /// profile, status and action name throws, and so do
        /// GetNextRecognitionForTrainingServiceQueue and GetNextSupplierStatisticServiceQueue.
        /// </summary>
        public StatisticServiceQueue GetNextActiveStatisticServiceQueue(int queueId)
        {
           return Proxy.GetNextActiveStatisticServiceQueue(queueId);
        }

        public void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config)
        {
            Proxy.MoveDocumentsToRecognition(config);
        }

        /// <summary>
        /// This overload forwards its four arguments in the same order. The
        /// GetTrainedFiles(supplierId, clientId) overload throws.
        /// </summary>
        public List<FileLoadFile> GetTrainedFiles(int clientId, AddressType addressType, int profileId, string supplierNumber)
        {
            return Proxy.GetTrainedFiles(clientId, addressType,profileId, supplierNumber);
        }

        public void SetLastRecognizedForTrainingOn(string archiveId)
        {
            Proxy.SetLastRecognizedForTrainingOn(archiveId);
        }

        public int GetNewPriority()
        {
            return Proxy.GetNewPriority();
        }

        public void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio)
        {
            Proxy.ChangePriority(stepCompletion, stepRecognition, supplierNumber,clientId, profileId,senderFieldId, newPrio);
        }

        public List<Tuple<string, int>> GetSuppliersWorkingInRecognition()
        {
            return Proxy.GetSuppliersWorkingInRecognition();
        }

        public List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck)
        {
            return Proxy.GetChangedSupplier(lastCheck);
        }

        /// <summary>
        /// Unlike every other member, this one skips Proxy. It builds a fresh unit of work, runs
        /// the query through StatisticRepository and commits before returning, leaving the injected
        /// unit of work untouched.
        /// </summary>
        public System.Data.DataTable GetFieldStatisticOverviewPerDocument(List<string> clientIds, DateTime checkDocumentsSince)
        {
            // The using block disposes the new unit of work on every path. If the query throws,
            // Commit is skipped and the exception leaves the method after disposal.
            using (var uow = new AF.Data.UnitOfWork.UnitOfWorkHelper().CreateUnitOfWork())
            {
                var statisticRepository = new StatisticRepository(uow);
                var result =statisticRepository.GetFieldStatisticOverviewPerDocument(clientIds, checkDocumentsSince);
                // Commit runs only once the DataTable is filled. A DataTable keeps its rows in
                // memory, so the result can still be read after the unit of work is disposed.
                uow.Commit();
                return result;
            }        
        }

        #endregion

        /// <summary>
        /// From here to the end of the class, each member throws NotImplementedException whatever
        /// its arguments. Callers holding this repository can only rely on the members above.
        /// </summary>
        public void AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(int id)
        {
            throw new NotImplementedException();
        }

        public void AddIgnoringField(int fieldId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// All three CompletionImportNecessary overloads throw, whether they get no argument, a
        /// list of archive ids, a single archive id or null.
        /// </summary>
        public bool CompletionImportNecessary()
        {
            throw new NotImplementedException();
        }

        public bool CompletionImportNecessary(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        public bool CompletionImportNecessary(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteIgnoredFieldsForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        public void DeleteQueueAndDocumentEntriesOlderThenDate(DateTime date)
        {
            throw new NotImplementedException();
        }

        public double GetAddressPercentage(StatisticMonitorResult supplierMonitorResult, List<string> archiveIds, int senderFieldId)
        {
            throw new NotImplementedException();
        }

        public List<string> GetAllDocuments()
        {
            throw new NotImplementedException();
        }

        public List<string> GetCompletedFilenames(int id)
        {
            throw new NotImplementedException();
        }

        public int GetCountOfAutomaticExports(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The DataTable reports throw here: dark processing, document counts, export sources,
        /// trained rules, training overview and top senders. GetFieldStatisticOverviewPerDocument
        /// is the only DataTable query in this class that returns data.
        /// </summary>
        public DataTable GetDarkProcessingQuote(List<int> clientIds, DateTime checkDocumentsSince)
        {
            throw new NotImplementedException();
        }

        public decimal GetDarkProcessingQuoteForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDocumentCountPerClient(DateTime documentsSinceDate)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDocumentDarkProcessingInfo(List<int> clientIds, DateTime checkDocumentsSince)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDocumentPerDoctype(DateTime documentsSinceDate)
        {
            throw new NotImplementedException();
        }

        public int GetDocumentsForSupplierByState(int supplierClientId, int supplierId, DocumentStatus[] documentStates)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This supplierId-based overload throws. The external-number overload above is the one
        /// that returns archive ids.
        /// </summary>
        public List<string> GetDocumentsForSupplierStatistic(int supplierId, int parentSenderGroupId, int docCount)
        {
            throw new NotImplementedException();
        }

        public List<string> GetDocumentsNeedingCompletionData()
        {
            throw new NotImplementedException();
        }

        public List<string> GetDocumentsNeedingCompletionData(List<string> docPool)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDocumentsPerClient(DateTime documentsSinceDate)
        {
            throw new NotImplementedException();
        }

        public DataTable GetExportSourcesByDate(List<int> clientIds, DateTime documentsSinceDate)
        {
            throw new NotImplementedException();
        }

        public int GetFileCountHistory(int supplierClientId, string supplierCustomerSupplierNumber)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload throws. The client, address type and profile overload above reaches the
        /// service.
        /// </summary>
        public List<FileLoadFile> GetFilesToTrain(int supplierId, int parentSenderGroupId, int maxCount, bool loadProcessedDark, int clientId)
        {
            throw new NotImplementedException();
        }

        public bool GetIgnoredDoctypeForStatistic()
        {
            throw new NotImplementedException();
        }

        public IList<IgnoredFieldsForStatistic> GetIgnoredFieldsForStatistic(int fieldId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload throws. GetNextActiveStatisticServiceQueue(queueId) above is the form that
        /// returns a queue entry.
        /// </summary>
        public StatisticServiceQueue GetNextActiveStatisticServiceQueue(string actionType, int clientId, int profileId, Status status, string actionName)
        {
            throw new NotImplementedException();
        }

        public StatisticServiceQueue GetNextRecognitionForTrainingServiceQueue(ActionType actionType)
        {
            throw new NotImplementedException();
        }

        public StatisticServiceQueue GetNextSupplierStatisticServiceQueue(ActionType actionType)
        {
            throw new NotImplementedException();
        }

        public List<string> GetNotCompletedFiles(string commandText)
        {
            throw new NotImplementedException();
        }

        public int GetNumberOfTrainedFieldsRules(int supplierId)
        {
            throw new NotImplementedException();
        }

        public DataTable GetNumberOfTrainedFingerprintRulesForClients(List<int> clientIds)
        {
            throw new NotImplementedException();
        }

        public DataTable GetNumberOfTrainedRulesFields(List<int> clientIds)
        {
            throw new NotImplementedException();
        }

        public DataTable GetNumberOfTrainedTableRules(List<int> clientIds)
        {
            throw new NotImplementedException();
        }

        public List<int> GetStatisticIgnoredFieldsForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload, which returns StatisticOverviewData, throws. The overload above that
        /// takes an external number returns FieldOverviewData from the service.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDatasForFields(int profileId, int clientId, List<string> archiveIds, List<int> allFieldsForProfile, AddressType addressType, int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields = false, bool isDoctype = false)
        {
            throw new NotImplementedException();
        }

        public StatisticServiceQueue GetStatisticServiceQueueForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        public Status GetStatusForStatisticServiceQueue(int queueId)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTopSendersPerClient(bool senderAreGlobal, int cleanupDays)
        {
            throw new NotImplementedException();
        }

        public int GetTotalDocumentsCount(int supplierId, int parentSenderGroupId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload throws. The four-argument GetTrainedFiles above is the one that reaches
        /// the service.
        /// </summary>
        public List<FileLoadFile> GetTrainedFiles(int supplierId, int clientId)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTrainingOverview(List<int> clientIds)
        {
            throw new NotImplementedException();
        }

        public bool HasServiceQueueEntry(Supplier supplier, Profile profile, int clientId)
        {
            throw new NotImplementedException();
        }

        public bool? IgnoringFieldEnabledExact(int fieldId, int supplierId, int doctypeId)
        {
            throw new NotImplementedException();
        }

        public bool IgnoringSupplierEnabled(int supplierId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// File count history cannot be read or increased here, because both GetFileCountHistory
        /// and this method throw.
        /// </summary>
        public void IncreaseFileCountHistory(string externalNumber, int clientId, AddressType addressType, Profile profile, Supplier supplier)
        {
            throw new NotImplementedException();
        }

        public bool NeedsStatisticRun()
        {
            throw new NotImplementedException();
        }

        public void RemoveIgnoringField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void RemoveIgnoringFieldForAllSuppliers(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void RemoveIgnoringFieldForDocTypeAndAllSuppliers(int fieldId, int doctypeId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both dark-processing flags per archive id, set here and in SetProcessedDark, throw
        /// instead of storing anything.
        /// </summary>
        public void SetCanProcessDark(string archiveId, bool canProcessDark)
        {
            throw new NotImplementedException();
        }

        public void SetIgnoredDoctypeForStatistic(bool ignored)
        {
            throw new NotImplementedException();
        }

        public void SetProcessedDark(string archiveId, bool processedDark)
        {
            throw new NotImplementedException();
        }

        public void SortoutNotRelevantFieldsForStatistic(List<int> allFieldsForProfile, int supplierId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updating document counters on a StatisticMonitorResult throws, so the passed result
        /// object is left as it was.
        /// </summary>
        public void UpdateDocumentCounterForSupplierMonitorResult(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds, bool loadProcessedDark)
        {
            throw new NotImplementedException();
        }
    }
}
