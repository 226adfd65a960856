/*
 * Declares the contract an admin client uses to query and act on workflows, documents and station
 * messages through the types in the ObservationProxy namespace. Most queries come in three shapes:
 * a blocking call, an IObservable form, and a Func member that hands out a delegate with the
 * matching parameters. Document actions, station commands and Close return a
 * WorkflowAdminActionResult directly and have no observable form.
 */
namespace valreza.Workflow.Admin
{
    using System;
    using System.Collections.Generic;
    using valreza.Workflow.Admin.ObservationProxy;
    using CWC = valreza.Workflow.Core.Domain;

    public interface IObservationManager
    {
        /// <summary>
        /// Each Func member hands out a delegate shaped like one Async method below, with that
        /// method's parameter types as its leading generic arguments.
        /// </summary>
        Func<IObservable<bool>> FuncIsConnectedAsync();

        Func<IObservable<List<WorkflowShortConfigData>>> FuncGetWorkflowsAsync();

        Func<string, IObservable<CWC.WorkflowFullConfigData>> FuncGetWorkflowConfigDataAsync();

        Func<WorkflowRuntimeData, IObservable<WorkflowRuntimeData>> FuncGetWorkflowRuntimeDataAsync();

        Func<string, string, IObservable<List<DocumentViewDataRowSource>>> FuncGetDocumentsAsync();

        /// <summary>
        /// For example, this delegate takes the workflow id string and then two ints, matching
        /// GetDocumentsAsyncWithPaging below.
        /// </summary>
        Func<string, int, int, IObservable<List<DocumentViewDataRowSource>>> FuncGetDocumentsAsyncWithPaging();

        Func<string, IObservable<List<WorkstationMessage>>> FuncGetMessagesAsync();

        bool IsConnected();

        IObservable<bool> IsConnectedAsync();

        List<WorkflowShortConfigData> GetWorkflows();

        IObservable<List<WorkflowShortConfigData>> GetWorkflowsAsync();

        CWC.WorkflowFullConfigData GetWorkflowConfigData(string wfid);

        IObservable<CWC.WorkflowFullConfigData> GetWorkflowConfigDataAsync(string wfid);

        WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime);

        IObservable<WorkflowRuntimeData> GetWorkflowRuntimeDataAsync(WorkflowRuntimeData wfid);

        List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter);

        /// <summary>
        /// This synchronous overload names its two ints pagestart and pageend, whereas
        /// GetDocumentsAsyncWithPaging names them pagenum and pagesize.
        /// </summary>
        List<DocumentViewDataRowSource> GetDocuments(string wfid, int pagestart, int pageend);

        IObservable<List<DocumentViewDataRowSource>> GetDocumentsAsync(string wfid, string filter = "");

        IObservable<List<DocumentViewDataRowSource>> GetDocumentsAsyncWithPaging(string wfid, int pagenum, int pagesize);

        List<WorkstationMessage> GetMessages(string filter);

        IObservable<List<WorkstationMessage>> GetMessagesAsync(string filter = "");

        /// <summary>
        /// Document actions take a list of document ids, or one workflow name, and report their
        /// outcome as a WorkflowAdminActionResult.
        /// </summary>
        WorkflowAdminActionResult DocumentActionDelete(List<string> doclist);

        WorkflowAdminActionResult DocumentActionDeleteErrorDocs(string workflow = "");

        WorkflowAdminActionResult DocumentActionDeleteDeletedDocs(string workflow = "");

        WorkflowAdminActionResult DocumentActionRecoverErrorDocs(string workflow = "");

        WorkflowAdminActionResult DocumentActionRecoverDeletedDocs(string workflow = "");

        WorkflowAdminActionResult DocumentActionChangeStatus(List<string> doclist, string newstatus);

        WorkflowAdminActionResult DocumentActionChangeProcessingStep(List<string> doclist, int newstep);

        WorkflowAdminActionResult StationSendCommand(CWC.WorkstationConfigData station, string command);

        /// <summary>
        /// Close returns a WorkflowAdminActionResult like the document actions above.
        /// </summary>
        WorkflowAdminActionResult Close();
    }
}
