namespace valreza.Workflow.Stations.WebConnectionProxy {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WebConnectionServiceClient : System.ServiceModel.ClientBase<valreza.Workflow.Stations.WebConnectionProxy.IWebConnectionService>, valreza.Workflow.Stations.WebConnectionProxy.IWebConnectionService {

        public WebConnectionServiceClient() {
        }

        public WebConnectionServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public WebConnectionServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WebConnectionServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WebConnectionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.DateTime GetLastChangeOnForLookupRule() {
            return base.Channel.GetLastChangeOnForLookupRule();
        }

        public byte[] GetLookupRulesForAdmin(int lookupTableId) {
            return base.Channel.GetLookupRulesForAdmin(lookupTableId);
        }

        public byte[] GetAddressConfigById(int id) {
            return base.Channel.GetAddressConfigById(id);
        }

        public byte[] GetAddressConfigMapping(int clientId, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType) {
            return base.Channel.GetAddressConfigMapping(clientId, profileId, addressType);
        }

        public byte[] GetAddressConfigMappings() {
            return base.Channel.GetAddressConfigMappings();
        }

        public byte[] GetClient(int id) {
            return base.Channel.GetClient(id);
        }

        public byte[] GetAddressesForClient(int clientId) {
            return base.Channel.GetAddressesForClient(clientId);
        }

        public byte[] GetCustomSettings(byte[] container, bool searchExact, int processingStep, string eventName) {
            return base.Channel.GetCustomSettings(container, searchExact, processingStep, eventName);
        }

        public byte[] GetCustomSettingsWithoutArchiveIdSet() {
            return base.Channel.GetCustomSettingsWithoutArchiveIdSet();
        }

        public bool LastChangeOnChangedForRegexList(System.DateTime lastChangeOn, int regexListId) {
            return base.Channel.LastChangeOnChangedForRegexList(lastChangeOn, regexListId);
        }

        public byte[] GetDocumentById(string docId) {
            return base.Channel.GetDocumentById(docId);
        }

        public byte[] GetQaLevel(int fieldId, int profileId, int supplierId) {
            return base.Channel.GetQaLevel(fieldId, profileId, supplierId);
        }

        public byte[] GetLineItemTypesByTableId(int tableId) {
            return base.Channel.GetLineItemTypesByTableId(tableId);
        }

        public System.Tuple<string, int>[] GetSuppliersWorkingInRecognition() {
            return base.Channel.GetSuppliersWorkingInRecognition();
        }

        public System.Tuple<int, System.DateTime, int>[] GetChangedSupplier(System.DateTime lastCheck) {
            return base.Channel.GetChangedSupplier(lastCheck);
        }

        public byte[] GetSuppliersForQsMonitorByCache(int profileId, int[] clientIds, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int count) {
            return base.Channel.GetSuppliersForQsMonitorByCache(profileId, clientIds, addressType, count);
        }

        public int[] GetFieldIdsByLineItemTypeId(int lineItemTypeId) {
            return base.Channel.GetFieldIdsByLineItemTypeId(lineItemTypeId);
        }

        public string[] GetAllFieldNames() {
            return base.Channel.GetAllFieldNames();
        }

        public int InsertField(byte[] field) {
            return base.Channel.InsertField(field);
        }

        public void InsertFieldTypeRelation(int fieldId, int fieldTypeId) {
            base.Channel.InsertFieldTypeRelation(fieldId, fieldTypeId);
        }

        public byte[] GetAddressMapping(int addressConfigId, string externalNumber) {
            return base.Channel.GetAddressMapping(addressConfigId, externalNumber);
        }

        public byte[] GetAllSuppliers() {
            return base.Channel.GetAllSuppliers();
        }

        public byte[] GetSupplier(int supplierId) {
            return base.Channel.GetSupplier(supplierId);
        }

        public string GetSenderName(string externalNumber, int clientId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId) {
            return base.Channel.GetSenderName(externalNumber, clientId, documentInputType, profileId);
        }

        public byte[] GetLookupRuleById(int id) {
            return base.Channel.GetLookupRuleById(id);
        }

        public byte[] GetAddressById(int id) {
            return base.Channel.GetAddressById(id);
        }

        public byte[] GetAddressMappingByNumber(int clientId, int addressConfigId, string externalNumber) {
            return base.Channel.GetAddressMappingByNumber(clientId, addressConfigId, externalNumber);
        }

        public bool ContactExists(int clientId, string supplierNumber, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType) {
            return base.Channel.ContactExists(clientId, supplierNumber, profileId, addressType);
        }

        public byte[] GetContactContainer(int clientId, string supplierNumber, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType) {
            return base.Channel.GetContactContainer(clientId, supplierNumber, profileId, addressType);
        }

