namespace valreza.Workflow.Stations.SupervisorProxy {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WorkflowTransportServiceClient : System.ServiceModel.ClientBase<IWorkflowTransportService>, IWorkflowTransportService {
        
        public WorkflowTransportServiceClient() {
        }
        
        public WorkflowTransportServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WorkflowTransportServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WorkflowTransportServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WorkflowTransportServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckConnection() {
            return base.Channel.CheckConnection();
        }
        
        public string GetUsedDatabase() {
            return base.Channel.GetUsedDatabase();
        }
        
        public valreza.Workflow.Core.RemoteCallResult LoadConfigSettings(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, ref byte[] settingsInOut, byte[] identityDescIn) {
            return base.Channel.LoadConfigSettings(remoteCallRequest, ref settingsInOut, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult CarryOutAnAction(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn) {
            return base.Channel.CarryOutAnAction(remoteCallRequest, containerIn, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult CarryOutAnActionAndGetResult(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, ref byte[] containerInOut, byte[] identityDescIn) {
            return base.Channel.CarryOutAnActionAndGetResult(remoteCallRequest, ref containerInOut, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult MoveDocumentToStation(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn, valreza.Workflow.Core.StationType2 targetStation) {
            return base.Channel.MoveDocumentToStation(remoteCallRequest, containerIn, identityDescIn, targetStation);
        }
        
        public valreza.Workflow.Core.RemoteCallResult CheckForReset(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] identityDescIn) {
            return base.Channel.CheckForReset(remoteCallRequest, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult ResetInProcessingDocuments(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] identityDescIn) {
            return base.Channel.ResetInProcessingDocuments(remoteCallRequest, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult ShutDown(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, byte[] identityDescIn) {
            return base.Channel.ShutDown(remoteCallRequest, identityDescIn);
        }
        
        public valreza.Workflow.Core.RemoteCallResult LoadStationSettings(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, int workflowId, string stationName, ref byte[] stationSettings) {
            return base.Channel.LoadStationSettings(remoteCallRequest, workflowId, stationName, ref stationSettings);
        }
        
        public valreza.Workflow.Core.RemoteCallResult GetAssemblies(out string[] assemblies) {
            return base.Channel.GetAssemblies(out assemblies);
        }
        
        public valreza.Workflow.Core.RemoteCallResult LoadFullConfigData(valreza.Workflow.Core.RemoteCallRequest remoteCallRequest, int workflowId, ref byte[] fullConfigData) {
            return base.Channel.LoadFullConfigData(remoteCallRequest, workflowId, ref fullConfigData);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetSupplierToDocument(string documentId, int supplierId) {
            return base.Channel.SetSupplierToDocument(documentId, supplierId);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetClientToDocument(string documentId, int clientId) {
            return base.Channel.SetClientToDocument(documentId, clientId);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, System.Collections.Generic.Dictionary<string, string> receiverLevelValues) {
            return base.Channel.SetReceiverOrganizationvalreZasToDocument(documentId, receiverLevelValues);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, System.Collections.Generic.Dictionary<string, string> companyLevelValues) {
            return base.Channel.SetCompanyOrganizationvalreZasToDocument(documentId, companyLevelValues);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey) {
            return base.Channel.SetPersonalAccountToDocument(archiveId, personalAccountKey);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType) {
            return base.Channel.SetDocumentInputTypeToDocument(archiveId, documentInputType);
        }
        
        public valreza.Workflow.Core.RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key) {
            return base.Channel.SetValueToDocument(archiveId, internalNameOfField, key);
        }
        
        public valreza.Workflow.Core.RemoteCallResult RunDuplicateCheck(valreza.Workflow.Core.Document.DuplicateRecordDto duplicateRecordDto) {
            return base.Channel.RunDuplicateCheck(duplicateRecordDto);
        }
    }
}
