/*
 * Declares data access behind statistics and training work: finding documents that need completion
 * data, queuing statistic jobs with their documents, selecting files to train, managing fields
 * ignored for statistics, and reading aggregate figures, mostly as DataTables keyed by client ids
 * and a since date. Queue entries are inserted, fetched by action type, queue id or supplier,
 * updated, and deleted singly or by age. Their documents are inserted separately and read back by
 * queue id. Per-document flags and sender counters are written by archive id or by supplier key.
 */
using valreza.AF.Data.Repositories;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using System;
using System.Data;

namespace valreza.Learning.Data.IRepositories
{
    public interface IStatisticRepository : IRepository
    {
        List<string> GetDocumentsNeedingCompletionData();

        List<string> GetAllDocuments();

        /// <summary>
        /// This overload takes a document pool as a list of strings, the same string form of
        /// archive id that the other overload returns.
        /// </summary>
        List<string> GetDocumentsNeedingCompletionData(List<string> docPool);

        /// <summary>
        /// CompletionImportNecessary comes in three scopes, with no argument, a list of archive
        /// ids, or one archive id, and each gives only a yes or no answer.
        /// </summary>
        bool CompletionImportNecessary();

        bool CompletionImportNecessary(List<string> archiveIds);

        bool CompletionImportNecessary(string archiveId);

        List<string> GetCompletedFilenames(int id);

        /// <summary>
        /// Takes command text as a string, so the caller supplies the selection instead of typed
        /// filters.
        /// </summary>
        List<string> GetNotCompletedFiles(string commandText);

        void InsertStatisticServiceQueueDocument(StatisticServiceQueueDocument document);

        /// <summary>
        /// A queue entry and its documents are inserted through separate calls, and
        /// GetServiceQueueDocuments reads the documents back by the queue's int id.
        /// </summary>
        void InsertStatisticServiceQueue(StatisticServiceQueue queueEntry);

        void UpdateStatisticServiceQueue(StatisticServiceQueue statEntry);

        /// <summary>
        /// The action type here is the ActionType enum, while one
        /// GetNextActiveStatisticServiceQueue overload takes the action type as a string.
        /// </summary>
        StatisticServiceQueue GetNextSupplierStatisticServiceQueue(ActionType actionType);

        /// <summary>
        /// GetTotalDocumentsCount below is keyed by the same supplier and parent sender group pair.
        /// </summary>
        List<string> GetDocumentsForSupplierStatistic(int supplierId, int parentSenderGroupId, int docCount);

        /// <summary>
        /// loadProcessedDark also appears on GetFilesToTrain, so both calls can be given the same
        /// choice about documents processed dark.
        /// </summary>
        void UpdateDocumentCounterForSupplierMonitorResult(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds, bool loadProcessedDark);

        int GetTotalDocumentsCount(int supplierId, int parentSenderGroupId);

        /// <summary>
        /// Removes queue and document entries by age, while DeleteQueueEntry removes one queue
        /// entry.
        /// </summary>
        void DeleteQueueAndDocumentEntriesOlderThenDate(DateTime date);

        void DeleteQueueEntry(StatisticServiceQueue queue);

        StatisticServiceQueue GetNextRecognitionForTrainingServiceQueue(ActionType actionType);

        List<StatisticServiceQueueDocument> GetServiceQueueDocuments(int serviceQueueId);

        void UpdateStatisticServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument);

        /// <summary>
        /// Per-document flags are written by archive id: can-process-dark here, and processed-dark
        /// and the last recognized-for-training time further down.
        /// </summary>
        void SetCanProcessDark(string archiveId, bool canProcessDark);

        /// <summary>
        /// GetTrainedFiles further down returns the same FileLoadFile type for a supplier and
        /// client.
        /// </summary>
        List<FileLoadFile> GetFilesToTrain(int supplierId, int parentSenderGroupId, int maxCount, bool loadProcessedDark, int clientId);

        /// <summary>
        /// groupFields and isDoctype default to false, so callers may leave them out.
        /// </summary>
        List<StatisticOverviewData> GetStatisticOverviewDatasForFields(int profileId, int clientId, List<string> archiveIds, List<int> allFieldsForProfile, AddressType addressType, int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields = false, bool isDoctype = false);

        /// <summary>
        /// Ignored-field settings are keyed by field id, optionally with supplier and doctype. The
        /// overloads taking only a field id involve neither.
        /// </summary>
        void RemoveIgnoringFieldForDocTypeAndAllSuppliers(int fieldId, int doctypeId);

        void RemoveIgnoringField(int fieldId, int supplierId);

        void RemoveIgnoringField(int fieldId);

        void AddIgnoringField(int fieldId, int supplierId, int doctypeId, bool ignored);

        void AddIgnoringField(int fieldId);

        /// <summary>
        /// This setter and GetIgnoredDoctypeForStatistic work on a single bool setting that takes
        /// no id.
        /// </summary>
        void SetIgnoredDoctypeForStatistic(bool ignored);

        bool GetIgnoredDoctypeForStatistic();

        void RemoveIgnoringFieldForAllSuppliers(int fieldId);

        void SortoutNotRelevantFieldsForStatistic(List<int> allFieldsForProfile, int supplierId);

        /// <summary>
        /// One overload selects by action type string, client, profile, status and action name; the
        /// other selects by queue id alone.
        /// </summary>
        StatisticServiceQueue GetNextActiveStatisticServiceQueue(string actionType, int clientId, int profileId, Status status, string actionName);

        bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId);

        /// <summary>
        /// Returns a nullable bool, so unlike IgnoringFieldEnabled it can report a third state
        /// besides true and false.
        /// </summary>
        bool? IgnoringFieldEnabledExact(int fieldId, int supplierId, int doctypeId);

        /// <summary>
        /// Resolves a sender name from an external number, scoped by client, document input type
        /// and profile.
        /// </summary>
        string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId);

        StatisticServiceQueue GetNextActiveStatisticServiceQueue(int queueId);

        /// <summary>
        /// Trained-rule counts are returned as DataTables for the given client ids rather than as
        /// typed objects.
        /// </summary>
        DataTable GetNumberOfTrainedFingerprintRulesForClients(List<int> clientIds);

        DataTable GetNumberOfTrainedRulesFields(List<int> clientIds);

        DataTable GetNumberOfTrainedTableRules(List<int> clientIds);

        /// <summary>
        /// The per-client and per-doctype document figures each take a date from which documents
        /// are counted.
        /// </summary>
        DataTable GetDocumentsPerClient(DateTime documentsSinceDate);

        DataTable GetTopSendersPerClient(bool senderAreGlobal, int cleanupDays);

        /// <summary>
        /// IncreaseFileCountHistory below works on the same file count history, keyed there by
        /// external number, client, address type, profile and supplier.
        /// </summary>
        int GetFileCountHistory(int supplierClientId, string supplierCustomerSupplierNumber);

        DataTable GetDocumentPerDoctype(DateTime documentsSinceDate);

        DataTable GetDocumentCountPerClient(DateTime documentsSinceDate);

        int GetNumberOfTrainedFieldsRules(int supplierId);

        DataTable GetTrainingOverview(List<int> clientIds);

        void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config);

        /// <summary>
        /// Returns a double for the given monitor result, archive ids and sender field.
        /// </summary>
        double GetAddressPercentage(StatisticMonitorResult supplierMonitorResult, List<string> archiveIds, int senderFieldId);

        void IncreaseFileCountHistory(string externalNumber, int clientId, AddressType addressType, Profile profile, Supplier supplier);

        DataTable GetFieldStatisticOverviewPerDocument(List<string> clientIds, DateTime checkDocumentsSince);

        StatisticServiceQueue GetStatisticServiceQueueForSupplier(int supplierId);

        void AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(int id);

        List<int> GetStatisticIgnoredFieldsForSupplier(int supplierId);

        void DeleteIgnoredFieldsForSupplier(int supplierId);

        bool NeedsStatisticRun();

        /// <summary>
        /// Dark-processing figures for client ids since a date come back as DataTables, while
        /// GetDarkProcessingQuoteForSupplier returns one decimal for one supplier.
        /// </summary>
        DataTable GetDarkProcessingQuote(List<int> clientIds, DateTime checkDocumentsSince);

        DataTable GetDocumentDarkProcessingInfo(List<int> clientIds, DateTime checkDocumentsSince);

        List<FileLoadFile> GetTrainedFiles(int supplierId, int clientId);

        bool IgnoringSupplierEnabled(int supplierId);

        /// <summary>
        /// Returns only the Status of one queue entry, looked up by its id.
        /// </summary>
        Status GetStatusForStatisticServiceQueue(int queueId);

        IList<IgnoredFieldsForStatistic> GetIgnoredFieldsForStatistic(int fieldId);

        void SetLastRecognizedForTrainingOn(string archiveId);

        void SetProcessedDark(string archiveId, bool processedDark);

        /// <summary>
        /// Returns an int priority. ChangePriority below takes a new priority together with the
        /// completion and recognition steps and the supplier number, client, profile and sender
        /// field.
        /// </summary>
        int GetNewPriority();

        /// <summary>
        /// Gets a list of process steps, the supplier that is currently worked on is assigned to
        /// </summary>
        /// <returns>list of tuples of process step and the assigned id (documentId or fileId)</returns>
        List<Tuple<string, int>> GetSuppliersWorkingInRecognition();

        void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio);

        DataTable GetExportSourcesByDate(List<int> clientIds, DateTime documentsSinceDate);

        /// <summary>
        /// Each tuple holds two ints and a DateTime for suppliers reported as changed since
        /// lastCheck.
        /// </summary>
        List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck);

        /// <summary>
        /// Determines whether the current supplier already has a service queue entry.
        /// </summary>
        /// <param name="supplier">The supplier.</param>
        /// <param name="profile">The profile.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>
        ///   <c>true</c> if [the current supplier already has a service queue entry] [the specified supplier identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool HasServiceQueueEntry(Supplier supplier, Profile profile, int clientId);

        /// <summary>
        /// A number of documents a certain supplier has to show a certain document status is returned.
        /// If supplier-id is -1, all suppliers are queried.
        /// If DocumentState is null, all documents are queried.
        /// </summary>
        /// <param name="supplierClientId"></param>
        /// <param name="supplierId"></param>
        /// <param name="documentStates"></param>
        /// <returns></returns>
        int GetDocumentsForSupplierByState(int supplierClientId, int supplierId,
                                                                       DocumentStatus[] documentStates);

        /// <summary>
        /// Takes a list of archive ids as strings and returns a single int count.
        /// </summary>
        int GetCountOfAutomaticExports(List<string> archiveIds);

        /// <summary>
        /// Unlike GetDarkProcessingQuote, which returns rows per client, this returns a single
        /// decimal for one supplier id.
        /// </summary>
        decimal GetDarkProcessingQuoteForSupplier(int supplierId);
    }
}
