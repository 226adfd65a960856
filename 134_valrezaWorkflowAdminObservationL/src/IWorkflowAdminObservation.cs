/*
 * Declares the operations the admin layer performs against the workflow database and station
 * machines: reading workflow configuration, runtime statistics, documents and station messages,
 * and running station commands and bulk document actions. Initialize must succeed before the other
 * calls, because the query members depend on the objects it builds.
 */
using System;
using System.Collections.Generic;
using valreza.Workflow.Admin.Actions.Data;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Admin.ObservationLayer
{
    public interface IWorkflowAdminObservation
    {
        bool Initialize(string dbConnectionString);
        bool CheckConnection();
        List<WorkflowShortConfigData> GetWorkflows();
        WorkflowFullConfigData GetWorkflowConfigData(string wfid);
        /// <summary>
        /// Takes a runtime object carrying the workflow Id and returns that object with its
        /// statistics filled in.
        /// </summary>
        WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime);
        List<DocumentViewDataRowSource> GetDocuments(string wf, string filter);
        /// <summary>
        /// Paged variant of GetDocuments; the network contract exposes it under a separate
        /// operation name.
        /// </summary>
        List<DocumentViewDataRowSource> GetDocuments(string wf, int pagestart, int pageend);
        List<WorkstationMessage> GetStationMessages(string nameOrIdFromStation);

        WorkflowAdminActionResult SendCommand(WorkstationConfigData station, string command);
        WorkflowAdminActionResult DocumentActionDelete(IList<String> doclist);
        WorkflowAdminActionResult DocumentActionDeleteBadPermanent(string workflowid);
        WorkflowAdminActionResult DocumentActionDeleteDeletedPermanent(string workflowid);
        WorkflowAdminActionResult DocumentActionRecoverBad(string workflowid);
        WorkflowAdminActionResult DocumentActionRecoverDeleted(string workflowid);
        WorkflowAdminActionResult DocumentActionChangeStatus(IList<String> doclist, String newstatus);
        WorkflowAdminActionResult DocumentActionChangeProcessingStep(IList<String> doclist, int newstep);
    }
}
