/*
 * Declares the WCF service contract that the workflow admin web side uses to reach workflow data:
 * documents, learning and cache fields, fingerprints, trained line items, users and permissions,
 * value lists, addresses, statistic queues and custom settings. Most operations send and receive
 * byte arrays that carry serialized objects, so the contract fixes only operation names, parameter
 * names and primitive types, and client and server must agree on the payload format on their own.
 * Every operation except CheckConnection declares SupervisorConnectionFault as a typed fault, so
 * clients can catch FaultException<SupervisorConnectionFault> for it. Each call is a separate
 * request and reply, and anything a caller needs across calls, such as a fingerprint lock or a
 * change timestamp, travels explicitly in parameters and results.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ServiceModel;

using valreza.Workflow.Core.Supervisor;

using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

#endregion //  Using Directives

namespace valreza.Workflow.Admin.WebConnection
{
    /// <summary>    
    ///   Interface <c>IWebConnectionService</c>.
    ///   <para>
    ///     Enthält die Methodendefinitionen für den Webservice der Workflow-Komponente.
    ///   </para>
    /// </summary>
    [ServiceContract]
    public interface IWebConnectionService
    {
        /// <summary>
        /// None of the void operations here set IsOneWay, so the caller waits for a reply message
        /// and a SupervisorConnectionFault raised while the update is handled reaches the caller.
        /// The document is a serialized byte array. If its layout changes on one side only, the
        /// contract still matches but deserialization on the other side does not.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateDocument(byte[] document);

        /// <summary>
        /// Unlike most Insert operations here, which return an int, this one returns a string. The
        /// document is sent as bytes and not echoed back, so this string is the only value the
        /// caller gets from the insert.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string InsertDocument(byte[] document);

        /// <summary>
        /// Filters by archive id and station name together. GetLogEntriesByOtherInfoOrArchiveId
        /// takes a single string instead. Both hand back the entries as one serialized byte array
        /// that the caller must deserialize.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLogEntriesByArchiveId(string archiveId, string stationName);

        /// <summary>
        /// Takes no arguments, so callers cannot scope this call by client, profile or supplier.
        /// The only thing that can come back is a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void EnableAllSupplierWarnings();

        /// <summary>
        /// UpdateLookupRule and UpdateLookupRulePriority accept the same kind of serialized rule
        /// payload. Which operation is called, not the shape of the bytes, is what tells the two
        /// requests apart.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateLookupRule(byte[] rule);

        /// <summary>
        /// Takes no separate priority parameter, so any priority value must be carried inside the
        /// serialized rule. InsertLookupRule and DeleteLookupRule take the same payload type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateLookupRulePriority(byte[] rule);

        /// <summary>
        /// Addresses trained files by client, address type, profile and a supplier number passed as
        /// a string, not as an int supplier id. GetSupplierMonitorResultByNumber, ContactExists and
        /// GetContactContainer use a similar key.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTrainedFiles(int clientId, AddressType addressType, int profileId, string supplierNumber);

        /// <summary>
        /// One call covers both insert and update, so the caller does not have to know beforehand
        /// whether the configuration already exists. The configuration goes out as bytes and is not
        /// returned, so the int result is the only value handed back.
        /// DeleteTablesStatisticConfiguration takes the same payload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertOrUpdateTablesStatisticConfiguration(byte[] tablesStatisticConfiguration);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteTablesStatisticConfiguration(byte[] tablesStatisticConfiguration);

        /// <summary>
        /// Neither this nor GetAddressBlacklist takes client, profile or address type arguments, so
        /// a caller cannot narrow either list through the call itself.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressWhitelist();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressBlacklist();

        /// <summary>
        /// Takes a list of group ids and returns a flat list of int ids. Its input has the same
        /// type as the output of GetGroupsForUserById, so the two can be chained from a user id to
        /// permission ids. An empty list is still a valid message.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetPermissionsForGroups(List<int> userGroupIds);

        /// <summary>
        /// Narrows permissions to one group and one client and returns plain int ids, not the
        /// serialized permission objects that GetPermissionsForGroup returns.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetGroupClientPermissions(int userGroupId, int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetGroupsForUserById(int userId);

        /// <summary>
        /// Byte-array counterpart of GetGroupsForUserById: the user goes in serialized and the
        /// groups come back serialized. The id variant exchanges plain int lists that need no
        /// deserialization.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetGroupsForUser(byte[] user);

        /// <summary>
        /// Returns the stored value for a user name as a plain string. GetUser is the operation
        /// that takes user name and password together.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetStoredPassword(string userName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTrainedLineItem(int id);

        /// <summary>
        /// Deletes by table id alone. Other trained line item operations key on fingerprint, file
        /// or supplier, so this call reaches across every fingerprint that refers to the table.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteTrainedLineItemDataForTable(int tableId);

        /// <summary>
        /// DeleteQueueEntry takes the whole serialized queue object, not an id, so the caller must
        /// first hold a deserialized entry, for example from GetNextActiveStatisticServiceQueue.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteQueueEntry(byte[] queue);

        /// <summary>
        /// Belongs to the statistic queue family: InsertStatisticServiceQueue and
        /// InsertStatisticServiceQueueDocument return ints, while UpdateStatisticServiceQueue and
        /// this update return nothing. Any value the server assigns on insert reaches the caller
        /// only through those int results.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateStatisticServiceQueueDocument(byte[] statisticServiceQueueDocument);

        /// <summary>
        /// Three operations take only a supplier id and return variant fingerprint ids as
        /// serialized bytes: this one, GetVariantFingerprintIds and GetActiveVariantFingerprintIds.
        /// They differ here only by name. GetAllFingerprintIdsForSupplier, by contrast, also needs
        /// a profile id and returns a plain List&lt;int&gt;.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllVariantFingerprintIds(int supplierId);

        /// <summary>
        /// Returns plain names without ids. GetAllUsers returns the full serialized user objects
        /// instead.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetAllUserNames();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetUsersForGroup(byte[] userGroup);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetPermissionsForGroup(byte[] userGroup);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetAllGroupNames();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllGroups();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllPermissions();

        /// <summary>
        /// Maps a serialized permission to its int id, the reverse of GetPermission.
        /// InsertPermission returns void, so a caller that needs the id of a permission it has just
        /// inserted must make this call afterwards.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetPermissionId(byte[] permission);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetPermission(int permissionId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetValueLists();

        /// <summary>
        /// Deletes a format by its serialized object. InsertFormat returns an int and
        /// GetAttachedFormats lists formats changed after a given time.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteAttachedFormat(byte[] format);

        /// <summary>
        /// Inserts for trained line item sets and their set line item data return an int, while the
        /// matching Update and Delete operations return nothing. Whatever the server assigns during
        /// an insert reaches the caller only through that int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertTrainedLineItemSet(byte[] trainedLineItemSet);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteTrainedLineItemSet(byte[] trainedLineItemSet);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateTrainedLineItemSet(byte[] trainedLineItemSet);

        /// <summary>
        /// The isProposal flag comes with the insert, the update and the delete of trained line
        /// item data, and GetTrainedLineItemsForFile takes it as well. One payload type therefore
        /// serves both flag values, and the caller must pass the value that matches the record it
        /// means.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertTrainedLineItemData(byte[] trainedLineItem, bool isProposal);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateTrainedLineItemData(byte[] trainedLineItem, bool isProposal);

        /// <summary>
        /// Returns a result grouped by set for one fingerprint and one table.
        /// GetAllTrainedLineItemsForFingerprint takes only the fingerprint id and has no table
        /// filter.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);

        /// <summary>
        /// Looks a monitor result up by external number plus client, address type and profile.
        /// GetSupplierMonitorResult reads one by int id, and UpdateSupplierMonitorResult writes a
        /// serialized result back.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplierMonitorResultByNumber(
            string externalNumber, int clientId, AddressType addressType, int profileId);

        /// <summary>
        /// Resolves a supplier number from an archive id, but needs the profile id as well.
        /// GetProfileIdByArchiveId can supply that profile id from the same archive id beforehand.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetProfileIdByArchiveId(string archiveId);

        /// <summary>
        /// Filters formats by a DateTime the caller holds. The DateTimeKind of that value travels
        /// with it through serialization, so local and UTC values are not interchangeable.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAttachedFormats(DateTime lastChangeOn);

        /// <summary>
        /// The caller passes no timestamp, so whatever point in time is recorded is chosen on the
        /// service side, not by the client.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void SetLastRecognizedForTrainingOn(string archiveId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateSupplierMonitorResult(byte[] supplierMonitorResult);

        /// <summary>
        /// Unlike UpdateTrained, which sets one archive id to an explicit bool, this takes no bool
        /// at all. It is addressed by supplier number, client, profile and document input type, so
        /// a single call can cover every document that matches those values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateTrainedBySupplierNumber(
            string supplierNumber, int clientId, int profileId, DocumentInputType documentInputType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllTrainedLineItemsForFingerprint(int fingerprintId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetVariantFingerprintIds(int supplierId);

        /// <summary>
        /// Removes every supplier fingerprint of one supplier in one call.
        /// DeleteSupplierFingerprint removes a single one passed as a serialized object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteSupplierFingerprintsBySupplierId(int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplierFingerprintsForSupplier(int supplierId);

        /// <summary>
        /// Uses the same file id and field id pair as GetCacheField. DeleteCacheField instead takes
        /// a serialized cache field plus a table type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteCacheFieldByIds(int fileId, int fieldId);

        /// <summary>
        /// Learning-field operations pass a FieldtableType next to their ids, for lookups, inserts,
        /// deletes, keywords and values alike. Ids are therefore never used on their own, and a
        /// caller has to repeat the table type it used when inserting.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllLearningFieldsByFingerprintAndField(
            int fingerprintId, int fieldId, FieldtableType tableType);

        /// <summary>
        /// releaseId is an int, the same type that InsertRelease returns. The fields go in as one
        /// serialized batch together with a single active flag that applies to the whole batch.
        /// ReleaseLearningFields has the same shape, and the GetNotReleased operations read the
        /// opposite set.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void ReleaseCacheFields(byte[] fields, bool active, int releaseId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateTrained(string archiveId, bool trained);

        /// <summary>
        /// Returns a single int and takes no arguments. It is the only operation here that yields a
        /// priority value, while ChangePriority takes a caller-supplied newPrio.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetNewPriority();

        /// <summary>
        /// Identifies its target by two step numbers, supplier number, client, profile and sender
        /// field id all at once. Because these are positional ints of the same type, swapping two
        /// of them compiles and is sent without complaint.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void ChangePriority(
            int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId,
            int senderFieldId, int newPrio);

        /// <summary>
        /// This operation takes a typed object instead of a byte array, so the type has to be
        /// serializable by WCF itself, and any change to its members changes the wire contract. The
        /// short namespace Learning resolves to valreza.Learning through C# lookup of the enclosing
        /// namespaces.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void MoveDocumentsToRecognition(Learning.Domain.ValueObjects.Workflow.MoveDocumentsToRecognitionConfig config);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetNotReleasedCacheFields();

        /// <summary>
        /// InsertSupplierFingerprint and InsertFingerprint return ints, and their update and delete
        /// counterparts return nothing. GetSupplierFingerprintById and GetFingerprint read them
        /// back by int id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertSupplierFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateSupplierFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteSupplierFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateFingerprint(byte[] fingerprint);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplierFingerprintById(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void ReleaseLearningFields(byte[] fields, bool active, int releaseId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetNotReleasedLearningFields();

        /// <summary>
        /// Returns only a count. GetCustomSettingsWithoutArchiveIdSet returns the matching settings
        /// themselves, so a caller can check the count first before fetching the possibly larger
        /// payload.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetCustomSettingsCountWithoutArchiveIdSet();

        /// <summary>
        /// The caller sends the timestamp it last saw and gets a bool back, so the comparison is
        /// done by the service. LastChangeOnChangedForProfileId and LastChangeOnChangedForRegexList
        /// follow the same pattern with an extra id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertCustomSetting(byte[] obj);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteCustomSetting(byte[] obj);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateCustomSetting(byte[] obj);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertLookupRule(byte[] rule);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteLookupRule(byte[] rule);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteTrainedLineItemData(byte[] trainedLineItem, bool isProposal);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);

        /// <summary>
        /// Keyed by file id and field id, with no table type, unlike the learning-field lookups,
        /// which always take a FieldtableType.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCacheField(int fileId, int fieldId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplierMonitorResult(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void RemoveIgnoringField(int fieldId, int supplierId);

        /// <summary>
        /// AddIgnoringField and RemoveIgnoringField take only field id and supplier id, while
        /// IgnoringFieldEnabled also takes a doctype id. The doctype plays no part when the state
        /// is set through this contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void AddIgnoringField(int fieldId, int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertFormat(byte[] formatAttached);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertCacheField(byte[] cacheField, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertLearningField(byte[] learningField, FieldtableType tableType);

        /// <summary>
        /// Takes an int queue id and returns that queue's documents serialized.
        /// GetNextActiveStatisticServiceQueue likewise starts from an int queue id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetServiceQueueDocuments(int serviceQueueId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateStatisticServiceQueue(byte[] statEntry);

        /// <summary>
        /// Despite the verb, this returns a serialized byte array, so the caller gets data back
        /// from the release and must deserialize it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] ReleaseLineItemsByFingerprintId(int fingerprintId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteCacheField(byte[] cacheField, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteFieldtableField(byte[] learningField, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTrainedLineItemsForSupplier(int supplierId);

        /// <summary>
        /// CreateDatabaseSearchCacheForAddresses2 takes the address configuration as a serialized
        /// object, while CreateDatabaseSearchCacheForAddresses takes an int id. The two carry
        /// different names, not overloads, so no Name override is needed for them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] CreateDatabaseSearchCacheForAddresses2(
            byte[] addressConfig, AddressType addressType, int clientId, bool splitColumnValues, int profileId);

        /// <summary>
        /// GetKeyword and GetFieldvalue each return one string for a learning field id and table
        /// type. GetLearningField returns the whole serialized field.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetKeyword(int learningFieldId, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetFieldvalue(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// Takes both a field name and a field id for the same lookup, so the caller has to supply
        /// two identifiers for one field.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFinalResult(string archiveId, string fieldName, int fieldId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLineItemTypes();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLearningField(int learningFieldId, FieldtableType tableType);

        /// <summary>
        /// The caller chooses the lock expiry as an absolute DateTime, so the caller's clock and
        /// the DateTimeKind of the value both affect it. The result is a serialized object rather
        /// than a bool, and GetFingerprintLock reads a lock by fingerprint id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] LockFingerprint(int fingerprintId, string lockedBy, DateTime lockedUntil);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFingerprintLock(int fingerprintId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertRelease(byte[] releaseToInsert);

        /// <summary>
        /// One string is matched as either other info or archive id. GetArchiveIdsByOtherInfo
        /// returns only the archive ids for an other-info value, as plain strings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetArchiveIdsByOtherInfo(string otherInfo);

        /// <summary>
        /// Has the same signature as GetFingerprintAndFieldIdsForFP and differs only by name. Which
        /// of the two is called is the only thing that separates the requests.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId);

        /// <summary>
        /// Handles a batch of archive ids for one client and sender number in a single round trip.
        /// The answer comes back as a list of strings, not as a bool per id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> MustRecognizeDocuments(List<string> archiveIds, int clientId, string senderNumber);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllSupplierFingerprintsForSupplier(int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTrainedLineItemsForFile(int fileId, bool isProposal);

        /// <summary>
        /// Although its name reads like a yes or no question, it returns a DateTime. Callers
        /// receive a point in time, not a flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        DateTime ReleaseForLineItemsExist(int fingerprintId);

        /// <summary>
        /// docCount is passed by the caller with the other filters, so the size of the returned
        /// list of archive ids is requested by the client.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetDocumentsForSupplierStatistic(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId, int docCount);

        /// <summary>
        /// supplierId is nullable, so the contract lets callers send no supplier. This is the only
        /// nullable parameter in the contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTablesStatisticConfiguration(
            int tableId, int? supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId);

        /// <summary>
        /// Returns an int doctype for an archive id. The TrainControlMode argument is part of the
        /// request, so the same archive id can produce different results for different modes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetLearningToolDoctype(string archiveId, TrainControlMode trainControlMode);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllLearningFieldsByFile(int fileId, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllCacheFieldsForFile(int fileId);

        /// <summary>
        /// Takes two parallel inputs, table ids and archive ids, and returns one serialized result
        /// for their combination.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetStatisticOverviewDatasForTables(
            List<int> tablesForStatisticIds, List<string> archiveIds);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllTablesStatisticConfiguration();

        /// <summary>
        /// Eleven parameters, five of them adjacent bools. Parameter names become message element
        /// names, so renaming or reordering them changes the wire format and breaks existing
        /// clients. A positional mix-up among the bools compiles without complaint.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetStatisticOverviewDatasForFields(
            string externalNumber, int profileId, int clientId,
            List<string> archiveIds, List<int> allFieldsForProfile,
            AddressType addressType, int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields, bool isDoctype);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetCountOfSupplierFingerprintsForFile(int fileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCompletionValueFinal(string archiveId, int fieldId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetRecognitionResults(string archiveId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSenderFreeFormProposalById(string archiveId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetByArchiveId(string archiveId, RecognitionSource source);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFingerprint(int id);

        /// <summary>
        /// The only operation without a FaultContract. A failure here cannot reach the client as
        /// FaultException&lt;SupervisorConnectionFault&gt;; it arrives as an untyped fault or a
        /// communication error instead.
        /// </summary>
        [OperationContract]
        bool CheckConnection();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllDoctypes();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllFieldTypes();

        /// <summary>
        /// Takes user name and password together with a silent flag and returns a serialized user.
        /// GetStoredPassword and GetUserPermissions are the separate lookups by name and by id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetUser(
            string userName, string password, bool silent);

        /// <summary>
        /// Filters with a serialized container and a searchExact flag. GetCustomSettings uses the
        /// same pair plus a processing step and an event name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCiRules(
            byte[] container, bool searchExact);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllDoctypeFields();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetProfile(string profileName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] LoadActiveProfiles();

        /// <summary>
        /// Takes the database identifier as a string, while CreateInitialFeatureValidationEntry
        /// takes a Guid and GetOrCreateDataBaseID returns one. A caller holding that Guid has to
        /// convert it to a string for this call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllFeatureData(
            string guidOfDatabase);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void CreateInitialFeatureValidationEntry(Guid dbGuid);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        Guid GetOrCreateDataBaseID();

        /// <summary>
        /// GetFieldValueListIds and GetFieldTypeRelations take a serialized field and return plain
        /// int id lists, so only the request needs deserializing on the service side.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetFieldValueListIds(
            byte[] field);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetFieldTypeRelations(
            byte[] field);

        /// <summary>
        /// Returns a nested map of int keys to int-to-string maps in one reply, which WCF
        /// serializes as nested collections with no separate payload format.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFields();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllDoctypeTables();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetDoctypeNames();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetFieldTypeFormatIds(
            int fieldtypeId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetTables();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void InsertCiObject(
            byte[] obj);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCaptureIntelligenceBase();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCultures();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetFieldTypeSpecialFormatIds(
            int fieldtypeId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSettingContainers();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetDoctype(int id);

        /// <summary>
        /// GetLastChangeOn and GetRowCountOf take a table name as free text. The contract checks
        /// neither its spelling nor its existence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        DateTime GetLastChangeOn(string tableName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetRowCountOf(string tableName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool LastChangeOnChangedForProfileId(
            DateTime lastChangeOn, int profileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetValueList(int listId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetListColumns(int listId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool ValueTableExists(int listId);

        /// <summary>
        /// columns is a serialized byte array, and GetListColumns returns its column data
        /// serialized for the same list id. The caller can pass those bytes straight back here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetListValues(int listId, byte[] columns);

        /// <summary>
        /// The caller reports its cached state, meaning timestamp, row count and a serialized
        /// description, and the service answers with a bool. Comparing the row count lets a reload
        /// be triggered even when the timestamp alone looks unchanged.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool MustReloadValueList(
            DateTime lastChangeOn, int valueListId, byte[] description, int rowsInCache, int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFormats();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllSpecialFormats();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetRegexLists();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetClients();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLookupTables();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetUserPermissions(int userId);

        /// <summary>
        /// Combines profile, user, user-name filter, a serialized filter and client ids in one
        /// request. An empty clientIds list is still a valid message.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] FillMonitor(
            int profileId, int userId, List<string> userNameFilter, byte[] filter, List<int> clientIds);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int GetDocumentCount(int processingStep, List<int> clientIds);

        /// <summary>
        /// GetLookupRule takes no arguments. GetLastChangeOnForLookupRule returns a timestamp the
        /// caller can keep to notice later changes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLookupRule();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        DateTime GetLastChangeOnForLookupRule();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLookupRulesForAdmin(int lookupTableId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressConfigById(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressConfigMapping(
            int clientId, int profileId, AddressType addressType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressConfigMappings();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetClient(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressesForClient(int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCustomSettings(
            byte[] container, bool searchExact, int processingStep, string eventName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetCustomSettingsWithoutArchiveIdSet();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool LastChangeOnChangedForRegexList(
            DateTime lastChangeOn, int regexListId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetDocumentById(string docId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetQaLevel(int fieldId, int profileId, int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLineItemTypesByTableId(int tableId);

        /// <summary>
        /// Returns tuples, which WCF serializes as plain Item1 and Item2 members. Their meaning is
        /// carried only by position.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<Tuple<string, int>> GetSuppliersWorkingInRecognition();

        /// <summary>
        /// The caller passes the time of its previous check and receives tuples of int, DateTime
        /// and int, identified only by position.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<Tuple<int, DateTime, int>> GetChangedSupplier(
            DateTime lastCheck);

        /// <summary>
        /// count is set by the caller and limits the request together with profile, client ids and
        /// address type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSuppliersForQsMonitorByCache(
            int profileId, List<int> clientIds, AddressType addressType, int count);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetAllFieldNames();

        /// <summary>
        /// InsertField returns an int, and InsertFieldTypeRelation takes an int field id. Linking a
        /// new field to a field type therefore needs the insert to finish first.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertField(byte[] field);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void InsertFieldTypeRelation(int fieldId, int fieldTypeId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressMapping(int addressConfigId, string externalNumber);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllSuppliers();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplier(int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetSenderName(
            string externalNumber, int clientId, DocumentInputType documentInputType, int profileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLookupRuleById(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressById(int id);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAddressMappingByNumber(
            int clientId, int addressConfigId, string externalNumber);

        /// <summary>
        /// ContactExists and GetContactContainer take the same four arguments in the same order.
        /// One answers with a bool, the other with the serialized container.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool ContactExists(
            int clientId, string supplierNumber, int profileId, AddressType addressType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetContactContainer(
            int clientId, string supplierNumber, int profileId, AddressType addressType);

        /// <summary>
        /// Eight parameters, six of them strings next to each other. Swapping name, street, zip or
        /// city compiles and is sent unchanged, so argument order has to be checked by the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetContacts(
            int clientId, string supplierNumber, string supplierName,
            string supplierStreet, string supplierZip, string supplierCity,
            AddressType addressType, int profileId);

        /// <summary>
        /// Resolves a batch of supplier numbers across several clients in one call and returns a
        /// string-to-string map instead of serialized objects.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds, int profileId, AddressType addressType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] CreateDatabaseSearchCacheForWeb(
            int valueListId, int clientId);

        /// <summary>
        /// The parameter is spelled ClientId here and in GetValuesFromAddresses, but clientId
        /// elsewhere. Parameter names are message element names, so renaming it changes the wire
        /// contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetValuesFromValueList(
            int valueListId, int ClientId, string searchText, string[] categories);

        /// <summary>
        /// The wire name is CheckColumnForTextCompleteMatchFromValueList3 although there is only
        /// one method of this name. Clients match on the wire name, so changing Name breaks them.
        /// </summary>
        [OperationContract(Name = "CheckColumnForTextCompleteMatchFromValueList3")]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> CheckColumnForTextCompleteMatchFromValueList(
            int valueListId, int clientId, Dictionary<string, string> columnWordPairDictionary);

        /// <summary>
        /// From here the value-list operations mirror the address operations further down. Each
        /// takes a value list id and a client id where the address variant takes an address config
        /// id, address type, profile id and client id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        Dictionary<string, List<string>> GetValuesByKeysFromValueList(
            int valueListId, int clientId, List<string> keys);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool ContainsKeyFromValueList(
            int valueListId, int clientId, string key);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetColumnValuesFromValueList(
            int valueListId, int clientId, string columnName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntryByKeyFromValueList(
            int valueListId, int clientId, string key);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntriesByKeysFromValueList(
            int valueListId, int clientId, List<string> keys);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetValuesAsListFromValueList(
            int valueListId, int clientId, string column);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllEntriesFromValueList(
            int valueListId, int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool ContainsKeyValueFromValueList(
            int valueListId, int clientId, string keyValue);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetValuesFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
            int ClientId, string searchText);

        /// <summary>
        /// WCF needs a unique operation name per method, so the three overloads are told apart by
        /// Name: this one uses the method name, and the next two add 2 and 3.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> CheckColumnForTextCompleteMatchFromAddresses(
            int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column);

        /// <summary>
        /// Matches two word and column pairs in one call. The third overload generalises this to a
        /// dictionary from column to word.
        /// </summary>
        [OperationContract(Name = "CheckColumnForTextCompleteMatchFromAddresses2")]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> CheckColumnForTextCompleteMatchFromAddresses(
            int addressConfigId, AddressType addressType, int profileId, int clientId, string word, string column, string word2, string column2);

        /// <summary>
        /// Takes a dictionary from column to word. Since dictionary keys are unique, each column
        /// can be given only one word per call.
        /// </summary>
        [OperationContract(Name = "CheckColumnForTextCompleteMatchFromAddresses3")]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<int> CheckColumnForTextCompleteMatchFromAddresses(
            int addressConfigId, AddressType addressType, int profileId, int clientId, Dictionary<string, string> columnWordPairDictionary);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        Dictionary<string, List<string>> GetValuesByKeysFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
            int clientId, List<string> keys);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool ContainsKeyFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
            int clientId, string key);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetColumnValuesFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
            int clientId, string columnName);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntryByKeyFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
            int clientId, string key);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntriesByKeysFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
           int clientId, List<string> keys);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        List<string> GetValuesAsListFromAddresses(
            int addressConfigId, AddressType addressType, int profileId,
           int clientId, string column);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] CreateDatabaseSearchCacheForAddresses(
            int addressConfigId, AddressType addressType, int clientId,
            bool splitColumnValues, int profileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetLookupTable(int id);

        /// <summary>
        /// Filters with a serialized address and four scoping values, and returns the matches
        /// serialized.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] FilterAddresses(byte[] address, int clientId, int profileId, AddressType addressType, int addressConfigId);

        /// <summary>
        /// InsertAddress and InsertAddressMapping return ints, while UpdateAddressMapping returns a
        /// bool, so only the update reports its outcome as a flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertAddress(byte[] address);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertAddressMapping(byte[] mapping);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        bool UpdateAddressMapping(byte[] mapping);

        /// <summary>
        /// Sends completion values together with the list of relevant field ids, profile and client
        /// in one request. Setting the values and updating reference data therefore happen in a
        /// single call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void SetCompletionValuesAndUpdateReferenceData(string archiveId, byte[] completionValues, List<int> relevantFieldIds, int profileId, int clientId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertStatisticServiceQueueDocument(byte[] document);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        int InsertStatisticServiceQueue(byte[] queueEntry);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetNextActiveStatisticServiceQueue(int queueId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void InsertLogEntry(byte[] logEntry);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetActiveVariantFingerprintIds(int supplierId);

        /// <summary>
        /// maxCount limits the number of files requested, and loadProcessedDark is a separate
        /// switch. The address number is passed as a string, as in GetTrainedFiles.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFilesToTrain(
            int clientId, AddressType addressType, int profileId, string addressNumber, int maxCount, bool loadProcessedDark);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateFile(byte[] file);

        /// <summary>
        /// Returns serialized field states for one file id. UpdateFile writes a whole serialized
        /// file back.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFileFieldStates(int fileId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetSupplierOcrType(int supplierId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void UpdateSupplier(byte[] supplier);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetFileByArchiveId(string archiveId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllLearningFields(
            int fingerprintId, FieldtableType tableType);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetAllUsers();

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        void InsertPermission(byte[] permission);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetManufacturer(int addressId);

        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        string GetPartners(int addressId);

        /// <summary>
        /// Looks up a single entry by synonym in a value list for one client.
        /// GetEntryByKeyFromValueList does the same by key.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntryBySynonym(
            int valueListId, int clientId, string synonym);

        /// <summary>
        /// Like GetEntriesByKeysFromValueList, but with an added list of categories. Both lists
        /// travel in the same request.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SupervisorConnectionFault))]
        byte[] GetEntriesByKeys(int valueListId, int clientId, List<string> keys, List<string> categories);
    }
}
