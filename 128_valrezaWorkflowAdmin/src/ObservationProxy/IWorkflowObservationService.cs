namespace valreza.Workflow.Admin.ObservationProxy
{
    using _Domain = valreza.Workflow.Core.Domain;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ObservationProxy.IWorkflowObservationService")]
    public interface IWorkflowObservationService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/CheckConnection", ReplyAction="http://tempuri.org/IWorkflowObservationService/CheckConnectionResponse")]
        bool CheckConnection();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/CheckConnection", ReplyAction="http://tempuri.org/IWorkflowObservationService/CheckConnectionResponse")]
        System.IAsyncResult BeginCheckConnection(System.AsyncCallback callback, object asyncState);
        
        bool EndCheckConnection(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetWorkflows", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowsObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        System.Collections.Generic.List<WorkflowShortConfigData> GetWorkflows();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetWorkflows", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowsResponse")]
        System.IAsyncResult BeginGetWorkflows(System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<WorkflowShortConfigData> EndGetWorkflows(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowConfigData", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowConfigDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowConfigDataObserverC" +
            "onnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        _Domain.WorkflowFullConfigData GetWorkflowConfigData(string wfid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowConfigData", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowConfigDataResponse")]
        System.IAsyncResult BeginGetWorkflowConfigData(string wfid, System.AsyncCallback callback, object asyncState);
        
        _Domain.WorkflowFullConfigData EndGetWorkflowConfigData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowRuntimeData", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowRuntimeDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowRuntimeDataObserverC" +
            "onnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetWorkflowRuntimeData", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetWorkflowRuntimeDataResponse")]
        System.IAsyncResult BeginGetWorkflowRuntimeData(WorkflowRuntimeData wfruntime, System.AsyncCallback callback, object asyncState);
        
        WorkflowRuntimeData EndGetWorkflowRuntimeData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetDocuments", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetDocumentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetDocumentsObserverConne" +
            "ctionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        System.Collections.Generic.List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetDocuments", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetDocumentsResponse")]
        System.IAsyncResult BeginGetDocuments(string wfid, string filter, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<DocumentViewDataRowSource> EndGetDocuments(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetDocumentsWithPaging", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetDocumentsWithPagingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetDocumentsWithPagingObse" +
            "rverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        System.Collections.Generic.List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetDocumentsWithPaging", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetDocumentsWithPagingResponse")]
        System.IAsyncResult BeginGetDocumentsWithPaging(string wfid, int pagestart, int pageend, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<DocumentViewDataRowSource> EndGetDocumentsWithPaging(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/GetStationMessages", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetStationMessagesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/GetStationMessagesObserv" +
            "erConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        System.Collections.Generic.List<WorkstationMessage> GetStationMessages(string station);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/GetStationMessages", ReplyAction="http://tempuri.org/IWorkflowObservationService/GetStationMessagesResponse")]
        System.IAsyncResult BeginGetStationMessages(string station, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<WorkstationMessage> EndGetStationMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/SendCommand", ReplyAction="http://tempuri.org/IWorkflowObservationService/SendCommandResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/SendCommandObserverConn" +
            "ectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult SendCommand(_Domain.WorkstationConfigData station, string command);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/SendCommand", ReplyAction="http://tempuri.org/IWorkflowObservationService/SendCommandResponse")]
        System.IAsyncResult BeginSendCommand(_Domain.WorkstationConfigData station, string command, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndSendCommand(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDelete", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteO" +
            "bserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionDelete(System.Collections.Generic.List<string> doclist);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDelete", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteResponse")]
        System.IAsyncResult BeginDocumentActionDelete(System.Collections.Generic.List<string> doclist, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionDelete(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllBadPermanent", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllBadPerma" +
            "nentResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteA" +
            "llBadPermanentObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionDeleteAllBadPermanent(string workflow);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllBadPermanent", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllBadPerma" +
            "nentResponse")]
        System.IAsyncResult BeginDocumentActionDeleteAllBadPermanent(string workflow, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionDeleteAllBadPermanent(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllDeletedPermanent", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllDeletedPerman" +
            "entResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteA" +
            "llDeletedPermanentObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionDeleteAllDeletedPermanent(string workflow);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllDeletedPermanent", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionDeleteAllDeletedPerman" +
            "entResponse")]
        System.IAsyncResult BeginDocumentActionDeleteAllDeletedPermanent(string workflow, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionDeleteAllDeletedPermanent(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllBad", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllBadRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecove" +
            "rAllBadObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionRecoverAllBad(string workflow);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllBad", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllBadRespons" +
            "e")]
        System.IAsyncResult BeginDocumentActionRecoverAllBad(string workflow, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionRecoverAllBad(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllDeleted", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllDeletedRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecove" +
            "rAllDeletedObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionRecoverAllDeleted(string workflow);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllDeleted", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionRecoverAllDeletedRespo" +
            "nse")]
        System.IAsyncResult BeginDocumentActionRecoverAllDeleted(string workflow, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionRecoverAllDeleted(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeStatus", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeStatusRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChange" +
            "StatusObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionChangeStatus(System.Collections.Generic.List<string> doclist, string newstatus);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeStatus", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeStatusRespons" +
            "e")]
        System.IAsyncResult BeginDocumentActionChangeStatus(System.Collections.Generic.List<string> doclist, string newstatus, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionChangeStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeProcessingStep", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeProcessingSt" +
            "epResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ObserverConnectionFault), Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChange" +
            "ProcessingStepObserverConnectionFaultFault", Name="ObserverConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/valreza.Workflow.Admin.ObservationLayer")]
        WorkflowAdminActionResult DocumentActionChangeProcessingStep(System.Collections.Generic.List<string> doclist, int newstep);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeProcessingStep", ReplyAction="http://tempuri.org/IWorkflowObservationService/DocumentActionChangeProcessingSt" +
            "epResponse")]
        System.IAsyncResult BeginDocumentActionChangeProcessingStep(System.Collections.Generic.List<string> doclist, int newstep, System.AsyncCallback callback, object asyncState);
        
        WorkflowAdminActionResult EndDocumentActionChangeProcessingStep(System.IAsyncResult result);
    }
}
