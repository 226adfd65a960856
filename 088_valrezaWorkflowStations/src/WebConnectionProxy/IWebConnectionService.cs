namespace valreza.Workflow.Stations.WebConnectionProxy {
    using global::System.Runtime.Serialization;
    using global::System;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WebConnectionProxy.IWebConnectionService")]
    public interface IWebConnectionService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLastChangeOnForLookupRule", ReplyAction="http://tempuri.org/IWebConnectionService/GetLastChangeOnForLookupRuleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLastChangeOnForLookupRuleSupervisorConnect" +
            "ionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.DateTime GetLastChangeOnForLookupRule();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLookupRulesForAdmin", ReplyAction="http://tempuri.org/IWebConnectionService/GetLookupRulesForAdminResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLookupRulesForAdminSupervisorConnectionFa" +
            "ultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLookupRulesForAdmin(int lookupTableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressConfigById", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressConfigByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressConfigByIdSupervisorConnectio" +
            "nFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressConfigById(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressConfigMapping", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressConfigMappingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressConfigMappingSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressConfigMapping(int clientId, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressConfigMappings", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressConfigMappingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressConfigMappingsSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressConfigMappings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetClient", ReplyAction="http://tempuri.org/IWebConnectionService/GetClientResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetClientSupervisorConnectionFaul" +
            "tFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetClient(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressesForClient", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressesForClientResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressesForClientSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressesForClient(int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCustomSettings", ReplyAction="http://tempuri.org/IWebConnectionService/GetCustomSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCustomSettingsSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCustomSettings(byte[] container, bool searchExact, int processingStep, string eventName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCustomSettingsWithoutArchiveIdSet", ReplyAction="http://tempuri.org/IWebConnectionService/GetCustomSettingsWithoutArchiveIdSetResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCustomSettingsWithoutArchiveIdSe" +
            "tSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCustomSettingsWithoutArchiveIdSet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForRegexList", ReplyAction="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForRegexListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForRegexListSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool LastChangeOnChangedForRegexList(System.DateTime lastChangeOn, int regexListId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetDocumentById", ReplyAction="http://tempuri.org/IWebConnectionService/GetDocumentByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetDocumentByIdSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetDocumentById(string docId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetQaLevel", ReplyAction="http://tempuri.org/IWebConnectionService/GetQaLevelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetQaLevelSupervisorConnecti" +
            "onFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetQaLevel(int fieldId, int profileId, int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLineItemTypesByTableId", ReplyAction="http://tempuri.org/IWebConnectionService/GetLineItemTypesByTableIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLineItemTypesByTableIdSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLineItemTypesByTableId(int tableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSuppliersWorkingInRecognition", ReplyAction="http://tempuri.org/IWebConnectionService/GetSuppliersWorkingInRecognitionResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSuppliersWorkingInRecognition" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Tuple<string, int>[] GetSuppliersWorkingInRecognition();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetChangedSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetChangedSupplierResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetChangedSupplierSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Tuple<int, System.DateTime, int>[] GetChangedSupplier(System.DateTime lastCheck);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSuppliersForQsMonitorByCache", ReplyAction="http://tempuri.org/IWebConnectionService/GetSuppliersForQsMonitorByCacheResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSuppliersForQsMonitorByCache" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSuppliersForQsMonitorByCache(int profileId, int[] clientIds, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int count);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldIdsByLineItemTypeId", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldIdsByLineItemTypeIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldIdsByLineItemTypeIdSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetFieldIdsByLineItemTypeId(int lineItemTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllFieldNames", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllFieldNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllFieldNamesSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetAllFieldNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertField", ReplyAction="http://tempuri.org/IWebConnectionService/InsertFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertFieldSupervisorConnectionF" +
            "aultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertField(byte[] field);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertFieldTypeRelation", ReplyAction="http://tempuri.org/IWebConnectionService/InsertFieldTypeRelationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertFieldTypeRelationSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void InsertFieldTypeRelation(int fieldId, int fieldTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressMapping", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressMappingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressMappingSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressMapping(int addressConfigId, string externalNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllSuppliers", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllSuppliersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllSuppliersSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllSuppliers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierSupervisorCon" +
            "nectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplier(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSenderName", ReplyAction="http://tempuri.org/IWebConnectionService/GetSenderNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSenderNameSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetSenderName(string externalNumber, int clientId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLookupRuleById", ReplyAction="http://tempuri.org/IWebConnectionService/GetLookupRuleByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLookupRuleByIdSupervisorCon" +
            "nectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLookupRuleById(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressById", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressByIdSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressById(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressMappingByNumber", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressMappingByNumberResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressMappingByNumberSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressMappingByNumber(int clientId, int addressConfigId, string externalNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ContactExists", ReplyAction="http://tempuri.org/IWebConnectionService/ContactExistsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ContactExistsSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ContactExists(int clientId, string supplierNumber, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetContactContainer", ReplyAction="http://tempuri.org/IWebConnectionService/GetContactContainerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetContactContainerSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetContactContainer(int clientId, string supplierNumber, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetContacts", ReplyAction="http://tempuri.org/IWebConnectionService/GetContactsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetContactsSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierNames", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierNamesSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Collections.Generic.Dictionary<string, string> GetSupplierNames(string[] supplierNumbers, int[] clientIds, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForWeb", ReplyAction="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForWebResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForWeb" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] CreateDatabaseSearchCacheForWeb(int valueListId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesFromValueListSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetValuesFromValueList(int valueListId, int ClientId, string searchText);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromV" +
            "alueListSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueList2", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueList2Response" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromV" +
            "alueList2SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromValueList2(int valueListId, int clientId, string word, string column, string word2, string column2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueList3", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromValueList3Response" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromV" +
            "alueList3SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromValueList3(int valueListId, int clientId, System.Collections.Generic.Dictionary<string, string> columnWordPairDictionary);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromValueListS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Collections.Generic.Dictionary<string, string[]> GetValuesByKeysFromValueList(int valueListId, int clientId, string[] keys);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ContainsKeyFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/ContainsKeyFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ContainsKeyFromValueListSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ContainsKeyFromValueList(int valueListId, int clientId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetColumnValuesFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetColumnValuesFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetColumnValuesFromValueList" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetColumnValuesFromValueList(int valueListId, int clientId, string columnName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromValueListSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetEntryByKeyFromValueList(int valueListId, int clientId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFromVa" +
            "lueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFromV" +
            "alueListSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForContainingWordFromValueList(int valueListId, int clientId, string word, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromValueListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromValueListSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetEntriesByKeysFromValueList(int valueListId, int clientId, string[] keys);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValueFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetValueFromValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValueFromValueListSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetValueFromValueList(int valueListId, int clientId, string column, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesAsListFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesAsListFromValueListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesAsListFromValueListSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetValuesAsListFromValueList(int valueListId, int clientId, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllEntriesFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllEntriesFromValueListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllEntriesFromValueListSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllEntriesFromValueList(int valueListId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromValueList", ReplyAction="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromValueListResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromValueList" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ContainsKeyValueFromValueList(int valueListId, int clientId, string keyValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesFromAddressesSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetValuesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int ClientId, string searchText);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFro" +
            "mAddressesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddresses2", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddresses2Response" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFro" +
            "mAddresses2SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromAddresses2(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column, string word2, string column2);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddresses3", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFromAddresses3Response" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForTextCompleteMatchFro" +
            "mAddresses3SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForTextCompleteMatchFromAddresses3(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, System.Collections.Generic.Dictionary<string, string> columnWordPairDictionary);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesByKeysFromAddressesS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Collections.Generic.Dictionary<string, string[]> GetValuesByKeysFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string[] keys);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ContainsKeyFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/ContainsKeyFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ContainsKeyFromAddressesSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ContainsKeyFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetColumnValuesFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetColumnValuesFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetColumnValuesFromAdd" +
            "ressesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetColumnValuesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string columnName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetEntryByKeyFromAddressesS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetEntryByKeyFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFromAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CheckColumnForContainingWordFro" +
            "mAddressesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] CheckColumnForContainingWordFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string word, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetEntriesByKeysFromAddres" +
            "sesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetEntriesByKeysFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string[] keys);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValueFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetValueFromAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValueFromAddressesSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetValueFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string column, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValuesAsListFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetValuesAsListFromAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValuesAsListFromAddressesS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetValuesAsListFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string column);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllEntriesFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllEntriesFromAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllEntriesFromAddressesSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllEntriesFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ContainsKeyValueFromAddress" +
            "esSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ContainsKeyValueFromAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, int clientId, string keyValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForAddressesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForAd" +
            "dressesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] CreateDatabaseSearchCacheForAddresses(int addressConfigId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int clientId, bool splitColumnValues, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLookupTable", ReplyAction="http://tempuri.org/IWebConnectionService/GetLookupTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLookupTableSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLookupTable(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/FilterAddresses", ReplyAction="http://tempuri.org/IWebConnectionService/FilterAddressesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/FilterAddressesSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] FilterAddresses(byte[] address, int clientId, int profileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int addressConfigId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertAddress", ReplyAction="http://tempuri.org/IWebConnectionService/InsertAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertAddressSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertAddress(byte[] address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertAddressMapping", ReplyAction="http://tempuri.org/IWebConnectionService/InsertAddressMappingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertAddressMappingSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertAddressMapping(byte[] mapping);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateAddressMapping", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateAddressMappingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateAddressMappingSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool UpdateAddressMapping(byte[] mapping);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/SetCompletionValuesAndUpdateReferenceData", ReplyAction="http://tempuri.org/IWebConnectionService/SetCompletionValuesAndUpdateReferenceDataR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/SetCompletionValuesAndUpdateRef" +
            "erenceDataSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void SetCompletionValuesAndUpdateReferenceData(string archiveId, byte[] completionValues, int[] relevantFieldIds, int profileId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateSenderNumberFromCompletion", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateSenderNumberFromCompletionResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateSenderNumberFromComple" +
            "tionSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueueDocument", ReplyAction="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueueDocumentResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueueDoc" +
            "umentSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertStatisticServiceQueueDocument(byte[] document);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueue", ReplyAction="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertStatisticServiceQueue" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertStatisticServiceQueue(byte[] queueEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetNextActiveStatisticServiceQueue", ReplyAction="http://tempuri.org/IWebConnectionService/GetNextActiveStatisticServiceQueueResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetNextActiveStatisticService" +
            "QueueSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetNextActiveStatisticServiceQueue(int queueId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertLogEntry", ReplyAction="http://tempuri.org/IWebConnectionService/InsertLogEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertLogEntrySupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void InsertLogEntry(byte[] logEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetActiveVariantFingerprintIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetActiveVariantFingerprintIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetActiveVariantFingerprintI" +
            "dsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetActiveVariantFingerprintIds(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFilesToTrain", ReplyAction="http://tempuri.org/IWebConnectionService/GetFilesToTrainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFilesToTrainSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFilesToTrain(int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, string addressNumber, int maxCount, bool loadProcessedDark);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateFile", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateFileSupervisorConn" +
            "ectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateFile(byte[] file);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFileFieldStates", ReplyAction="http://tempuri.org/IWebConnectionService/GetFileFieldStatesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFileFieldStatesSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFileFieldStates(int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierOcrType", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierOcrTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierOcrTypeSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplierOcrType(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateSupplierResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateSupplierSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateSupplier(byte[] supplier);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFileByArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetFileByArchiveIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFileByArchiveIdSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFileByArchiveId(string archiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllLearningFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllLearningFields(int fingerprintId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllUsers", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllUsersSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllUsers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertPermission", ReplyAction="http://tempuri.org/IWebConnectionService/InsertPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertPermissionSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void InsertPermission(byte[] permission);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetServiceQueueDocuments", ReplyAction="http://tempuri.org/IWebConnectionService/GetServiceQueueDocumentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetServiceQueueDocuments" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetServiceQueueDocuments(int serviceQueueId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQueue", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQueueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQueu" +
            "eSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateStatisticServiceQueue(byte[] statEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ReleaseLineItemsByFingerprintId", ReplyAction="http://tempuri.org/IWebConnectionService/ReleaseLineItemsByFingerprintIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ReleaseLineItemsByFingerprintI" +
            "dSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] ReleaseLineItemsByFingerprintId(int fingerprintId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteCacheField", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteCacheFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteCacheFieldSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteCacheField(byte[] cacheField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteFieldtableField", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteFieldtableFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteFieldtableFieldSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteFieldtableField(byte[] learningField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteFieldResultsForLearningField", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteFieldResultsForLearningFieldResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteFieldResultsForLearningField" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteFieldResultsForLearningField(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForSupplierResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForSuppli" +
            "erSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTrainedLineItemsForSupplier(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForAddresses2", ReplyAction="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForAddresses2Respons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CreateDatabaseSearchCacheForA" +
            "ddresses2SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] CreateDatabaseSearchCacheForAddresses2(byte[] addressConfig, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int clientId, bool splitColumnValues, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetKeyword", ReplyAction="http://tempuri.org/IWebConnectionService/GetKeywordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetKeywordSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetKeyword(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldvalue", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldvalueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldvalueSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetFieldvalue(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFinalResult", ReplyAction="http://tempuri.org/IWebConnectionService/GetFinalResultResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFinalResultSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFinalResult(string archiveId, string fieldName, int fieldId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLineItemTypes", ReplyAction="http://tempuri.org/IWebConnectionService/GetLineItemTypesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLineItemTypesSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLineItemTypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLearningField", ReplyAction="http://tempuri.org/IWebConnectionService/GetLearningFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLearningFieldSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLearningField(int learningFieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/LockFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/LockFingerprintResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/LockFingerprintSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] LockFingerprint(int fingerprintId, string lockedBy, System.DateTime lockedUntil);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFingerprintLock", ReplyAction="http://tempuri.org/IWebConnectionService/GetFingerprintLockResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFingerprintLockSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFingerprintLock(int fingerprintId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertRelease", ReplyAction="http://tempuri.org/IWebConnectionService/InsertReleaseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertReleaseSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertRelease(byte[] releaseToInsert);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLogEntriesByOtherInfoOrArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetLogEntriesByOtherInfoOrArchiveIdRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLogEntriesByOtherInfoOrArchi" +
            "veIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetArchiveIdsByOtherInfo", ReplyAction="http://tempuri.org/IWebConnectionService/GetArchiveIdsByOtherInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetArchiveIdsByOtherInfoSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetArchiveIdsByOtherInfo(string otherInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFPForDoctype", ReplyAction="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFPForDoctypeRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFPF" +
            "orDoctypeSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFingerprintAndFieldIdsForFPForDoctype(int[] fingerprintIds, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFP", ReplyAction="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFPResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFingerprintAndFieldIdsForFP" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFingerprintAndFieldIdsForFP(int[] fingerprintIds, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllFingerprintIdsForSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllFingerprintIdsForSupplierResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllFingerprintIdsForSuppli" +
            "erSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetAllFingerprintIdsForSupplier(int supplierId, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/MustRecognizeDocuments", ReplyAction="http://tempuri.org/IWebConnectionService/MustRecognizeDocumentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/MustRecognizeDocumentsSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] MustRecognizeDocuments(string[] archiveIds, int clientId, string senderNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsForProfileAndClient", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsForProfileAndClientRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsFor" +
            "ProfileAndClientSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsForSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsForSupplierRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllSupplierFingerprintsFor" +
            "SupplierSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllSupplierFingerprintsForSupplier(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemsForFileS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTrainedLineItemsForFile(int fileId, bool isProposal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ReleaseForLineItemsExist", ReplyAction="http://tempuri.org/IWebConnectionService/ReleaseForLineItemsExistResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ReleaseForLineItemsExistSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.DateTime ReleaseForLineItemsExist(int fingerprintId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetDocumentsForSupplierStatistic", ReplyAction="http://tempuri.org/IWebConnectionService/GetDocumentsForSupplierStatisticResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetDocumentsForSupplierStatisti" +
            "cSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetDocumentsForSupplierStatistic(string externalNumber, int clientId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType, int profileId, int docCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTablesStatisticConfiguration", ReplyAction="http://tempuri.org/IWebConnectionService/GetTablesStatisticConfigurationResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTablesStatisticConfigura" +
            "tionSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTablesStatisticConfiguration(int tableId, System.Nullable<int> supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/IgnoringFieldEnabled", ReplyAction="http://tempuri.org/IWebConnectionService/IgnoringFieldEnabledResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/IgnoringFieldEnabledSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool IgnoringFieldEnabled(int fieldId, int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLearningToolDoctype", ReplyAction="http://tempuri.org/IWebConnectionService/GetLearningToolDoctypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLearningToolDoctypeSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetLearningToolDoctype(string archiveId, valreza.CaptureThis.Common.Training.TrainControlMode trainControlMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLearningFieldByFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetLearningFieldByFileResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLearningFieldByFileSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLearningFieldByFile(int fileId, int fieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsByFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsByFileResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsByFileS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllLearningFieldsByFile(int fileId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllCacheFieldsForFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllCacheFieldsForFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllCacheFieldsForFile" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllCacheFieldsForFile(int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasForTables", ReplyAction="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasForTablesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasFor" +
            "TablesSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetStatisticOverviewDatasForTables(int[] tablesForStatisticIds, string[] archiveIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllTablesStatisticConfiguration", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllTablesStatisticConfigurationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllTablesStatisticC" +
            "onfigurationSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllTablesStatisticConfiguration();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasForFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasForFieldsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetStatisticOverviewDatasFor" +
            "FieldsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetStatisticOverviewDatasForFields(string externalNumber, int profileId, int clientId, string[] archiveIds, int[] allFieldsForProfile, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int supplierId, bool checkForIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields, bool isDoctype);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCountOfSupplierFingerprintsForFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetCountOfSupplierFingerprintsForF" +
            "ileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCountOfSupplierFingerpri" +
            "ntsForFileSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetCountOfSupplierFingerprintsForFile(int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCompletionValueFinal", ReplyAction="http://tempuri.org/IWebConnectionService/GetCompletionValueFinalResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCompletionValueFinal" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCompletionValueFinal(string archiveId, int fieldId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetRecognitionResults", ReplyAction="http://tempuri.org/IWebConnectionService/GetRecognitionResultsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetRecognitionResultsSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetRecognitionResults(string archiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSenderFreeFormProposalById", ReplyAction="http://tempuri.org/IWebConnectionService/GetSenderFreeFormProposalByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSenderFreeFormPropo" +
            "salByIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSenderFreeFormProposalById(string archiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetByArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetByArchiveIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetByArchiveIdSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetByArchiveId(string archiveId, valreza.CaptureThis.Common.Recognition.RecognitionSource source);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCountOfLearningFieldsForFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetCountOfLearningFieldsForFileResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCountOfLearningFieldsFor" +
            "FileSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetCountOfLearningFieldsForFile(valreza.CaptureThis.Common.Recognition.FieldtableType tableType, int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/GetFingerprintResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFingerprintSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFingerprint(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CheckConnection", ReplyAction="http://tempuri.org/IWebConnectionService/CheckConnectionResponse")]
        bool CheckConnection();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllDoctypes", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllDoctypesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllDoctypesSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllDoctypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllFieldTypes", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllFieldTypesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllFieldTypesSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllFieldTypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetUser", ReplyAction="http://tempuri.org/IWebConnectionService/GetUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetUserSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetUser(string userName, string password, bool silent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCiRules", ReplyAction="http://tempuri.org/IWebConnectionService/GetCiRulesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCiRulesSupervisorCon" +
            "nectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCiRules(byte[] container, bool searchExact);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllDoctypeFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllDoctypeFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllDoctypeFieldsSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllDoctypeFields();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetProfile", ReplyAction="http://tempuri.org/IWebConnectionService/GetProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetProfileSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetProfile(string profileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/LoadActiveProfiles", ReplyAction="http://tempuri.org/IWebConnectionService/LoadActiveProfilesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/LoadActiveProfilesSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] LoadActiveProfiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllFeatureData", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllFeatureDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllFeatureDataSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllFeatureData(string guidOfDatabase);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/CreateInitialFeatureValidationEntry", ReplyAction="http://tempuri.org/IWebConnectionService/CreateInitialFeatureValidationEntryResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/CreateInitialFeatureValidatio" +
            "nEntrySupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void CreateInitialFeatureValidationEntry(System.Guid dbGuid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetOrCreateDataBaseID", ReplyAction="http://tempuri.org/IWebConnectionService/GetOrCreateDataBaseIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetOrCreateDataBaseIDSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Guid GetOrCreateDataBaseID();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldValueListIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldValueListIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldValueListIdsSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetFieldValueListIds(byte[] field);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldTypeRelations", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldTypeRelationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldTypeRelationsSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetFieldTypeRelations(byte[] field);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFixedValuesForAllFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetFixedValuesForAllFieldsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFixedValuesForAllFields" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, string>> GetFixedValuesForAllFields();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldsSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFields();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllDoctypeTables", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllDoctypeTablesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllDoctypeTablesSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllDoctypeTables();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetDoctypeNames", ReplyAction="http://tempuri.org/IWebConnectionService/GetDoctypeNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetDoctypeNamesSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetDoctypeNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldTypeFormatIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldTypeFormatIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldTypeFormatIdsSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetFieldTypeFormatIds(int fieldtypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTables", ReplyAction="http://tempuri.org/IWebConnectionService/GetTablesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTablesSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTables();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertCiObject", ReplyAction="http://tempuri.org/IWebConnectionService/InsertCiObjectResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertCiObjectSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void InsertCiObject(byte[] obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCaptureIntelligenceBase", ReplyAction="http://tempuri.org/IWebConnectionService/GetCaptureIntelligenceBaseResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCaptureIntelligenceBaseS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCaptureIntelligenceBase();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCultures", ReplyAction="http://tempuri.org/IWebConnectionService/GetCulturesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCulturesSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCultures();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFieldTypeSpecialFormatIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetFieldTypeSpecialFormatIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFieldTypeSpecialFormatId" +
            "sSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetFieldTypeSpecialFormatIds(int fieldtypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSettingContainers", ReplyAction="http://tempuri.org/IWebConnectionService/GetSettingContainersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSettingContainersSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSettingContainers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetDoctype", ReplyAction="http://tempuri.org/IWebConnectionService/GetDoctypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetDoctypeSupervisorCo" +
            "nnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetDoctype(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLastChangeOn", ReplyAction="http://tempuri.org/IWebConnectionService/GetLastChangeOnResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLastChangeOnSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        System.DateTime GetLastChangeOn(string tableName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetRowCountOf", ReplyAction="http://tempuri.org/IWebConnectionService/GetRowCountOfResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetRowCountOfSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetRowCountOf(string tableName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForProfileId", ReplyAction="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForProfileIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForProfil" +
            "eIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool LastChangeOnChangedForProfileId(System.DateTime lastChangeOn, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValueList", ReplyAction="http://tempuri.org/IWebConnectionService/GetValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValueListSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetValueList(int listId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetListColumns", ReplyAction="http://tempuri.org/IWebConnectionService/GetListColumnsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetListColumnsSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetListColumns(int listId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ValueTableExists", ReplyAction="http://tempuri.org/IWebConnectionService/ValueTableExistsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ValueTableExistsSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool ValueTableExists(int listId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetListValues", ReplyAction="http://tempuri.org/IWebConnectionService/GetListValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetListValuesSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetListValues(int listId, byte[] columns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/MustReloadValueList", ReplyAction="http://tempuri.org/IWebConnectionService/MustReloadValueListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/MustReloadValueListSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool MustReloadValueList(System.DateTime lastChangeOn, int valueListId, byte[] description, int rowsInCache, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetFormats", ReplyAction="http://tempuri.org/IWebConnectionService/GetFormatsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetFormatsSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetFormats();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllSpecialFormats", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllSpecialFormatsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllSpecialFormatsSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllSpecialFormats();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetRegexLists", ReplyAction="http://tempuri.org/IWebConnectionService/GetRegexListsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetRegexListsSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetRegexLists();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetClients", ReplyAction="http://tempuri.org/IWebConnectionService/GetClientsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetClientsSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetClients();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLookupTables", ReplyAction="http://tempuri.org/IWebConnectionService/GetLookupTablesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLookupTablesSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLookupTables();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetUserPermissions", ReplyAction="http://tempuri.org/IWebConnectionService/GetUserPermissionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetUserPermissionsSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetUserPermissions(int userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/FillMonitor", ReplyAction="http://tempuri.org/IWebConnectionService/FillMonitorResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/FillMonitorSupervisorConne" +
            "ctionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] FillMonitor(int profileId, int userId, string[] userNameFilter, byte[] filter, int[] clientIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetDocumentCount", ReplyAction="http://tempuri.org/IWebConnectionService/GetDocumentCountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetDocumentCountSuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetDocumentCount(int processingStep, int[] clientIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLookupRule", ReplyAction="http://tempuri.org/IWebConnectionService/GetLookupRuleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLookupRuleSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLookupRule();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateDocument", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateDocumentSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateDocument(byte[] document);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertDocument", ReplyAction="http://tempuri.org/IWebConnectionService/InsertDocumentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertDocumentSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string InsertDocument(byte[] document);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetLogEntriesByArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetLogEntriesByArchiveIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetLogEntriesByArchiveIdSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetLogEntriesByArchiveId(string archiveId, string stationName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/EnableAllSupplierWarnings", ReplyAction="http://tempuri.org/IWebConnectionService/EnableAllSupplierWarningsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/EnableAllSupplierWarningsSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void EnableAllSupplierWarnings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateLookupRule", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateLookupRuleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateLookupRuleSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateLookupRule(byte[] rule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateLookupRulePriority", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateLookupRulePriorityResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateLookupRulePrioritySuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateLookupRulePriority(byte[] rule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTrainedFiles", ReplyAction="http://tempuri.org/IWebConnectionService/GetTrainedFilesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTrainedFilesSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTrainedFiles(int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId, string supplierNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertOrUpdateTablesStatisticConfiguration", ReplyAction="http://tempuri.org/IWebConnectionService/InsertOrUpdateTablesStatisticConfigur" +
            "ationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertOrUpdateTablesStatis" +
            "ticConfigurationSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertOrUpdateTablesStatisticConfiguration(byte[] tablesStatisticConfiguration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteTablesStatisticConfiguration", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteTablesStatisticConfigurationRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteTablesStatisticConfi" +
            "gurationSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteTablesStatisticConfiguration(byte[] tablesStatisticConfiguration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressWhitelist", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressWhitelistResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressWhitelistSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressWhitelist();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAddressBlacklist", ReplyAction="http://tempuri.org/IWebConnectionService/GetAddressBlacklistResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAddressBlacklistSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAddressBlacklist();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetPermissionsForGroups", ReplyAction="http://tempuri.org/IWebConnectionService/GetPermissionsForGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetPermissionsForGroupsS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetPermissionsForGroups(int[] userGroupIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetGroupClientPermissions", ReplyAction="http://tempuri.org/IWebConnectionService/GetGroupClientPermissionsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetGroupClientPermission" +
            "sSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetGroupClientPermissions(int userGroupId, int clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetGroupsForUserById", ReplyAction="http://tempuri.org/IWebConnectionService/GetGroupsForUserByIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetGroupsForUserByIdSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int[] GetGroupsForUserById(int userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetGroupsForUser", ReplyAction="http://tempuri.org/IWebConnectionService/GetGroupsForUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetGroupsForUserSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetGroupsForUser(byte[] user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetStoredPassword", ReplyAction="http://tempuri.org/IWebConnectionService/GetStoredPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetStoredPasswordSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetStoredPassword(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItem", ReplyAction="http://tempuri.org/IWebConnectionService/GetTrainedLineItemResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTrainedLineItem(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemDataForTable", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemDataForTableResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemData" +
            "ForTableSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteTrainedLineItemDataForTable(int tableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteQueueEntry", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteQueueEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteQueueEntrySuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteQueueEntry(byte[] queue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQueueDocument", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQueueDocumentRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateStatisticServiceQu" +
            "eueDocumentSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateStatisticServiceQueueDocument(byte[] statisticServiceQueueDocument);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllVariantFingerprintIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllVariantFingerprintIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllVariantFingerprintI" +
            "dsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllVariantFingerprintIds(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllUserNames", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllUserNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllUserNamesSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetAllUserNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetUsersForGroup", ReplyAction="http://tempuri.org/IWebConnectionService/GetUsersForGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetUsersForGroupSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetUsersForGroup(byte[] userGroup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetPermissionsForGroup", ReplyAction="http://tempuri.org/IWebConnectionService/GetPermissionsForGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetPermissionsForGroupSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetPermissionsForGroup(byte[] userGroup);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllGroupNames", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllGroupNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllGroupNamesSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string[] GetAllGroupNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllGroups", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllGroupsSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllGroups();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllPermissions", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllPermissionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllPermissionsSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllPermissions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetPermissionId", ReplyAction="http://tempuri.org/IWebConnectionService/GetPermissionIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetPermissionIdSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetPermissionId(byte[] permission);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetPermission", ReplyAction="http://tempuri.org/IWebConnectionService/GetPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetPermissionSupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetPermission(int permissionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetValueLists", ReplyAction="http://tempuri.org/IWebConnectionService/GetValueListsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetValueListsSupervis" +
            "orConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetValueLists();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteAttachedFormat", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteAttachedFormatResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteAttachedFormatSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteAttachedFormat(byte[] format);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSetLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSetLineItemDataRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSet" +
            "LineItemDataSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSetLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSetLineItemDataRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSet" +
            "LineItemDataSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSet", ReplyAction="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSetResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemSetS" +
            "upervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertTrainedLineItemSet(byte[] trainedLineItemSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSet", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSetResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSet" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteTrainedLineItemSet(byte[] trainedLineItemSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSet", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSetResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemSet" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateTrainedLineItemSet(byte[] trainedLineItemSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertTrainedLineItemData" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertTrainedLineItemData(byte[] trainedLineItem, bool isProposal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateTrainedLineItemData" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateTrainedLineItemData(byte[] trainedLineItem, bool isProposal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsForFingerprintAndTab" +
            "leGroupedBySetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsFo" +
            "rFingerprintAndTableGroupedBySetSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierMonitorResultByNumber", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierMonitorResultByNumberResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierMonitorRes" +
            "ultByNumberSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplierMonitorResultByNumber(string externalNumber, int clientId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCustomerSupplierNumberForArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetCustomerSupplierNumberForArchiveIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCustomerSupplierNumberF" +
            "orArchiveIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetProfileIdByArchiveId", ReplyAction="http://tempuri.org/IWebConnectionService/GetProfileIdByArchiveIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetProfileIdByArchiveId" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetProfileIdByArchiveId(string archiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAttachedFormats", ReplyAction="http://tempuri.org/IWebConnectionService/GetAttachedFormatsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAttachedFormatsSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAttachedFormats(System.DateTime lastChangeOn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/SetLastRecognizedForTrainingOn", ReplyAction="http://tempuri.org/IWebConnectionService/SetLastRecognizedForTrainingOnResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/SetLastRecognizedForTra" +
            "iningOnSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void SetLastRecognizedForTrainingOn(string archiveId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCountOfTrainedLineItemsForFingerprintAndFile", ReplyAction="http://tempuri.org/IWebConnectionService/GetCountOfTrainedLineItemsForFingerpri" +
            "ntAndFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCountOfTrainedLineItem" +
            "sForFingerprintAndFileSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateSupplierMonitorResult", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateSupplierMonitorResultResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateSupplierMonitorRe" +
            "sultSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateSupplierMonitorResult(byte[] supplierMonitorResult);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateTrainedBySupplierNumber", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateTrainedBySupplierNumberResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateTrainedBySupplier" +
            "NumberSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateTrainedBySupplierNumber(string supplierNumber, int clientId, int profileId, valreza.CaptureThis.Common.Doctypes.DocumentInputType documentInputType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsForFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsForFingerprintR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllTrainedLineItemsF" +
            "orFingerprintSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllTrainedLineItemsForFingerprint(int fingerprintId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetVariantFingerprintIds", ReplyAction="http://tempuri.org/IWebConnectionService/GetVariantFingerprintIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetVariantFingerprintI" +
            "dsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetVariantFingerprintIds(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerprintsBySupplierId", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerprintsBySupplierIdRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerprints" +
            "BySupplierIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteSupplierFingerprintsBySupplierId(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierFingerprintsForSupplier", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierFingerprintsForSupplierResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierFingerprints" +
            "ForSupplierSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplierFingerprintsForSupplier(int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteCacheFieldByIds", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteCacheFieldByIdsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteCacheFieldByIdsSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteCacheFieldByIds(int fileId, int fieldId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsByFingerprintAndField", ReplyAction="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsByFingerprintAndFiel" +
            "dResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetAllLearningFieldsBy" +
            "FingerprintAndFieldSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetAllLearningFieldsByFingerprintAndField(int fingerprintId, int fieldId, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ReleaseCacheFields", ReplyAction="http://tempuri.org/IWebConnectionService/ReleaseCacheFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ReleaseCacheFieldsSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void ReleaseCacheFields(byte[] fields, bool active, int releaseId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateTrained", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateTrainedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateTrainedSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateTrained(string archiveId, bool trained);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetNewPriority", ReplyAction="http://tempuri.org/IWebConnectionService/GetNewPriorityResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetNewPrioritySupervisor" +
            "ConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetNewPriority();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ChangePriority", ReplyAction="http://tempuri.org/IWebConnectionService/ChangePriorityResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ChangePrioritySuperviso" +
            "rConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/MoveDocumentsToRecognition", ReplyAction="http://tempuri.org/IWebConnectionService/MoveDocumentsToRecognitionResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/MoveDocumentsToRecognit" +
            "ionSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void MoveDocumentsToRecognition(valreza.Learning.Domain.ValueObjects.Workflow.MoveDocumentsToRecognitionConfig config);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetNotReleasedCacheFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetNotReleasedCacheFieldsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetNotReleasedCacheField" +
            "sSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetNotReleasedCacheFields();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertSupplierFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/InsertSupplierFingerprintResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertSupplierFingerp" +
            "rintSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertSupplierFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateSupplierFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateSupplierFingerprintResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateSupplierFinger" +
            "printSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateSupplierFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerprintResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteSupplierFingerpr" +
            "intSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteSupplierFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/InsertFingerprintResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertFingerprintSuperv" +
            "isorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteFingerprintResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteFingerprintSuper" +
            "visorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateFingerprint", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateFingerprintResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateFingerprintSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateFingerprint(byte[] fingerprint);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierFingerprintById", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierFingerprintByIdResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierFingerprint" +
            "ByIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplierFingerprintById(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/ReleaseLearningFields", ReplyAction="http://tempuri.org/IWebConnectionService/ReleaseLearningFieldsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/ReleaseLearningFieldsSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void ReleaseLearningFields(byte[] fields, bool active, int releaseId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetNotReleasedLearningFields", ReplyAction="http://tempuri.org/IWebConnectionService/GetNotReleasedLearningFieldsResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetNotReleasedLearning" +
            "FieldsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetNotReleasedLearningFields();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCustomSettingsCountWithoutArchiveIdSet", ReplyAction="http://tempuri.org/IWebConnectionService/GetCustomSettingsCountWithoutArchiveIdSe" +
            "tResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCustomSettingsCountWith" +
            "outArchiveIdSetSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int GetCustomSettingsCountWithoutArchiveIdSet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForCustomSettings", ReplyAction="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForCustomSettingsRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/LastChangeOnChangedForCus" +
            "tomSettingsSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool LastChangeOnChangedForCustomSettings(System.DateTime lastChangeOn);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertCustomSetting", ReplyAction="http://tempuri.org/IWebConnectionService/InsertCustomSettingResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertCustomSettingSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertCustomSetting(byte[] obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteCustomSetting", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteCustomSettingResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteCustomSettingSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteCustomSetting(byte[] obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/UpdateCustomSetting", ReplyAction="http://tempuri.org/IWebConnectionService/UpdateCustomSettingResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/UpdateCustomSettingSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void UpdateCustomSetting(byte[] obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertLookupRule", ReplyAction="http://tempuri.org/IWebConnectionService/InsertLookupRuleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertLookupRuleSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertLookupRule(byte[] rule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteLookupRule", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteLookupRuleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteLookupRuleSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteLookupRule(byte[] rule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemSetLineItemDatasForTrainedLineItemId", ReplyAction="http://tempuri.org/IWebConnectionService/GetTrainedLineItemSetLineItemDatasForTrainedLi" +
            "neItemIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetTrainedLineItemSetLine" +
            "ItemDatasForTrainedLineItemIdSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemDataResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemData" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteTrainedLineItemData(byte[] trainedLineItem, bool isProposal);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSetLineItemData", ReplyAction="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSetLineItemDataResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/DeleteTrainedLineItemSet" +
            "LineItemDataSupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void DeleteTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetCacheField", ReplyAction="http://tempuri.org/IWebConnectionService/GetCacheFieldResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetCacheFieldSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetCacheField(int fileId, int fieldId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/GetSupplierMonitorResult", ReplyAction="http://tempuri.org/IWebConnectionService/GetSupplierMonitorResultResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/GetSupplierMonitorResult" +
            "SupervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        byte[] GetSupplierMonitorResult(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/RemoveIgnoringField", ReplyAction="http://tempuri.org/IWebConnectionService/RemoveIgnoringFieldResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/RemoveIgnoringFieldSu" +
            "pervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void RemoveIgnoringField(int fieldId, int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/AddIgnoringField", ReplyAction="http://tempuri.org/IWebConnectionService/AddIgnoringFieldResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/AddIgnoringFieldSupe" +
            "rvisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        void AddIgnoringField(int fieldId, int supplierId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertFormat", ReplyAction="http://tempuri.org/IWebConnectionService/InsertFormatResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertFormatSupervisorC" +
            "onnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertFormat(byte[] formatAttached);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertCacheField", ReplyAction="http://tempuri.org/IWebConnectionService/InsertCacheFieldRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertCacheFieldSupervi" +
            "sorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertCacheField(byte[] cacheField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWebConnectionService/InsertLearningField", ReplyAction="http://tempuri.org/IWebConnectionService/InsertLearningFieldRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault), Action="http://tempuri.org/IWebConnectionService/InsertLearningFieldSup" +
            "ervisorConnectionFaultFault", Name="SupervisorConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        int InsertLearningField(byte[] learningField, valreza.CaptureThis.Common.Recognition.FieldtableType tableType);
    }
}
