/*
 * Declares the statistic service contract on top of IService. It covers completion import, the
 * statistic service queue, training recognition, per-field ignore flags for statistics, statistic
 * overview and monitor results, and reporting queries. Most members are keyed by archive ids, a
 * Supplier or supplier id, and client and profile ids, and many also take an ActionType. Queue
 * entries are inserted through several Insert* members, read back by queue id with
 * GetStatisticServiceQueue or GetStatusForStatisticServiceQueue, and written back with
 * UpdateServiceQueue. The reporting members near the end return DataTable results, most of them
 * filtered by a list of client ids and a start date.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Core.IServices
{
    public interface IStatisticService : IService
    {
        void UpdateSenderNumber(string archiveId, string senderNumber, int supplierId);

        /// <summary>
        /// There are three ImportCompletionData overloads: one takes a list of archive ids, one
        /// takes a single archive id, and one takes a profile with an importAllArchiveIds flag.
        /// Only that last overload returns a CompletionImportResult; the other two return void.
        /// </summary>
        void ImportCompletionData(List<string> archiveIds, Profile profile);

        CompletionImportResult ImportCompletionData(Profile profile, bool importAllArchiveIds);

        void ImportCompletionData(string archiveId, Profile profile);

        /// <summary>
        /// CompletionImportNecessary follows the same split, with no argument, a list of archive
        /// ids or a single archive id, and each overload answers with a bool.
        /// </summary>
        bool CompletionImportNecessary();

        bool CompletionImportNecessary(List<string> archiveIds);

        bool CompletionImportNecessary(string archiveId);

        void InsertStatisticQueueEntryFromRecognition(Domain.ValueObjects.Recognition.RecognitionDocument document);

        /// <summary>
        /// The recognition to run is passed in by the caller as a Recognize argument, together with
        /// the archive connection and an ActionType.
        /// </summary>
        void RunTrainingRecognition(Recognize runRecognition, IArchiveConnection archiveConnection, ActionType actionType);

        void RunSupplierStatistic(ActionType actionType);

        /// <summary>
        /// Queue inserts come in several shapes: this one takes archive ids plus a customer
        /// supplier number and ids. The early-training and supplier-statistic variants take a
        /// supplier number string, and one supplier-statistic overload takes only archive ids.
        /// </summary>
        void InsertStatisticQueueEntryForTrainingRecognition(List<string> archiveIds, string customerSupplierNumber, int clientId, int profileId, ActionType actionType);

        /// <summary>
        /// GetStatisticData and the GetStatisticOverviewData* members all return a List of
        /// StatisticOverviewData and start with the same supplier, profileId, clientId and
        /// addressType parameters. They differ in their filters: archive id lists, field id lists
        /// and a bool about ignored fields.
        /// </summary>
        List<StatisticOverviewData> GetStatisticData(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            List<string> archiveIds, bool removeIgnoredFields, IList<int> fieldsIds);

        /// <summary>
        /// In this overload the bool comes before the archive id list, and in the next overload it
        /// comes after it. Both signatures are legal, so arguments must be matched by position and
        /// type with care.
        /// </summary>
        List<StatisticOverviewData> GetStatisticOverviewDataForFields(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            bool removeIgnoredFields, List<string> archiveIdsFromLearningTool);

        List<StatisticOverviewData> GetStatisticOverviewDataForFields(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            List<string> archiveIds, bool removeIgnoredFields);

        /// <summary>
        /// This is the only overload that takes field ids as IEnumerable&lt;int&gt;;
        /// GetStatisticData takes them as IList&lt;int&gt; instead.
        /// </summary>
        List<StatisticOverviewData> GetStatisticOverviewDataForFields(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            List<string> archiveIds, IEnumerable<int> fieldsIds, bool removeIgnoredFields);

        /// <summary>
        /// groupFields defaults to false, so callers that leave it out get the ungrouped form. The
        /// other doctype overload takes two archive id lists, archiveIds and
        /// archiveIdsFromTraining.
        /// </summary>
        List<StatisticOverviewData> GetStatisticOverviewDataForDoctype(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            bool checkIgnoredFields, List<string> archiveIdsFromTraining, bool groupFields = false);

        /// <summary>
        /// This name and its overload use the plural Datas. The second overload names its first
        /// parameter Supplier with a capital letter, which matters only to callers that use named
        /// arguments.
        /// </summary>
        List<StatisticOverviewData> GetStatisticOverviewDatasForSupplier(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType, 
            bool checkForIgnoredFields, List<string> archiveIdsFromTraining);

        List<StatisticOverviewData> GetStatisticOverviewDataForDoctype(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType,
            List<string> archiveIds, bool removeIgnoredFields, List<string> archiveIdsFromTraining, bool groupFields = false);

        List<StatisticOverviewData> GetStatisticOverviewDatasForSupplier(Supplier Supplier,
            int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType, List<string> archiveIds, bool removeIgnoredFields, List<string> archiveIdsFromTraining);

        /// <summary>
        /// Unlike the list-returning members, this returns a StatisticOverviewDataContainer. That
        /// is the type SplittFieldOverviewData takes with a void return, so the effect of that call
        /// can only show up through the container or other state.
        /// </summary>
        StatisticOverviewDataContainer GetStatisticOverviewDataForLearningTool(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType, List<string> archiveIds);

        List<StatisticOverviewData> GetStatisticOverviewDataForTables(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType, List<string> archiveIds);

        void SplittFieldOverviewData(StatisticOverviewDataContainer statisticContainer);

        void AddIgnoringField(int fieldId, int supplierId, int doctypeId, bool ignored);

        void DeleteIgnoredFieldsForSupplier(int supplierId);

        /// <summary>
        /// The cutoff is a DateTime, not a day count like the cleanupDays parameter of
        /// GetTopSendersPerClient.
        /// </summary>
        void DeleteQueueAndDocumentEntriesOlderThenDate(System.DateTime queueDate);

        void InsertStatisticServiceQueueForEarlyTraining(string supplierNumber, int clientId, int profileId, ActionType actionType);

        /// <summary>
        /// Takes a queueId alongside the supplier keys; RunStatisticEventsForSupplierStatistic has
        /// the same shape without archive ids. The parameter here is spelled addrressType, which
        /// matters only for named arguments.
        /// </summary>
        void RunStatisticEvents(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addrressType, int queueId,
            List<string> archiveIds);

        /// <summary>
        /// Two SwitchIgnoringField overloads take one field id or a list of them. SetIgnoringField
        /// takes an explicit valueToSet instead, and all three carry a recalcStatistic flag and a
        /// doctypeId. AddIgnoringField takes an ignored bool but no client or profile.
        /// </summary>
        void SwitchIgnoringField(int fieldId, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId);

        void SwitchIgnoringField(List<int> fieldIds, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId);

        void SetIgnoringField(List<int> fieldIds, int supplierId, int clientId, int profileId, bool recalcStatistic, int doctypeId, bool valueToSet);

        /// <summary>
        /// IgnoringFieldEnabled returns bool, while IgnoringFieldEnabledExact returns bool?, so
        /// callers of the exact variant must handle a null result.
        /// </summary>
        bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId);

        bool? IgnoringFieldEnabledExact(int fieldId, int supplierId, int doctypeId);

        bool IsEnabledForStatistic(int fieldId, int supplierId, int doctypeId);

        /// <summary>
        /// Takes a DocumentInputType from another namespace. CreateStatisticMonitorResults takes
        /// the same four leading arguments plus an ActionType.
        /// </summary>
        string GetSenderName(string externalNumber, int clientId, CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId);

        void RerunStatisticAndTrainingRecognitionForSupplier(Domain.Entities.Suppliers.Supplier supplier, int clientId, int profileId);

        void MoveDocumentsToRecognition(Supplier supplier, WorkflowFullConfigData workflowConfig, int clientId, int profileId);

        void InsertStatisticServiceQueueForSupplierStatistic(string supplierNumber, int clientId, int profileId, ActionType actionType);

        void UpdateServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument);

        void IncreaseExportedDocCountForAddress(DocumentContainer documentContainer, Profile profile);

        List<FileLoadFile> GetFilesToTrain(Supplier supplier, int clientId, int profileId, int maxCount);

        List<FileLoadFile> GetTrainedFiles(int clientId, Supplier supplier, bool fullSenderGroup = false);

        List<FileLoadFile> GetTrainedFiles(int clientId, int supplierId);

        void RunStatisticEventsForSupplierStatistic(Supplier supplier, int profileId, int clientId, Domain.Entities.Addresses.AddressConnections.AddressType addressType, int queueId);

        void SetSenderNumberAndRunSupplierStatisticFromCompletion(DocumentContainer documentContainer, Profile profile);

        Status GetStatusForStatisticServiceQueue(int queueId);

        StatisticServiceQueue GetStatisticServiceQueue(int queueId);

        void UpdateServiceQueue(StatisticServiceQueue queue);

        /// <summary>
        /// Both MustRecognize overloads take and return List&lt;string&gt;. One is scoped by client
        /// id and sender number; the other takes only the list.
        /// </summary>
        List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber);

        void SetProcessedDark(string archiveId, bool processedDark);

        void SetLastRecognizedForTrainingOn(string archiveId);

        void InsertStatisticServiceQueueForSupplierStatistic(List<string> archiveIds);

        List<Supplier> GetSuppliersWorkingInRecognition(Profile profile);

        /// <summary>
        /// lastLoadOn is passed by ref, so the call can overwrite the caller's variable, and
        /// callers must pass an assignable DateTime variable.
        /// </summary>
        List<Supplier> GetChangedSupplier(Profile profile, ref System.DateTime lastLoadOn);

        bool HasServiceQueueEntry(Supplier supplier, Profile profile, int clientId);

        List<StatisticOverviewData> GetStatisticOverviewDataForTables(Domain.Entities.Suppliers.Supplier supplier, int profileId, int clientId,
            Domain.Entities.Addresses.AddressConnections.AddressType addressType, List<string> archiveIds, List<int> tableIds);

        /// <summary>
        /// The reporting members from here on mostly return DataTable, so this contract fixes no
        /// column names or types. Callers and implementations must agree on them separately.
        /// </summary>
        DataTable GetDarkProcessingQuote(List<int> clientIds, System.DateTime checkDocumentsSince);

        DataTable GetDocumentDarkProcessingInfo(List<int> clientIds, System.DateTime checkDocumentsSince);

        decimal GetDarkProcessingQuoteForSupplier(int supplierId);

        DataTable GetExportSourcesByDate(List<int> clientIds, System.DateTime documentsSinceDate);

        DataTable GetFieldStatisticOverviewPerDocument(List<int> clientIds, System.DateTime checkDocumentsSince);

        DataTable GetDocumentsPerClient(System.DateTime documentsSinceDate);

        DataTable GetTopSendersPerClient(bool senderAreGlobal, int cleanupDays);

        /// <summary>
        /// documentStatus is a params array, so callers may list any number of DocumentStatus
        /// values, including none.
        /// </summary>
        int GetDocumentsForSupplierByState(int supplierClientId, int supplierId, params DocumentStatus[] documentStatus);

        int GetFileCountHistory(int supplierClientId, string supplierCustomerSupplierNumber);

        DataTable GetDocumentCountPerClient(System.DateTime documentsSinceDate);

        DataTable GetDocumentPerDoctype(System.DateTime documentsSinceDate);

        DataTable GetNumberOfTrainedFingerprintRulesForClients(List<int> clientIds);

        DataTable GetNumberOfTrainedRulesFields(List<int> clientIds);

        DataTable GetNumberOfTotalTrainedRules(List<int> clientIds);

        DataTable GetNumberOfTotalTrainedRulesGrouped(List<int> clientIds);

        int GetNumberOfTrainedFieldsRules(int supplierId);

        DataTable GetTrainingOverview(List<int> clientIds);

        List<string> MustRecognize(List<string> files);

        void SetNameForStatisticResult(StatisticMonitorResult statisticResult);

        StatisticServiceQueue GetStatisticServiceQueueForSupplier(int supplierId);

        List<int> GetStatisticIgnoredFieldsForSupplier(int supplierId);

        void AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(int docTypeFieldId);

        void AddIgnoringFieldForAllSuppliers(int fieldId);

        void SetIgnoredDoctypeForStatistic(bool ignored);

        bool GetIgnoredDoctypeForStatistic();

        void RemoveIgnoringFieldWithoutStatistic(int fieldId);

        void RemoveIgnoringFieldForDocTypeAndAllSuppliers(int fieldId, int doctypeId);

        void AddIgnoringFieldWithoutStatistic(int fieldId);

        bool NeedsStatisticRun();

        /// <summary>
        /// CreateStatisticMonitorResults, FillAndUpdateStatisticMonitorResult and
        /// RefreshQuotaAndCounters all return a StatisticMonitorResult. The latter two also take
        /// one, so calls can be chained on a single result.
        /// </summary>
        StatisticMonitorResult CreateStatisticMonitorResults(string externalNumber, int clientId, CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId, ActionType actionType);

        StatisticMonitorResult FillAndUpdateStatisticMonitorResult(ActionType actionType, StatisticMonitorResult statisticMonitorResult);

        StatisticMonitorResult RefreshQuotaAndCounters(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds, Profile profile, Supplier supplier);

        DataTable GetClassificationKeywordsPerSender(List<int> clientIds);

        IList<IgnoredFieldsForStatistic> GetIgnoredFieldsForStatistic(int fieldId);

        int GetProcessedDark(List<string> archiveIds);

        /// <summary>
        /// timeOutInSeconds defaults to 0, and what 0 means is left to the implementation.
        /// </summary>
        void RefreshAllStatisticResults(int timeOutInSeconds = 0);

        void RefreshInvalidStatisticResults();
    }
}
