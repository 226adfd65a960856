/*
 * Defines the WCF contract that admin clients call over the network; each operation mirrors one on
 * IWorkflowAdminObservation, and the implementing class forwards the call to it. Every operation
 * except CheckConnection declares ObserverConnectionFault as the typed fault it may return. Bulk
 * actions take a workflow id and act on all matching documents, while per-document actions take a
 * list of document ids.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using valreza.Workflow.Admin.Actions.Data;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Admin.ObservationLayer
{
    [ServiceContract]
    public interface IWorkflowObservationService
    {
        /// <summary>
        /// Declares no typed fault; the implementation behind it only records the time and returns
        /// true.
        /// </summary>
        [OperationContract]
        bool CheckConnection();

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        List<WorkflowShortConfigData> GetWorkflows();

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowFullConfigData GetWorkflowConfigData(string wfid);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter);

        /// <summary>
        /// Named separately from GetDocuments because a service contract cannot hold two operations
        /// with the same name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        List<WorkstationMessage> GetStationMessages(string station);

        /// <summary>
        /// The station object is also what gets sent between service hosts when a command is
        /// forwarded to a station at another URL.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult SendCommand(WorkstationConfigData station, string command);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionDelete(List<String> doclist);

        /// <summary>
        /// The All-named bulk operations map one to one to the shorter-named members of
        /// IWorkflowAdminObservation, for example DocumentActionDeleteAllBadPermanent to
        /// DocumentActionDeleteBadPermanent.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionDeleteAllBadPermanent(String workflow);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionDeleteAllDeletedPermanent(String workflow);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionRecoverAllBad(string workflow);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionRecoverAllDeleted(String workflow);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionChangeStatus(List<String> doclist, String newstatus);

        [OperationContract]
        [FaultContract(typeof(ObserverConnectionFault))]
        WorkflowAdminActionResult DocumentActionChangeProcessingStep(List<String> doclist, int newstep);
    }
}