        public byte[] GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId) {
            return base.Channel.GetContacts(clientId, supplierNumber, supplierName, supplierStreet, supplierZip, supplierCity, addressType, profileId);
        }

        public System.Collections.Generic.Dictionary<string, string> GetSupplierNames(string[] supplierNumbers, int[] clientIds, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType) {
            return base.Channel.GetSupplierNames(supplierNumbers, clientIds, profileId, addressType);
        }

        public byte[] CreateDatabaseSearchCacheForWeb(int valueListId, int clientId) {
            return base.Channel.CreateDatabaseSearchCacheForWeb(valueListId, clientId);
        }

        public byte[] GetValuesFromValueList(int valueListId, int ClientId, string searchText) {
            return base.Channel.GetValuesFromValueList(valueListId, ClientId, searchText);
        }

        public int[] CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column) {
            return base.Channel.CheckColumnForTextCompleteMatchFromValueList(valueListId, clientId, word, column);
        }

        public int[] CheckColumnForTextCompleteMatchFromValueList2(int valueListId, int clientId, string word, string column, string word2, string column2) {
            return base.Channel.CheckColumnForTextCompleteMatchFromValueList2(valueListId, clientId, word, column, word2, column2);
        }

        public int[] CheckColumnForTextCompleteMatchFromValueList3(int valueListId, int clientId, System.Collections.Generic.Dictionary<string, string> columnWordPairDictionary) {
            return base.Channel.CheckColumnForTextCompleteMatchFromValueList3(valueListId, clientId, columnWordPairDictionary);
        }

        public System.Collections.Generic.Dictionary<string, string[]> GetValuesByKeysFromValueList(int valueListId, int clientId, string[] keys) {
            return base.Channel.GetValuesByKeysFromValueList(valueListId, clientId, keys);
        }

        public bool ContainsKeyFromValueList(int valueListId, int clientId, string key) {
            return base.Channel.ContainsKeyFromValueList(valueListId, clientId, key);
        }

        public string[] GetColumnValuesFromValueList(int valueListId, int clientId, string columnName) {
            return base.Channel.GetColumnValuesFromValueList(valueListId, clientId, columnName);
        }

        public byte[] GetEntryByKeyFromValueList(int valueListId, int clientId, string key) {
            return base.Channel.GetEntryByKeyFromValueList(valueListId, clientId, key);
        }

        public int[] CheckColumnForContainingWordFromValueList(int valueListId, int clientId, string word, string column) {
            return base.Channel.CheckColumnForContainingWordFromValueList(valueListId, clientId, word, column);
        }

        public byte[] GetEntriesByKeysFromValueList(int valueListId, int clientId, string[] keys) {
            return base.Channel.GetEntriesByKeysFromValueList(valueListId, clientId, keys);
        }

        public string GetValueFromValueList(int valueListId, int clientId, string column, int index) {
            return base.Channel.GetValueFromValueList(valueListId, clientId, column, index);
        }

        public string[] GetValuesAsListFromValueList(int valueListId, int clientId, string column) {
            return base.Channel.GetValuesAsListFromValueList(valueListId, clientId, column);
        }

        public byte[] GetAllEntriesFromValueList(int valueListId, int clientId) {
            return base.Channel.GetAllEntriesFromValueList(valueListId, clientId);
        }

        public bool ContainsKeyValueFromValueList(int valueListId, int clientId, string keyValue) {
            return base.Channel.ContainsKeyValueFromValueList(valueListId, clientId, keyValue);
        }

        public byte[] GetValuesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int ClientId, string searchText) {
            return base.Channel.GetValuesFromAddresses(addressConfigId, addressType, profileId, ClientId, searchText);
        }

        public int[] CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column) {
            return base.Channel.CheckColumnForTextCompleteMatchFromAddresses(addressConfigId, addressType, profileId, clientId, word, column);
        }

        public int[] CheckColumnForTextCompleteMatchFromAddresses2(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column, string word2, string column2) {
            return base.Channel.CheckColumnForTextCompleteMatchFromAddresses2(addressConfigId, addressType, profileId, clientId, word, column, word2, column2);
        }

        public int[] CheckColumnForTextCompleteMatchFromAddresses3(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, System.Collections.Generic.Dictionary<string, string> columnWordPairDictionary) {
            return base.Channel.CheckColumnForTextCompleteMatchFromAddresses3(addressConfigId, addressType, profileId, clientId, columnWordPairDictionary);
        }

        public System.Collections.Generic.Dictionary<string, string[]> GetValuesByKeysFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string[] keys) {
            return base.Channel.GetValuesByKeysFromAddresses(addressConfigId, addressType, profileId, clientId, keys);
        }

        public bool ContainsKeyFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string key) {
            return base.Channel.ContainsKeyFromAddresses(addressConfigId, addressType, profileId, clientId, key);
        }

        public string[] GetColumnValuesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string columnName) {
            return base.Channel.GetColumnValuesFromAddresses(addressConfigId, addressType, profileId, clientId, columnName);
        }

        public byte[] GetEntryByKeyFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string key) {
            return base.Channel.GetEntryByKeyFromAddresses(addressConfigId, addressType, profileId, clientId, key);
        }

        public int[] CheckColumnForContainingWordFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column) {
            return base.Channel.CheckColumnForContainingWordFromAddresses(addressConfigId, addressType, profileId, clientId, word, column);
        }

        public byte[] GetEntriesByKeysFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string[] keys) {
            return base.Channel.GetEntriesByKeysFromAddresses(addressConfigId, addressType, profileId, clientId, keys);
        }

        public string GetValueFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string column, int index) {
            return base.Channel.GetValueFromAddresses(addressConfigId, addressType, profileId, clientId, column, index);
        }

        public string[] GetValuesAsListFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string column) {
            return base.Channel.GetValuesAsListFromAddresses(addressConfigId, addressType, profileId, clientId, column);
        }

        public byte[] GetAllEntriesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId) {
            return base.Channel.GetAllEntriesFromAddresses(addressConfigId, addressType, profileId, clientId);
        }

        public bool ContainsKeyValueFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string keyValue) {
            return base.Channel.ContainsKeyValueFromAddresses(addressConfigId, addressType, profileId, clientId, keyValue);
        }

        public byte[] CreateDatabaseSearchCacheForAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int clientId, bool splitColumnValues, int profileId) {
            return base.Channel.CreateDatabaseSearchCacheForAddresses(addressConfigId, addressType, clientId, splitColumnValues, profileId);
        }

        public byte[] GetLookupTable(int id) {
            return base.Channel.GetLookupTable(id);
        }

        public byte[] FilterAddresses(byte[] address, int clientId, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int addressConfigId) {
            return base.Channel.FilterAddresses(address, clientId, profileId, addressType, addressConfigId);
        }

        public int InsertAddress(byte[] address) {
            return base.Channel.InsertAddress(address);
        }

        public int InsertAddressMapping(byte[] mapping) {
            return base.Channel.InsertAddressMapping(mapping);
        }

        public bool UpdateAddressMapping(byte[] mapping) {
            return base.Channel.UpdateAddressMapping(mapping);
        }

        public void SetCompletionValuesAndUpdateReferenceData(string archiveId, byte[] completionValues, int[] relevantFieldIds, int profileId, int clientId) {
            base.Channel.SetCompletionValuesAndUpdateReferenceData(archiveId, completionValues, relevantFieldIds, profileId, clientId);
        }

        public void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber) {
            base.Channel.UpdateSenderNumberFromCompletion(archiveId, senderNumber);
        }

        public int InsertStatisticServiceQueueDocument(byte[] document) {
            return base.Channel.InsertStatisticServiceQueueDocument(document);
        }

        public int InsertStatisticServiceQueue(byte[] queueEntry) {
            return base.Channel.InsertStatisticServiceQueue(queueEntry);
        }

        public byte[] GetNextActiveStatisticServiceQueue(int queueId) {
            return base.Channel.GetNextActiveStatisticServiceQueue(queueId);
        }

        public void InsertLogEntry(byte[] logEntry) {
            base.Channel.InsertLogEntry(logEntry);
        }

        public byte[] GetActiveVariantFingerprintIds(int supplierId) {
            return base.Channel.GetActiveVariantFingerprintIds(supplierId);
        }

        public byte[] GetFilesToTrain(int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, string addressNumber, int maxCount, bool loadProcessedDark) {
            return base.Channel.GetFilesToTrain(clientId, addressType, profileId, addressNumber, maxCount, loadProcessedDark);
        }

        public void UpdateFile(byte[] file) {
            base.Channel.UpdateFile(file);
        }

        public byte[] GetFileFieldStates(int fileId) {
            return base.Channel.GetFileFieldStates(fileId);
        }

        public byte[] GetSupplierOcrType(int supplierId) {
            return base.Channel.GetSupplierOcrType(supplierId);
        }

        public void UpdateSupplier(byte[] supplier) {
            base.Channel.UpdateSupplier(supplier);
        }

        public byte[] GetFileByArchiveId(string archiveId) {
            return base.Channel.GetFileByArchiveId(archiveId);
        }

        public byte[] GetAllLearningFields(int fingerprintId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetAllLearningFields(fingerprintId, tableType);
        }

        public byte[] GetAllUsers() {
            return base.Channel.GetAllUsers();
        }

        public void InsertPermission(byte[] permission) {
            base.Channel.InsertPermission(permission);
        }

        public byte[] GetServiceQueueDocuments(int serviceQueueId) {
            return base.Channel.GetServiceQueueDocuments(serviceQueueId);
        }

        public void UpdateStatisticServiceQueue(byte[] statEntry) {
            base.Channel.UpdateStatisticServiceQueue(statEntry);
        }

        public byte[] ReleaseLineItemsByFingerprintId(int fingerprintId) {
            return base.Channel.ReleaseLineItemsByFingerprintId(fingerprintId);
        }

        public void DeleteCacheField(byte[] cacheField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            base.Channel.DeleteCacheField(cacheField, tableType);
        }

        public void DeleteFieldtableField(byte[] learningField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            base.Channel.DeleteFieldtableField(learningField, tableType);
        }

        public void DeleteFieldResultsForLearningField(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            base.Channel.DeleteFieldResultsForLearningField(learningFieldId, tableType);
        }

        public byte[] GetTrainedLineItemsForSupplier(int supplierId) {
            return base.Channel.GetTrainedLineItemsForSupplier(supplierId);
        }

        public byte[] CreateDatabaseSearchCacheForAddresses2(byte[] addressConfig, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int clientId, bool splitColumnValues, int profileId) {
            return base.Channel.CreateDatabaseSearchCacheForAddresses2(addressConfig, addressType, clientId, splitColumnValues, profileId);
        }

        public string GetKeyword(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetKeyword(learningFieldId, tableType);
        }

        public string GetFieldvalue(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetFieldvalue(learningFieldId, tableType);
        }

        public byte[] GetFinalResult(string archiveId, string fieldName, int fieldId) {
            return base.Channel.GetFinalResult(archiveId, fieldName, fieldId);
        }

        public byte[] GetLineItemTypes() {
            return base.Channel.GetLineItemTypes();
        }

        public byte[] GetLearningField(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetLearningField(learningFieldId, tableType);
        }

        public byte[] LockFingerprint(int fingerprintId, string lockedBy, System.DateTime lockedUntil) {
            return base.Channel.LockFingerprint(fingerprintId, lockedBy, lockedUntil);
        }

        public byte[] GetFingerprintLock(int fingerprintId) {
            return base.Channel.GetFingerprintLock(fingerprintId);
        }

        public int InsertRelease(byte[] releaseToInsert) {
            return base.Channel.InsertRelease(releaseToInsert);
        }

        public byte[] GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId) {
            return base.Channel.GetLogEntriesByOtherInfoOrArchiveId(otherInfoOrArchiveId);
        }

        public string[] GetArchiveIdsByOtherInfo(string otherInfo) {
            return base.Channel.GetArchiveIdsByOtherInfo(otherInfo);
        }

        public byte[] GetFingerprintAndFieldIdsForFPForDoctype(int[] fingerprintIds, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetFingerprintAndFieldIdsForFPForDoctype(fingerprintIds, tableType);
        }

        public byte[] GetFingerprintAndFieldIdsForFP(int[] fingerprintIds, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetFingerprintAndFieldIdsForFP(fingerprintIds, tableType);
        }

        public int[] GetAllFingerprintIdsForSupplier(int supplierId, int profileId) {
            return base.Channel.GetAllFingerprintIdsForSupplier(supplierId, profileId);
        }

        public string[] MustRecognizeDocuments(string[] archiveIds, int clientId, string senderNumber) {
            return base.Channel.MustRecognizeDocuments(archiveIds, clientId, senderNumber);
        }

        public byte[] GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId) {
            return base.Channel.GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);
        }

        public byte[] GetAllSupplierFingerprintsForSupplier(int supplierId) {
            return base.Channel.GetAllSupplierFingerprintsForSupplier(supplierId);
        }

        public byte[] GetTrainedLineItemsForFile(int fileId, bool isProposal) {
            return base.Channel.GetTrainedLineItemsForFile(fileId, isProposal);
        }

        public System.DateTime ReleaseForLineItemsExist(int fingerprintId) {
            return base.Channel.ReleaseForLineItemsExist(fingerprintId);
        }

        public string[] GetDocumentsForSupplierStatistic(string externalNumber, int clientId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId, int docCount) {
            return base.Channel.GetDocumentsForSupplierStatistic(externalNumber, clientId, documentInputType, profileId, docCount);
        }

        public byte[] GetTablesStatisticConfiguration(int tableId, System.Nullable<int> supplierId) {
            return base.Channel.GetTablesStatisticConfiguration(tableId, supplierId);
        }

        public bool IgnoringFieldEnabled(int fieldId, int supplierId) {
            return base.Channel.IgnoringFieldEnabled(fieldId, supplierId);
        }

        public int GetLearningToolDoctype(string archiveId, valreza.CaptureThis.Common.Training.TrainControlMode trainControlMode) {
            return base.Channel.GetLearningToolDoctype(archiveId, trainControlMode);
        }

        public byte[] GetLearningFieldByFile(int fileId, int fieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetLearningFieldByFile(fileId, fieldId, tableType);
        }

        public byte[] GetAllLearningFieldsByFile(int fileId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetAllLearningFieldsByFile(fileId, tableType);
        }

        public byte[] GetAllCacheFieldsForFile(int fileId) {
            return base.Channel.GetAllCacheFieldsForFile(fileId);
        }

        public byte[] GetStatisticOverviewDatasForTables(int[] tablesForStatisticIds, string[] archiveIds) {
            return base.Channel.GetStatisticOverviewDatasForTables(tablesForStatisticIds, archiveIds);
        }

        public byte[] GetAllTablesStatisticConfiguration() {
            return base.Channel.GetAllTablesStatisticConfiguration();
        }

        public byte[] GetStatisticOverviewDatasForFields(string externalNumber, int profileId, int clientId, string[] archiveIds, int[] allFieldsForProfile, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int supplierId, bool checkForIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields, bool isDoctype) {
            return base.Channel.GetStatisticOverviewDatasForFields(externalNumber, profileId, clientId, archiveIds, allFieldsForProfile, addressType, supplierId, checkForIgnoredFields, useFreeFormAndTrainingInStat, groupFields, isDoctype);
        }

        public int GetCountOfSupplierFingerprintsForFile(int fileId) {
            return base.Channel.GetCountOfSupplierFingerprintsForFile(fileId);
        }

        public byte[] GetCompletionValueFinal(string archiveId, int fieldId) {
            return base.Channel.GetCompletionValueFinal(archiveId, fieldId);
        }

        public byte[] GetRecognitionResults(string archiveId) {
            return base.Channel.GetRecognitionResults(archiveId);
        }

        public byte[] GetSenderFreeFormProposalById(string archiveId) {
            return base.Channel.GetSenderFreeFormProposalById(archiveId);
        }

        public byte[] GetByArchiveId(string archiveId, valreza.CaptureThis.Common.Recognition.RecognitionSource source) {
            return base.Channel.GetByArchiveId(archiveId, source);
        }

        public int GetCountOfLearningFieldsForFile(valreza.CaptureThis.Common.Recognition.FieldtableType tableType, int fileId) {
            return base.Channel.GetCountOfLearningFieldsForFile(tableType, fileId);
        }

        public byte[] GetFingerprint(int id) {
            return base.Channel.GetFingerprint(id);
        }

        public bool CheckConnection() {
            return base.Channel.CheckConnection();
        }

        public byte[] GetAllDoctypes() {
            return base.Channel.GetAllDoctypes();
        }

        public byte[] GetAllFieldTypes() {
            return base.Channel.GetAllFieldTypes();
        }

        public byte[] GetUser(string userName, string password, bool silent) {
            return base.Channel.GetUser(userName, password, silent);
        }

        public byte[] GetCiRules(byte[] container, bool searchExact) {
            return base.Channel.GetCiRules(container, searchExact);
        }

        public byte[] GetAllDoctypeFields() {
            return base.Channel.GetAllDoctypeFields();
        }

        public byte[] GetProfile(string profileName) {
            return base.Channel.GetProfile(profileName);
        }

        public byte[] LoadActiveProfiles() {
            return base.Channel.LoadActiveProfiles();
        }

        public byte[] GetAllFeatureData(string guidOfDatabase) {
            return base.Channel.GetAllFeatureData(guidOfDatabase);
        }

        public void CreateInitialFeatureValidationEntry(System.Guid dbGuid) {
            base.Channel.CreateInitialFeatureValidationEntry(dbGuid);
        }

        public System.Guid GetOrCreateDataBaseID() {
            return base.Channel.GetOrCreateDataBaseID();
        }

        public int[] GetFieldValueListIds(byte[] field) {
            return base.Channel.GetFieldValueListIds(field);
        }

        public int[] GetFieldTypeRelations(byte[] field) {
            return base.Channel.GetFieldTypeRelations(field);
        }

        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, string>> GetFixedValuesForAllFields() {
            return base.Channel.GetFixedValuesForAllFields();
        }

        public byte[] GetFields() {
            return base.Channel.GetFields();
        }

        public byte[] GetAllDoctypeTables() {
            return base.Channel.GetAllDoctypeTables();
        }

        public string[] GetDoctypeNames() {
            return base.Channel.GetDoctypeNames();
        }

        public int[] GetFieldTypeFormatIds(int fieldtypeId) {
            return base.Channel.GetFieldTypeFormatIds(fieldtypeId);
        }

        public byte[] GetTables() {
            return base.Channel.GetTables();
        }

        public void InsertCiObject(byte[] obj) {
            base.Channel.InsertCiObject(obj);
        }

        public byte[] GetCaptureIntelligenceBase() {
            return base.Channel.GetCaptureIntelligenceBase();
        }

        public byte[] GetCultures() {
            return base.Channel.GetCultures();
        }

        public int[] GetFieldTypeSpecialFormatIds(int fieldtypeId) {
            return base.Channel.GetFieldTypeSpecialFormatIds(fieldtypeId);
        }

        public byte[] GetSettingContainers() {
            return base.Channel.GetSettingContainers();
        }

        public byte[] GetDoctype(int id) {
            return base.Channel.GetDoctype(id);
        }

        public System.DateTime GetLastChangeOn(string tableName) {
            return base.Channel.GetLastChangeOn(tableName);
        }

        public int GetRowCountOf(string tableName) {
            return base.Channel.GetRowCountOf(tableName);
        }

        public bool LastChangeOnChangedForProfileId(System.DateTime lastChangeOn, int profileId) {
            return base.Channel.LastChangeOnChangedForProfileId(lastChangeOn, profileId);
        }

        public byte[] GetValueList(int listId) {
            return base.Channel.GetValueList(listId);
        }

        public byte[] GetListColumns(int listId) {
            return base.Channel.GetListColumns(listId);
        }

        public bool ValueTableExists(int listId) {
            return base.Channel.ValueTableExists(listId);
        }

        public byte[] GetListValues(int listId, byte[] columns) {
            return base.Channel.GetListValues(listId, columns);
        }

        public bool MustReloadValueList(System.DateTime lastChangeOn, int valueListId, byte[] description, int rowsInCache, int clientId) {
            return base.Channel.MustReloadValueList(lastChangeOn, valueListId, description, rowsInCache, clientId);
        }

        public byte[] GetFormats() {
            return base.Channel.GetFormats();
        }

        public byte[] GetAllSpecialFormats() {
            return base.Channel.GetAllSpecialFormats();
        }

        public byte[] GetRegexLists() {
            return base.Channel.GetRegexLists();
        }

        public byte[] GetClients() {
            return base.Channel.GetClients();
        }

        public byte[] GetLookupTables() {
            return base.Channel.GetLookupTables();
        }

        public byte[] GetUserPermissions(int userId) {
            return base.Channel.GetUserPermissions(userId);
        }

        public byte[] FillMonitor(int profileId, int userId, string[] userNameFilter, byte[] filter, int[] clientIds) {
            return base.Channel.FillMonitor(profileId, userId, userNameFilter, filter, clientIds);
        }

        public int GetDocumentCount(int processingStep, int[] clientIds) {
            return base.Channel.GetDocumentCount(processingStep, clientIds);
        }

        public byte[] GetLookupRule() {
            return base.Channel.GetLookupRule();
        }

        public void UpdateDocument(byte[] document) {
            base.Channel.UpdateDocument(document);
        }

        public string InsertDocument(byte[] document) {
            return base.Channel.InsertDocument(document);
        }

        public byte[] GetLogEntriesByArchiveId(string archiveId, string stationName) {
            return base.Channel.GetLogEntriesByArchiveId(archiveId, stationName);
        }

        public void EnableAllSupplierWarnings() {
            base.Channel.EnableAllSupplierWarnings();
        }

        public void UpdateLookupRule(byte[] rule) {
            base.Channel.UpdateLookupRule(rule);
        }

        public void UpdateLookupRulePriority(byte[] rule) {
            base.Channel.UpdateLookupRulePriority(rule);
        }

        public byte[] GetTrainedFiles(int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, string supplierNumber) {
            return base.Channel.GetTrainedFiles(clientId, addressType, profileId, supplierNumber);
        }

        public int InsertOrUpdateTablesStatisticConfiguration(byte[] tablesStatisticConfiguration) {
            return base.Channel.InsertOrUpdateTablesStatisticConfiguration(tablesStatisticConfiguration);
        }

        public void DeleteTablesStatisticConfiguration(byte[] tablesStatisticConfiguration) {
            base.Channel.DeleteTablesStatisticConfiguration(tablesStatisticConfiguration);
        }

        public byte[] GetAddressWhitelist() {
            return base.Channel.GetAddressWhitelist();
        }

        public byte[] GetAddressBlacklist() {
            return base.Channel.GetAddressBlacklist();
        }

        public int[] GetPermissionsForGroups(int[] userGroupIds) {
            return base.Channel.GetPermissionsForGroups(userGroupIds);
        }

        public int[] GetGroupClientPermissions(int userGroupId, int clientId) {
            return base.Channel.GetGroupClientPermissions(userGroupId, clientId);
        }

        public int[] GetGroupsForUserById(int userId) {
            return base.Channel.GetGroupsForUserById(userId);
        }

        public byte[] GetGroupsForUser(byte[] user) {
            return base.Channel.GetGroupsForUser(user);
        }

        public string GetStoredPassword(string userName) {
            return base.Channel.GetStoredPassword(userName);
        }

        public byte[] GetTrainedLineItem(int id) {
            return base.Channel.GetTrainedLineItem(id);
        }

        public void DeleteTrainedLineItemDataForTable(int tableId) {
            base.Channel.DeleteTrainedLineItemDataForTable(tableId);
        }

        public void DeleteQueueEntry(byte[] queue) {
            base.Channel.DeleteQueueEntry(queue);
        }

        public void UpdateStatisticServiceQueueDocument(byte[] statisticServiceQueueDocument) {
            base.Channel.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);
        }

        public byte[] GetAllVariantFingerprintIds(int supplierId) {
            return base.Channel.GetAllVariantFingerprintIds(supplierId);
        }

        public string[] GetAllUserNames() {
            return base.Channel.GetAllUserNames();
        }

        public byte[] GetUsersForGroup(byte[] userGroup) {
            return base.Channel.GetUsersForGroup(userGroup);
        }

        public byte[] GetPermissionsForGroup(byte[] userGroup) {
            return base.Channel.GetPermissionsForGroup(userGroup);
        }

        public string[] GetAllGroupNames() {
            return base.Channel.GetAllGroupNames();
        }

        public byte[] GetAllGroups() {
            return base.Channel.GetAllGroups();
        }

        public byte[] GetAllPermissions() {
            return base.Channel.GetAllPermissions();
        }

        public int GetPermissionId(byte[] permission) {
            return base.Channel.GetPermissionId(permission);
        }

        public byte[] GetPermission(int permissionId) {
            return base.Channel.GetPermission(permissionId);
        }

        public byte[] GetValueLists() {
            return base.Channel.GetValueLists();
        }

        public void DeleteAttachedFormat(byte[] format) {
            base.Channel.DeleteAttachedFormat(format);
        }

        public int InsertTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData) {
            return base.Channel.InsertTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public void UpdateTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData) {
            base.Channel.UpdateTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public int InsertTrainedLineItemSet(byte[] trainedLineItemSet) {
            return base.Channel.InsertTrainedLineItemSet(trainedLineItemSet);
        }

        public void DeleteTrainedLineItemSet(byte[] trainedLineItemSet) {
            base.Channel.DeleteTrainedLineItemSet(trainedLineItemSet);
        }

        public void UpdateTrainedLineItemSet(byte[] trainedLineItemSet) {
            base.Channel.UpdateTrainedLineItemSet(trainedLineItemSet);
        }

        public int InsertTrainedLineItemData(byte[] trainedLineItem, bool isProposal) {
            return base.Channel.InsertTrainedLineItemData(trainedLineItem, isProposal);
        }

        public void UpdateTrainedLineItemData(byte[] trainedLineItem, bool isProposal) {
            base.Channel.UpdateTrainedLineItemData(trainedLineItem, isProposal);
        }

        public byte[] GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId) {
            return base.Channel.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);
        }

        public byte[] GetSupplierMonitorResultByNumber(string externalNumber, int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId) {
            return base.Channel.GetSupplierMonitorResultByNumber(externalNumber, clientId, addressType, profileId);
        }

        public string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId) {
            return base.Channel.GetCustomerSupplierNumberForArchiveId(archiveId, profileId);
        }

        public int GetProfileIdByArchiveId(string archiveId) {
            return base.Channel.GetProfileIdByArchiveId(archiveId);
        }

        public byte[] GetAttachedFormats(System.DateTime lastChangeOn) {
            return base.Channel.GetAttachedFormats(lastChangeOn);
        }

        public void SetLastRecognizedForTrainingOn(string archiveId) {
            base.Channel.SetLastRecognizedForTrainingOn(archiveId);
        }

        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId) {
            return base.Channel.GetCountOfTrainedLineItemsForFingerprintAndFile(fingerprintId, fileId);
        }

        public void UpdateSupplierMonitorResult(byte[] supplierMonitorResult) {
            base.Channel.UpdateSupplierMonitorResult(supplierMonitorResult);
        }

        public void UpdateTrainedBySupplierNumber(string supplierNumber, int clientId, int profileId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType) {
            base.Channel.UpdateTrainedBySupplierNumber(supplierNumber, clientId, profileId, documentInputType);
        }

        public byte[] GetAllTrainedLineItemsForFingerprint(int fingerprintId) {
            return base.Channel.GetAllTrainedLineItemsForFingerprint(fingerprintId);
        }

        public byte[] GetVariantFingerprintIds(int supplierId) {
            return base.Channel.GetVariantFingerprintIds(supplierId);
        }

        public void DeleteSupplierFingerprintsBySupplierId(int supplierId) {
            base.Channel.DeleteSupplierFingerprintsBySupplierId(supplierId);
        }

        public byte[] GetSupplierFingerprintsForSupplier(int supplierId) {
            return base.Channel.GetSupplierFingerprintsForSupplier(supplierId);
        }

        public void DeleteCacheFieldByIds(int fileId, int fieldId) {
            base.Channel.DeleteCacheFieldByIds(fileId, fieldId);
        }

        public byte[] GetAllLearningFieldsByFingerprintAndField(int fingerprintId, int fieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.GetAllLearningFieldsByFingerprintAndField(fingerprintId, fieldId, tableType);
        }

        public void ReleaseCacheFields(byte[] fields, bool active, int releaseId) {
            base.Channel.ReleaseCacheFields(fields, active, releaseId);
        }

        public void UpdateTrained(string archiveId, bool trained) {
            base.Channel.UpdateTrained(archiveId, trained);
        }

        public int GetNewPriority() {
            return base.Channel.GetNewPriority();
        }

        public void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio) {
            base.Channel.ChangePriority(stepCompletion, stepRecognition, supplierNumber, clientId, profileId, senderFieldId, newPrio);
        }

        public void MoveDocumentsToRecognition(valreza.Learning.Domain.ValueObjects.Workflow.MoveDocumentsToRecognitionConfig config) {
            base.Channel.MoveDocumentsToRecognition(config);
        }

        public byte[] GetNotReleasedCacheFields() {
            return base.Channel.GetNotReleasedCacheFields();
        }

        public int InsertSupplierFingerprint(byte[] fingerprint) {
            return base.Channel.InsertSupplierFingerprint(fingerprint);
        }

        public void UpdateSupplierFingerprint(byte[] fingerprint) {
            base.Channel.UpdateSupplierFingerprint(fingerprint);
        }

        public void DeleteSupplierFingerprint(byte[] fingerprint) {
            base.Channel.DeleteSupplierFingerprint(fingerprint);
        }

        public int InsertFingerprint(byte[] fingerprint) {
            return base.Channel.InsertFingerprint(fingerprint);
        }

        public void DeleteFingerprint(byte[] fingerprint) {
            base.Channel.DeleteFingerprint(fingerprint);
        }

        public void UpdateFingerprint(byte[] fingerprint) {
            base.Channel.UpdateFingerprint(fingerprint);
        }

        public byte[] GetSupplierFingerprintById(int id) {
            return base.Channel.GetSupplierFingerprintById(id);
        }

        public void ReleaseLearningFields(byte[] fields, bool active, int releaseId) {
            base.Channel.ReleaseLearningFields(fields, active, releaseId);
        }

        public byte[] GetNotReleasedLearningFields() {
            return base.Channel.GetNotReleasedLearningFields();
        }

        public int GetCustomSettingsCountWithoutArchiveIdSet() {
            return base.Channel.GetCustomSettingsCountWithoutArchiveIdSet();
        }

        public bool LastChangeOnChangedForCustomSettings(System.DateTime lastChangeOn) {
            return base.Channel.LastChangeOnChangedForCustomSettings(lastChangeOn);
        }

        public int InsertCustomSetting(byte[] obj) {
            return base.Channel.InsertCustomSetting(obj);
        }

        public void DeleteCustomSetting(byte[] obj) {
            base.Channel.DeleteCustomSetting(obj);
        }

        public void UpdateCustomSetting(byte[] obj) {
            base.Channel.UpdateCustomSetting(obj);
        }

        public int InsertLookupRule(byte[] rule) {
            return base.Channel.InsertLookupRule(rule);
        }

        public void DeleteLookupRule(byte[] rule) {
            base.Channel.DeleteLookupRule(rule);
        }

        public byte[] GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId) {
            return base.Channel.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItemId);
        }

        public void DeleteTrainedLineItemData(byte[] trainedLineItem, bool isProposal) {
            base.Channel.DeleteTrainedLineItemData(trainedLineItem, isProposal);
        }

        public void DeleteTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData) {
            base.Channel.DeleteTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);
        }

        public byte[] GetCacheField(int fileId, int fieldId) {
            return base.Channel.GetCacheField(fileId, fieldId);
        }

        public byte[] GetSupplierMonitorResult(int id) {
            return base.Channel.GetSupplierMonitorResult(id);
        }

        public void RemoveIgnoringField(int fieldId, int supplierId) {
            base.Channel.RemoveIgnoringField(fieldId, supplierId);
        }

        public void AddIgnoringField(int fieldId, int supplierId) {
            base.Channel.AddIgnoringField(fieldId, supplierId);
        }

        public int InsertFormat(byte[] formatAttached) {
            return base.Channel.InsertFormat(formatAttached);
        }

        public int InsertCacheField(byte[] cacheField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.InsertCacheField(cacheField, tableType);
        }

        public int InsertLearningField(byte[] learningField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType) {
            return base.Channel.InsertLearningField(learningField, tableType);
        }
    }
}
