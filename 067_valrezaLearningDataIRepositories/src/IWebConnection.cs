/*
 * Declares the single data-access contract the learning application uses for reads and writes. It
 * covers doctypes, fields, value lists, addresses, fingerprints, trained line items, statistic
 * queues, log entries, users, permissions and documents. Nothing is implemented here; an
 * implementing class decides how each call reaches storage. Most lookups are keyed by an archive
 * id string, a file id, a fingerprint id, or a combination of client id, profile id and
 * AddressType. Writes mostly take whole domain entities. The interface holds no state of its own,
 * and its signatures fix no order in which the members must be called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Common;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Release;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.TrainingsFolder;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Workflow;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// None of the members has a default body, so every implementing class must supply all of them,
    /// including each overload. Adding a member here therefore breaks every existing implementer
    /// until it adds that member as well.
    /// </summary>
    public interface IWebConnection
    {
        /// <summary>
        /// CheckConnection reports through its bool, but Open returns void. A failure to open can
        /// only reach the caller as an exception or through the behaviour of later calls.
        /// </summary>
        bool CheckConnection();
        void Open();

        List<Doctype> GetAllDoctypes();

        List<FieldType> GetAllFieldTypes();

        /// <summary>
        /// The result is a single User with no success flag. A failed match must surface as null,
        /// as an exception, or as a User the caller can tell apart, and the contract does not fix
        /// which. GetStoredPassword further down takes only the user name.
        /// </summary>
        User GetUser(string userName, string password, bool silent);

        /// <summary>
        /// GetCustomSettings takes the same CiDbContentContainer and searchExact pair, plus a
        /// processing step and an event name. A caller that builds one container can therefore
        /// query both rule kinds with it.
        /// </summary>
        List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact);
        
        List<DoctypeField> GetAllDoctypeFields();
        
        Profile GetProfile(string profileName);
        
        IList<Profile> LoadActiveProfiles();

        /// <summary>
        /// The database id is passed here as a string, but the two members below take and return a
        /// Guid. A caller that chains them must convert, for example with Guid.ToString(), which by
        /// default gives the hyphenated 36-character form.
        /// </summary>
        List<FeatureData> GetAllFeatureData(string guidOfDatabase);
        void CreateInitialFeatureValidationEntry(Guid dbGuid);
        Guid GetOrCreateDataBaseID();

        List<int> GetFieldValueListIds(Field field);
        List<int> GetFieldTypeRelations(Field field);
        /// <summary>
        /// The result nests one int-keyed dictionary inside another. Reading a pair that is absent
        /// through the indexer throws KeyNotFoundException, so lookups on either level are safer
        /// with TryGetValue.
        /// </summary>
        Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields();

        List<Field> GetFields();
        List<DoctypeTable> GetAllDoctypeTables();

        List<string> GetDoctypeNames();

        List<int> GetFieldTypeFormatIds(int fieldtypeId);

        List<LineItemTable> GetTables();

        void InsertCiObject(CiRule obj);

        List<CiRule> GetCaptureIntelligenceBase();

        List<Culture> GetCultures();
        List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId);
        List<DoctypeDisplaySettingContainer> GetSettingContainers();
        Doctype GetDoctype(int id);

        /// <summary>
        /// Both members take the table as a plain name string. A mistyped name still compiles and
        /// shows up only when the call runs.
        /// </summary>
        DateTime GetLastChangeOn(string tableName);
        int GetRowCountOf(string tableName);
        /// <summary>
        /// Takes only the caller's timestamp and one profile id and answers with a bool.
        /// LastChangeOnChangedForRegexList and LastChangeOnChangedForCustomSettings below follow
        /// the same shape.
        /// </summary>
        bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId);

        ValueList GetValueList(int valueListId);

        List<ValueListColumn> GetListColumns(int listId);

        bool ValueTableExists(ValueList list);

        List<ValueListRow> GetListValues(ValueList list);

        /// <summary>
        /// Unlike the timestamp-only checks, this one also receives the caller's cached row count,
        /// the ValueListDescription and the client id. An implementer can weigh all of them when it
        /// answers.
        /// </summary>
        bool MustReloadValueList(DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowsInCache, int clientId);

        List<Format> GetFormats();

        List<SpecialFormat> GetAllSpecialFormats();

        List<RegexList> GetRegexLists();

        /// <summary>
        /// Differs from GetListValues only by the extra ValueListDescription argument, so a call
        /// without a description resolves to the shorter member.
        /// </summary>
        List<ValueListRow> GetListValuesFromDatabase(ValueList list, ValueListDescription valueListDescription);

        List<Client> GetClients();

        /// <summary>
        /// Takes only the lockedBy string with no fingerprint id. It matches the lockedBy value
        /// that LockFingerprint receives together with a fingerprint id and an expiry time.
        /// </summary>
        void ReleaseLocks(string lockedBy);

        IList<LookupTable> GetLookupTables();

        List<Permissions> GetPermissionsForUser(User user);

        /// <summary>
        /// Returns an untyped DataTable, so the column names and types the monitor relies on are
        /// not part of this contract. Callers must read them by name at run time.
        /// </summary>
        DataTable FillMonitor(Profile profile, User user, List<string> currentUserFilter, DocumentMonitorFilter filter, List<int> clientIds);
        int GetDocumentCount(int processingStep, List<int> clientIds);


        /// <summary>
        /// The parameterless overload returns a list. GetLookupRule(int) further down returns one
        /// rule, and the two are told apart only by their argument count.
        /// </summary>
        List<LookupRule> GetLookupRule();

        DateTime GetLastChangeOnForLookupRule();

        List<LookupRuleDummyForAdmin> GetLookupRulesForAdmin(LookupTable lookupTable);

        AddressConfig GetAddressConfigById(int id);

        AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType);
        
        List<AddressConfigMapping> GetAddressConfigMappings();

        Client GetClient(int id);

        List<ClientAddress> GetAddressesForClient(int clientId);
        List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName);

        List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet();

        bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId);

        Document GetDocumentById(string docId);

        QALevel GetQaLevel(int fieldId, int profileId, int supplierId);

        List<LineItemType> GetLineItemTypesByTableId(int tableId);

        /// <summary>
        /// Tuples carry no item names, so callers read Item1 and Item2 here, and Item1 to Item3 in
        /// GetChangedSupplier. Reordering the type arguments would still compile at any caller that
        /// only uses var.
        /// </summary>
        List<Tuple<string, int>> GetSuppliersWorkingInRecognition();
        List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck);
        List<StatisticMonitorResult> GetSuppliersForQsMonitorByCache(int profileId, List<int> clientIds, AddressType addressType, int count);
        List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId);

        List<string> GetAllFieldNames();

        void InsertField(Field field);
        void InsertFieldTypeRelation(int fieldId, int fieldTypeId);

        AddressMapping GetAddressMapping(int addressConfigId, string externalNumber);

        List<Supplier> GetAllSuppliers();

        Supplier GetSupplier(int supplierId);

        string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId);

        LookupRule GetLookupRule(int id);

        /// <summary>
        /// The fully qualified name pins this return type to the Address entity in the
        /// Entities.Addresses namespace.
        /// </summary>
        valreza.Learning.Domain.Entities.Addresses.Address GetAddressById(int id);

        AddressMapping GetAddressMapping(int clientId, int addressConfigId, string externalNumber);

        bool ContactExists(int clientId, string supplierNumber, int profileId, AddressType addressType);

        ContactContainer GetContactContainer(int clientId, string supplierNumber, int profileId, AddressType addressType);

        /// <summary>
        /// Five consecutive string parameters follow the supplier number. Swapping any two of them,
        /// for example zip and city, compiles without complaint, so argument order must be checked
        /// by hand at each call.
        /// </summary>
        List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, AddressType addressType, int profileId);

        /// <summary>
        /// Because the result is keyed by string, each supplier number can appear in it at most
        /// once, however often it occurs in the input list.
        /// </summary>
        Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds, int profileId, AddressType addressType);

        /// <summary>
        /// The members from here through ContainsKeyValueFromValueList address a value list by
        /// value list id and client id. The Addresses members after them take address config id,
        /// AddressType, profile id and client id instead and largely mirror the same operations.
        /// The dictionary-based CheckColumnForTextCompleteMatch form exists only for value lists.
        /// </summary>
        IDatabaseSearchCache CreateDatabaseSearchCacheForWeb(int valueListId, int clientId);

        ValuesPerColumnList GetValuesFromValueList(int valueListId, int clientId, string searchText);

        /// <summary>
        /// Three overloads share this name: one column-word pair, two pairs given positionally, or
        /// any number of pairs in a dictionary. Each returns a list of ints.
        /// </summary>
        List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column);

        List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column, string word2, string column2);

        /// <summary>
        /// A dictionary key cannot repeat, so this form cannot test two words against the same
        /// column. The two-pair overload above can, by naming one column twice.
        /// </summary>
        List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, Dictionary<string, string> columnWordPairDictionary);

        Dictionary<string, List<string>> GetValuesByKeysFromValueList(int valueListId, int clientId, List<string> keys);

        bool ContainsKeyFromValueList(int valueListId, int clientId, string key);

        List<string> GetColumnValuesFromValueList(int valueListId, int clientId, string columnName);

        ValueRow GetEntryByKeyFromValueList(int valueListId, int clientId, string key);

        List<int> CheckColumnForContainingWordFromValueList(int ValueListId, int clientId, string word, string column);

        ValuesPerColumnList GetEntriesByKeysFromValueList(int ValueListId, int clientId, List<string> keys);

        /// <summary>
        /// The row is chosen by a plain int index, and the contract sets no range for it. Staying
        /// within the list's bounds is left to the caller and the implementer.
        /// </summary>
        string GetValueFromValueList(int ValueListId, int clientId, string column, int index);

        List<string> GetValuesAsListFromValueList(int ValueListId, int clientId, string column);

        ValuesPerColumnList GetAllEntriesFromValueList(int ValueListId, int ClientId);

        bool ContainsKeyValueFromValueList(int ValueListId, int clientId, string keyValue);

        bool ContainsKeyValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string keyValue);

        ValuesPerColumnList GetAllEntriesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int ClientId);

        List<string> GetValuesAsListFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string column);

        string GetValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string column, int index);

        ValuesPerColumnList GetEntriesByKeysFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, List<string> keys);

        List<int> CheckColumnForContainingWordFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column);

        ValueRow GetEntryByKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string key);

        List<string> GetColumnValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string columnName);

        bool ContainsKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string key);

        Dictionary<string, List<string>> GetValuesByKeysFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, List<string> keys);
        /// <summary>
        /// The two-pair address overload is declared before the one-pair form. Both resolve by
        /// argument count, as with the value-list versions.
        /// </summary>
        List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column, string word2, string column2);

        List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column);

        ValuesPerColumnList GetValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, string searchText);

        IDatabaseSearchCache CreateDatabaseSearchCacheForAddresses(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId);

        LookupTable GetLookupTable(int id);

        Dictionary<string, Address> FilterAddresses(Address address, int clientId, int profileId, AddressType addressType, int addressConfigId);

        void InsertAddress(Address address);

        /// <summary>
        /// Unlike InsertAddress, which returns void, both mapping writes return a bool the caller
        /// can check.
        /// </summary>
        bool InsertAddressMapping(AddressMapping mapping);

        bool UpdateAddressMapping(AddressMapping mapping);
        /// <summary>
        /// Completion values arrive keyed by string, while the relevant fields are passed as int
        /// ids. The two collections are matched only by the implementer.
        /// </summary>
        void SetCompletionValuesAndUpdateReferenceData(string archiveId, Dictionary<string, CompletionValue> completionValues, List<int> relevantFieldIds, int profileId, int clientId);

        void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber);

        void InsertStatisticServiceQueueDocument(StatisticServiceQueueDocument document);
        
        void InsertStatisticServiceQueue(StatisticServiceQueue queueEntry);

        StatisticServiceQueue GetNextActiveStatisticServiceQueue(int queueId);

        void InsertLogEntry(LogEntry logEntry);
        
        List<VariantFingerprint> GetActiveVariantFingerprintIds(int supplierId);
        
        List<FileLoadFile> GetFileToTrain(int clientId, AddressType addressType, int profileId, string supplierNumber, int maxCount, bool loadProcessedDark);
        void UpdateFile(File file);

        Dictionary<int, FileFieldState> GetFileFieldStates(int fileId);

        SupplierOcrType GetSupplierOcrType(Supplier supplier);

        void UpdateSupplier(Supplier supplier);

        File GetFileByArchiveId(string archiveId);

        List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType);

        List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId);

        IFingerprint GetFingerprint(int id);

        RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source);

        int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId);

        CompletionValue GetCompletionValueFinal(string archiveId, int fieldId);

        List<RecognitionResult> GetRecognitionResults(string archiveId);

        SenderFreeformProposal GetSenderFreeFormProposalById(string archiveId);
        int GetCountOfSupplierFingerprintsForFile(int fileId);

        /// <summary>
        /// ignoreSender has a default of false. C# binds default values at the call site from the
        /// declaration the call resolves to, so a call through the implementing class type uses
        /// that class's default instead of this one.
        /// </summary>
        List<FieldOverviewData> GetStatisticOverviewDatasForFields(
            string externalNumber,
            int profileId,
            int clientId,
            List<string> archiveIds,
            List<int> allFieldsForProfile,
            AddressType addressType,
            int supplierId,
            bool checkForIgnoredFields,
            bool useFreeFormAndTrainingInStat,
            bool groupFields,
            bool isDoctype,
            bool ignoreSender = false);

        List<TablesStatisticConfiguration> GetAllTablesStatisticConfiguration();

        List<CacheField> GetAllCacheFieldsForFile(int fileId);

        List<FieldOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds);

        LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType);

        List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType);

        int GetLearningToolDoctype(string archiveId, TrainControlMode trainControlMode);

        /// <summary>
        /// supplierId is nullable, so passing null is a distinct case from passing 0. Callers must
        /// choose deliberately between the two.
        /// </summary>
        TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId,int? supplierId);
        bool IgnoringFieldEnabled(int fieldId, int supplierId);

        List<string> GetDocumentsForSupplierStatistic(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId, int docCount);

        List<string> MustRecognizeDocuments(List<string> archiveIds, int clientId, string senderNumber);

        List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId);

        List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId);

        List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId, bool isProposal);
        /// <summary>
        /// Despite the question-like name, the result is a DateTime, not a bool. Callers must
        /// compare it rather than test it directly.
        /// </summary>
        DateTime ReleaseForLineItemsExist(int fingerprintId);

        List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId);

        /// <summary>
        /// Each dictionary entry holds one fingerprint id from the input list. A fingerprint id
        /// listed twice can still yield only one entry.
        /// </summary>
        Dictionary<int, List<int>> GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType);

        Dictionary<int, List<DoctypeDataResult>> GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType);

        FingerprintLock GetFingerprintLock(int fingerprintId);

        void InsertRelease(Release releaseToInsert);

        List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId);

        List<string> GetArchiveIdsByOtherInfo(string otherInfo);

        FingerprintLock LockFingerprint(int fingerprintId, string lockedBy, DateTime lockedUntil);

        LearningField GetLearningField(int learningFieldId, FieldtableType tableType);

        List<LineItemType> GetLineItemTypes();

        RecognitionResult GetFinalResult(string archiveId, string fieldName, int fieldId);

        string GetKeyword(int learningFieldId, FieldtableType tableType);
        
        string GetFieldvalue(int learningFieldId, FieldtableType tableType);

        IDatabaseSearchCache CreateDatabaseSearchCacheForAddresses(AddressType addressType, int clientId, bool splitColumnValues, int profileId, AddressConfig addressConfig);

        List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId);

        /// <summary>
        /// The learning and cache field members take a FieldtableType, so a single LearningField or
        /// CacheField type serves several tables. The wrong type value still compiles.
        /// </summary>
        void DeleteFieldtableField(LearningField learningField, FieldtableType tableType);

        void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType);

        void DeleteCacheField(CacheField cacheField, FieldtableType tableType);

        List<StatisticServiceQueueDocument> GetServiceQueueDocuments(int serviceQueueId);

        void UpdateStatisticServiceQueue(StatisticServiceQueue statEntry);

        /// <summary>
        /// Returns object, so callers must cast the result to whatever type the implementer
        /// produces.
        /// </summary>
        object ReleaseLineItemsByFingerprintId(int fingerprintId);

        void UpdateFingerprint(IFingerprint fingerprint);

        void InsertFormat(FormatAttached formatAttached);

        void InsertCacheField(CacheField cacheField, FieldtableType tableType);

        void InsertLearningField(LearningField learningField, FieldtableType tableType);

        void RemoveIgnoringField(int fieldId, int supplierId);

        void AddIgnoringField(int fieldId, int supplierId);

        StatisticMonitorResult GetSupplierMonitorResult(int id);

        CacheField GetCacheField(int fileId, int fieldId);

        void DeleteTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);

        void DeleteTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);

        List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId);

        void DeleteLookupRule(LookupRule rule);

        void InsertLookupRule(LookupRule rule);

        void InsertCustomSetting(CustomSetting obj);
        void DeleteCustomSetting(CustomSetting obj);
        void UpdateCustomSetting(CustomSetting obj);

        List<LearningField> GetNotReleasedLearningFields();

        int GetCustomSettingsCountWithoutArchiveIdSet();
        
        bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn);
        void ReleaseLearningFields(List<LearningField> fields, bool active, int releaseId);

        SupplierFingerprint GetSupplierFingerprintById(int id);

        void InsertSupplierFingerprint(SupplierFingerprint fingerprint);

        void UpdateSupplierFingerprint(SupplierFingerprint fingerprint);

        void DeleteSupplierFingerprint(SupplierFingerprint fingerprint);

        void InsertFingerprint(IFingerprint fingerprint);
        
        void DeleteFingerprint(IFingerprint fingerprint);

        int GetNewPriority();

        /// <summary>
        /// Takes seven ints after the supplier number. A swapped step id, client id, profile id,
        /// field id or priority compiles silently, so the argument order matters.
        /// </summary>
        void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio);

        void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config);

        List<CacheField> GetNotReleasedCacheFields();
        void ReleaseCacheFields(List<CacheField> fields, bool active, int releaseId);

        void UpdateTrained(string archiveId, bool trained);

        List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// This overload identifies the cache field by file id and field id and takes no
        /// FieldtableType, unlike DeleteCacheField(CacheField, FieldtableType) above.
        /// </summary>
        void DeleteCacheField(int fileId, int fieldId);

        void DeleteSupplierFingerprintsBySupplierId(int supplierId);

        List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId);

        List<VariantFingerprint> GetVariantFingerprintIds(int supplierId);

        List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId);
        /// <summary>
        /// Both UpdateTrained overloads start with a string. It is the archive id in the
        /// two-argument form and the supplier number in this four-argument form.
        /// </summary>
        void UpdateTrained(string supplierNumber, int clientId, Profile profile, DocumentInputType documentInputType);

        void UpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult);

        int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId);

        void SetLastRecognizedForTrainingOn(string archiveId);

        List<FormatAttached> GetAttachedFormats(DateTime lastChangeOn);

        int GetProfileIdByArchiveId(string archiveId);

        string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId);

        StatisticMonitorResult GetSupplierMonitorResult(string externalNumber, int clientId, AddressType addressType, int profileId);

        /// <summary>
        /// The inner lists are grouped under an int key per set. A fingerprint with no trained
        /// items for the table can come back as an empty dictionary.
        /// </summary>
        Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        void InsertTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet);
        void DeleteTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet);
        void UpdateTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet);
        void InsertTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);
        void UpdateTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal);
        void InsertTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);
        void UpdateTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData);

        void DeleteAttachedFormat(FormatAttached format);

        List<IValueList> GetValueLists();

        List<User> GetAllUsers();

        void InsertPermission(Permissions permission);

        List<Permission> GetAllPermissions();

        int GetPermissionId(Permissions permission);

        Permissions GetPermission(int permissionId);

        List<UserGroup> GetAllGroups();

        /// <summary>
        /// Returns void while taking a UserGroup, so any loaded users can only reach the caller
        /// through that object. GetPermissionsForGroup and GetGroupsForUser(User) follow the same
        /// pattern.
        /// </summary>
        void GetUsersForGroup(UserGroup userGroup);

        void GetPermissionsForGroup(UserGroup userGroup);

        List<string> GetAllGroupNames();

        List<string> GetAllUserNames();

        void UpdateStatisticServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument);
        void DeleteQueueEntry(StatisticServiceQueue queue);

        TrainedLineItem GetTrainedLineItem(int id);

        void DeleteTrainedLineItemDataForTable(int tableId);

        void GetGroupsForUser(User user);

        string GetStoredPassword(string userName);

        /// <summary>
        /// This overload returns group ids for a user id instead of filling a User object. Its
        /// result feeds directly into GetPermissionsForGroups, which takes a list of group ids.
        /// </summary>
        List<int> GetGroupsForUser(int userId);

        List<int> GetPermissionsForGroups(List<int> userGroupIds);

        List<int> GetGroupClientPermissions(int userGroupId, int clientId);

        List<EmailAddress> GetAddressWhitelist();

        List<EmailAddress> GetAddressBlacklist();

        /// <summary>
        /// One member both inserts and updates, so there is no separate insert for this
        /// configuration type.
        /// </summary>
        void InsertOrUpdateTablesStatisticConfiguration(TablesStatisticConfiguration tablesStatisticConfiguration);

        void DeleteTablesStatisticConfiguration(TablesStatisticConfiguration tablesStatisticConfiguration);

        List<FileLoadFile> GetTrainedFiles(int clientId, AddressType addressType, int profileId, string supplierNumber);

        void UpdateLookupRulePriority(LookupRule rule);

        void UpdateLookupRule(LookupRule rule);

        void EnableAllSupplierWarnings();
        List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName);

        void UpdateDocument(Document document);

        void InsertDocument(Document document);

        /// <summary>
        /// Domain resolves through the enclosing valreza.Learning namespace, so this names the
        /// TrainingsFolder type from the namespace imported above.
        /// </summary>
        void InsertTrainingsFolder(Domain.Entities.TrainingsFolder.TrainingsFolder config);

        void UpdateTrainingsFolder(Domain.Entities.TrainingsFolder.TrainingsFolder config);

        Domain.Entities.TrainingsFolder.TrainingsFolder GetTrainingsFolderById(int id);

        Domain.Entities.TrainingsFolder.TrainingsFolder GetTrainingsFolderByName(string name);

        List<string> MustRecognize(List<string> archiveIds);
    }
}
