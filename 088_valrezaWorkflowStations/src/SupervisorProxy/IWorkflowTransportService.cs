namespace valreza.Workflow.Stations.SupervisorProxy
{
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "SupervisorProxy.IWorkflowTransportService")]
    public interface IWorkflowTransportService
    {
        //---------- 1.) supervisor specific commands ---------------------
        //
        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/CheckConnection",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/CheckConnectionResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/CheckConnectionSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        bool CheckConnection();

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/GetUsedDatabase",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/GetUsedDatabaseResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/GetUsedDatabaseSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        string GetUsedDatabase();

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/LoadConfigSettings",
             ReplyAction = "http://tempuri.org/IWorkflowTransportService/LoadConfigSettingsResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/LoadConfigSettingsSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult LoadConfigSettings(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest,
                                                              ref byte[] settingsInOut, byte[] identityDescIn);

        //---------- 2.) general station/supervisor communication commands  -------------
        //
        // a.) Commands, which are always needed by any type of stations

        [OperationContractAttribute(
            Action = "http://tempuri.org/IWorkflowTransportService/CarryOutAnAction",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/CarryOutAnActionResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/CarryOutAnActionSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult CarryOutAnAction(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest,
                                                            byte[] containerIn, byte[] identityDescIn);

        [OperationContractAttribute(
            Action = "http://tempuri.org/IWorkflowTransportService/CarryOutAnActionAndGetResult",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/CarryOutAnActionAndGetResultResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/CarryOutAnActionAndGetResultSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult CarryOutAnActionAndGetResult(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest,
                                                                        ref byte[] containerInOut, byte[] identityDescIn);
        [OperationContractAttribute(
            Action = "http://tempuri.org/IWorkflowTransportService/MoveDocumentToStation",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/MoveDocumentToStationResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/MoveDocumentToStationSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult MoveDocumentToStation(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest,
                                                                 byte[] containerIn, byte[] identityDescIn,
                                                                 valreza.Workflow.Core.StationType2 targetStation);
        // b.) Commands, which are only needed by queue master stations and in test mode

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/CheckForReset",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/CheckForResetResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/CheckForResetSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult CheckForReset(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] identityDescIn);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/ResetInProcessingDocuments",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/ResetInProcessingDocumentsResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/ResetInProcessingDocumentsSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult ResetInProcessingDocuments(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest,
                                                                        byte[] identityDescIn);
        //---------- 3.) special test commands ---------------
        //
        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/ShutDown",
            ReplyAction = "http://tempuri.org/IWorkflowTransportService/ShutDownResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/ShutDownSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult ShutDown(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] identityDescIn);

        //---------- 3.) Additional Commands external DMS needed
        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/LoadStationSettings", ReplyAction = "http://tempuri.org/IWorkflowTransportService/LoadStationSettingsResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/LoadStationSettingsSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult LoadStationSettings(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, int workflowId, string stationName, ref byte[] stationSettings);
    
        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/GetAssemblies", ReplyAction = "http://tempuri.org/IWorkflowTransportService/GetAssembliesResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/GetAssembliesSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult GetAssemblies(out string[] assemblies);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/LoadFullConfigData", ReplyAction = "http://tempuri.org/IWorkflowTransportService/LoadFullConfigDataResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
            Action = "http://tempuri.org/IWorkflowTransportService/LoadFullConfigDataSupervisorConnectionFaultFault",
            Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult LoadFullConfigData(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, int workflowId, ref byte[] fullConfigData);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetSupplierToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetSupplierToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetSupplierToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetSupplierToDocument(string documentId, int supplierId);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetClientToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetClientToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetClientToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetClientToDocument(string documentId, int clientId);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetReceiverOrganizationvalreZasToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetReceiverOrganizationvalreZasToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetReceiverOrganizationvalreZasToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, System.Collections.Generic.Dictionary<string, string> receiverLevelValues);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetCompanyOrganizationvalreZasToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetCompanyOrganizationvalreZasToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetCompanyOrganizationvalreZasToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, System.Collections.Generic.Dictionary<string, string> companyLevelValues);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetPersonalAccountToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetPersonalAccountToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetPersonalAccountToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetDocumentInputTypeToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetDocumentInputTypeToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
          Action = "http://tempuri.org/IWorkflowTransportService/SetDocumentInputTypeToDocumentSupervisorConnectionFaultFault",
          Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/SetValueToDocument", ReplyAction = "http://tempuri.org/IWorkflowTransportService/SetValueToDocumentResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
                    Action = "http://tempuri.org/IWorkflowTransportService/SetValueToDocumentSupervisorConnectionFaultFault",
                    Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key);

        [OperationContractAttribute(Action = "http://tempuri.org/IWorkflowTransportService/RunDuplicateCheck", ReplyAction = "http://tempuri.org/IWorkflowTransportService/RunDuplicateCheckResponse")]
        [FaultContractAttribute(typeof(valreza.Workflow.Core.Supervisor.SupervisorConnectionFault),
                   Action = "http://tempuri.org/IWorkflowTransportService/RunDuplicateCheckSupervisorConnectionFaultFault",
                   Name = "SupervisorConnectionFault", Namespace = "http://schemas.datacontract.org/2004/07/valreza.Workflow.Core.Supervisor")]
        valreza.Workflow.Core.RemoteCallResult RunDuplicateCheck(valreza.Workflow.Core.Document.DuplicateRecordDto duplicateRecordDto);
    }
}
