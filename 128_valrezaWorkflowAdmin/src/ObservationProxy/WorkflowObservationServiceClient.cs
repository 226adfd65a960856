using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Admin.ObservationProxy
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class WorkflowObservationServiceClient : ClientBase<IWorkflowObservationService>, IWorkflowObservationService
    {
        private BeginOperationDelegate onBeginCheckConnectionDelegate;
        private EndOperationDelegate onEndCheckConnectionDelegate;
        private SendOrPostCallback onCheckConnectionCompletedDelegate;
        private BeginOperationDelegate onBeginGetWorkflowsDelegate;
        private EndOperationDelegate onEndGetWorkflowsDelegate;
        private SendOrPostCallback onGetWorkflowsCompletedDelegate;
        private BeginOperationDelegate onBeginGetWorkflowConfigDataDelegate;
        private EndOperationDelegate onEndGetWorkflowConfigDataDelegate;
        private SendOrPostCallback onGetWorkflowConfigDataCompletedDelegate;
        private BeginOperationDelegate onBeginGetWorkflowRuntimeDataDelegate;
        private EndOperationDelegate onEndGetWorkflowRuntimeDataDelegate;
        private SendOrPostCallback onGetWorkflowRuntimeDataCompletedDelegate;
        private BeginOperationDelegate onBeginGetDocumentsDelegate;
        private EndOperationDelegate onEndGetDocumentsDelegate;
        private SendOrPostCallback onGetDocumentsCompletedDelegate;
        private BeginOperationDelegate onBeginGetDocumentsWithPagingDelegate;
        private EndOperationDelegate onEndGetDocumentsWithPagingDelegate;
        private SendOrPostCallback onGetDocumentsWithPagingCompletedDelegate;
        private BeginOperationDelegate onBeginGetStationMessagesDelegate;
        private EndOperationDelegate onEndGetStationMessagesDelegate;
        private SendOrPostCallback onGetStationMessagesCompletedDelegate;
        private BeginOperationDelegate onBeginSendCommandDelegate;
        private EndOperationDelegate onEndSendCommandDelegate;
        private SendOrPostCallback onSendCommandCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionDeleteDelegate;
        private EndOperationDelegate onEndDocumentActionDeleteDelegate;
        private SendOrPostCallback onDocumentActionDeleteCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionDeleteAllBadPermanentDelegate;
        private EndOperationDelegate onEndDocumentActionDeleteAllBadPermanentDelegate;
        private SendOrPostCallback onDocumentActionDeleteAllBadPermanentCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionDeleteAllDeletedPermanentDelegate;
        private EndOperationDelegate onEndDocumentActionDeleteAllDeletedPermanentDelegate;
        private SendOrPostCallback onDocumentActionDeleteAllDeletedPermanentCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionRecoverAllBadDelegate;
        private EndOperationDelegate onEndDocumentActionRecoverAllBadDelegate;
        private SendOrPostCallback onDocumentActionRecoverAllBadCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionRecoverAllDeletedDelegate;
        private EndOperationDelegate onEndDocumentActionRecoverAllDeletedDelegate;
        private SendOrPostCallback onDocumentActionRecoverAllDeletedCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionChangeStatusDelegate;
        private EndOperationDelegate onEndDocumentActionChangeStatusDelegate;
        private SendOrPostCallback onDocumentActionChangeStatusCompletedDelegate;
        private BeginOperationDelegate onBeginDocumentActionChangeProcessingStepDelegate;
        private EndOperationDelegate onEndDocumentActionChangeProcessingStepDelegate;
        private SendOrPostCallback onDocumentActionChangeProcessingStepCompletedDelegate;

        public WorkflowObservationServiceClient()
        {
        }

        public WorkflowObservationServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public WorkflowObservationServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public WorkflowObservationServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public WorkflowObservationServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public event EventHandler<CheckConnectionCompletedEventArgs> CheckConnectionCompleted;
        public event EventHandler<GetWorkflowsCompletedEventArgs> GetWorkflowsCompleted;
        public event EventHandler<GetWorkflowConfigDataCompletedEventArgs> GetWorkflowConfigDataCompleted;
        public event EventHandler<GetWorkflowRuntimeDataCompletedEventArgs> GetWorkflowRuntimeDataCompleted;
        public event EventHandler<GetDocumentsCompletedEventArgs> GetDocumentsCompleted;
        public event EventHandler<GetDocumentsWithPagingCompletedEventArgs> GetDocumentsWithPagingCompleted;
        public event EventHandler<GetStationMessagesCompletedEventArgs> GetStationMessagesCompleted;
        public event EventHandler<SendCommandCompletedEventArgs> SendCommandCompleted;
        public event EventHandler<DocumentActionDeleteCompletedEventArgs> DocumentActionDeleteCompleted;
        public event EventHandler<DocumentActionDeleteAllBadPermanentCompletedEventArgs> DocumentActionDeleteAllBadPermanentCompleted;
        public event EventHandler<DocumentActionDeleteAllDeletedPermanentCompletedEventArgs> DocumentActionDeleteAllDeletedPermanentCompleted;
        public event EventHandler<DocumentActionRecoverAllBadCompletedEventArgs> DocumentActionRecoverAllBadCompleted;
        public event EventHandler<DocumentActionRecoverAllDeletedCompletedEventArgs> DocumentActionRecoverAllDeletedCompleted;
        public event EventHandler<DocumentActionChangeStatusCompletedEventArgs> DocumentActionChangeStatusCompleted;
        public event EventHandler<DocumentActionChangeProcessingStepCompletedEventArgs> DocumentActionChangeProcessingStepCompleted;

        // CheckConnection

        public bool CheckConnection()
        {
            return Channel.CheckConnection();
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginCheckConnection(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginCheckConnection(callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EndCheckConnection(IAsyncResult result)
        {
            return Channel.EndCheckConnection(result);
        }

        private IAsyncResult OnBeginCheckConnection(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return BeginCheckConnection(callback, asyncState);
        }

        private object[] OnEndCheckConnection(IAsyncResult result)
        {
            bool retVal = EndCheckConnection(result);
            return new object[] { retVal };
        }

        private void OnCheckConnectionCompleted(object state)
        {
            if (CheckConnectionCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                CheckConnectionCompleted(this, new CheckConnectionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CheckConnectionAsync()
        {
            CheckConnectionAsync(null);
        }

        public void CheckConnectionAsync(object userState)
        {
            if (onBeginCheckConnectionDelegate == null)
                onBeginCheckConnectionDelegate = new BeginOperationDelegate(OnBeginCheckConnection);
            if (onEndCheckConnectionDelegate == null)
                onEndCheckConnectionDelegate = new EndOperationDelegate(OnEndCheckConnection);
            if (onCheckConnectionCompletedDelegate == null)
                onCheckConnectionCompletedDelegate = new SendOrPostCallback(OnCheckConnectionCompleted);
            InvokeAsync(onBeginCheckConnectionDelegate, null, onEndCheckConnectionDelegate, onCheckConnectionCompletedDelegate, userState);
        }

        // GetWorkflows

        public List<WorkflowShortConfigData> GetWorkflows()
        {
            return Channel.GetWorkflows();
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetWorkflows(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetWorkflows(callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public List<WorkflowShortConfigData> EndGetWorkflows(IAsyncResult result)
        {
            return Channel.EndGetWorkflows(result);
        }

        private IAsyncResult OnBeginGetWorkflows(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return BeginGetWorkflows(callback, asyncState);
        }

        private object[] OnEndGetWorkflows(IAsyncResult result)
        {
            List<WorkflowShortConfigData> retVal = EndGetWorkflows(result);
            return new object[] { retVal };
        }

        private void OnGetWorkflowsCompleted(object state)
        {
            if (GetWorkflowsCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetWorkflowsCompleted(this, new GetWorkflowsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetWorkflowsAsync()
        {
            GetWorkflowsAsync(null);
        }

        public void GetWorkflowsAsync(object userState)
        {
            if (onBeginGetWorkflowsDelegate == null)
                onBeginGetWorkflowsDelegate = new BeginOperationDelegate(OnBeginGetWorkflows);
            if (onEndGetWorkflowsDelegate == null)
                onEndGetWorkflowsDelegate = new EndOperationDelegate(OnEndGetWorkflows);
            if (onGetWorkflowsCompletedDelegate == null)
                onGetWorkflowsCompletedDelegate = new SendOrPostCallback(OnGetWorkflowsCompleted);
            InvokeAsync(onBeginGetWorkflowsDelegate, null, onEndGetWorkflowsDelegate, onGetWorkflowsCompletedDelegate, userState);
        }

        // GetWorkflowConfigData

        public WorkflowFullConfigData GetWorkflowConfigData(string wfid)
        {
            return Channel.GetWorkflowConfigData(wfid);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetWorkflowConfigData(string wfid, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetWorkflowConfigData(wfid, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowFullConfigData EndGetWorkflowConfigData(IAsyncResult result)
        {
            return Channel.EndGetWorkflowConfigData(result);
        }

        private IAsyncResult OnBeginGetWorkflowConfigData(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string wfid = (string)inValues[0];
            return BeginGetWorkflowConfigData(wfid, callback, asyncState);
        }

        private object[] OnEndGetWorkflowConfigData(IAsyncResult result)
        {
            WorkflowFullConfigData retVal = EndGetWorkflowConfigData(result);
            return new object[] { retVal };
        }

        private void OnGetWorkflowConfigDataCompleted(object state)
        {
            if (GetWorkflowConfigDataCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetWorkflowConfigDataCompleted(this, new GetWorkflowConfigDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetWorkflowConfigDataAsync(string wfid)
        {
            GetWorkflowConfigDataAsync(wfid, null);
        }

        public void GetWorkflowConfigDataAsync(string wfid, object userState)
        {
            if (onBeginGetWorkflowConfigDataDelegate == null)
                onBeginGetWorkflowConfigDataDelegate = new BeginOperationDelegate(OnBeginGetWorkflowConfigData);
            if (onEndGetWorkflowConfigDataDelegate == null)
                onEndGetWorkflowConfigDataDelegate = new EndOperationDelegate(OnEndGetWorkflowConfigData);
            if (onGetWorkflowConfigDataCompletedDelegate == null)
                onGetWorkflowConfigDataCompletedDelegate = new SendOrPostCallback(OnGetWorkflowConfigDataCompleted);
            InvokeAsync(onBeginGetWorkflowConfigDataDelegate, new object[] { wfid }, onEndGetWorkflowConfigDataDelegate, onGetWorkflowConfigDataCompletedDelegate, userState);
        }

        // GetWorkflowRuntimeData

        public WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime)
        {
            return Channel.GetWorkflowRuntimeData(wfruntime);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetWorkflowRuntimeData(WorkflowRuntimeData wfruntime, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetWorkflowRuntimeData(wfruntime, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowRuntimeData EndGetWorkflowRuntimeData(IAsyncResult result)
        {
            return Channel.EndGetWorkflowRuntimeData(result);
        }

        private IAsyncResult OnBeginGetWorkflowRuntimeData(object[] inValues, AsyncCallback callback, object asyncState)
        {
            WorkflowRuntimeData wfruntime = (WorkflowRuntimeData)inValues[0];
            return BeginGetWorkflowRuntimeData(wfruntime, callback, asyncState);
        }

        private object[] OnEndGetWorkflowRuntimeData(IAsyncResult result)
        {
            WorkflowRuntimeData retVal = EndGetWorkflowRuntimeData(result);
            return new object[] { retVal };
        }

        private void OnGetWorkflowRuntimeDataCompleted(object state)
        {
            if (GetWorkflowRuntimeDataCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetWorkflowRuntimeDataCompleted(this, new GetWorkflowRuntimeDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetWorkflowRuntimeDataAsync(WorkflowRuntimeData wfruntime)
        {
            GetWorkflowRuntimeDataAsync(wfruntime, null);
        }

        public void GetWorkflowRuntimeDataAsync(WorkflowRuntimeData wfruntime, object userState)
        {
            if (onBeginGetWorkflowRuntimeDataDelegate == null)
                onBeginGetWorkflowRuntimeDataDelegate = new BeginOperationDelegate(OnBeginGetWorkflowRuntimeData);
            if (onEndGetWorkflowRuntimeDataDelegate == null)
                onEndGetWorkflowRuntimeDataDelegate = new EndOperationDelegate(OnEndGetWorkflowRuntimeData);
            if (onGetWorkflowRuntimeDataCompletedDelegate == null)
                onGetWorkflowRuntimeDataCompletedDelegate = new SendOrPostCallback(OnGetWorkflowRuntimeDataCompleted);
            InvokeAsync(onBeginGetWorkflowRuntimeDataDelegate, new object[] { wfruntime }, onEndGetWorkflowRuntimeDataDelegate, onGetWorkflowRuntimeDataCompletedDelegate, userState);
        }

        // GetDocuments

        public List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter)
        {
            return Channel.GetDocuments(wfid, filter);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetDocuments(string wfid, string filter, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetDocuments(wfid, filter, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public List<DocumentViewDataRowSource> EndGetDocuments(IAsyncResult result)
        {
            return Channel.EndGetDocuments(result);
        }

        private IAsyncResult OnBeginGetDocuments(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string wfid = (string)inValues[0];
            string filter = (string)inValues[1];
            return BeginGetDocuments(wfid, filter, callback, asyncState);
        }

        private object[] OnEndGetDocuments(IAsyncResult result)
        {
            List<DocumentViewDataRowSource> retVal = EndGetDocuments(result);
            return new object[] { retVal };
        }

        private void OnGetDocumentsCompleted(object state)
        {
            if (GetDocumentsCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetDocumentsCompleted(this, new GetDocumentsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetDocumentsAsync(string wfid, string filter)
        {
            GetDocumentsAsync(wfid, filter, null);
        }

        public void GetDocumentsAsync(string wfid, string filter, object userState)
        {
            if (onBeginGetDocumentsDelegate == null)
                onBeginGetDocumentsDelegate = new BeginOperationDelegate(OnBeginGetDocuments);
            if (onEndGetDocumentsDelegate == null)
                onEndGetDocumentsDelegate = new EndOperationDelegate(OnEndGetDocuments);
            if (onGetDocumentsCompletedDelegate == null)
                onGetDocumentsCompletedDelegate = new SendOrPostCallback(OnGetDocumentsCompleted);
            InvokeAsync(onBeginGetDocumentsDelegate, new object[] { wfid, filter }, onEndGetDocumentsDelegate, onGetDocumentsCompletedDelegate, userState);
        }

        // GetDocumentsWithPaging

        public List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend)
        {
            return Channel.GetDocumentsWithPaging(wfid, pagestart, pageend);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetDocumentsWithPaging(string wfid, int pagestart, int pageend, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetDocumentsWithPaging(wfid, pagestart, pageend, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public List<DocumentViewDataRowSource> EndGetDocumentsWithPaging(IAsyncResult result)
        {
            return Channel.EndGetDocumentsWithPaging(result);
        }

        private IAsyncResult OnBeginGetDocumentsWithPaging(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string wfid = (string)inValues[0];
            int pagestart = (int)inValues[1];
            int pageend = (int)inValues[2];
            return BeginGetDocumentsWithPaging(wfid, pagestart, pageend, callback, asyncState);
        }

        private object[] OnEndGetDocumentsWithPaging(IAsyncResult result)
        {
            List<DocumentViewDataRowSource> retVal = EndGetDocumentsWithPaging(result);
            return new object[] { retVal };
        }

        private void OnGetDocumentsWithPagingCompleted(object state)
        {
            if (GetDocumentsWithPagingCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetDocumentsWithPagingCompleted(this, new GetDocumentsWithPagingCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetDocumentsWithPagingAsync(string wfid, int pagestart, int pageend)
        {
            GetDocumentsWithPagingAsync(wfid, pagestart, pageend, null);
        }

        public void GetDocumentsWithPagingAsync(string wfid, int pagestart, int pageend, object userState)
        {
            if (onBeginGetDocumentsWithPagingDelegate == null)
                onBeginGetDocumentsWithPagingDelegate = new BeginOperationDelegate(OnBeginGetDocumentsWithPaging);
            if (onEndGetDocumentsWithPagingDelegate == null)
                onEndGetDocumentsWithPagingDelegate = new EndOperationDelegate(OnEndGetDocumentsWithPaging);
            if (onGetDocumentsWithPagingCompletedDelegate == null)
                onGetDocumentsWithPagingCompletedDelegate = new SendOrPostCallback(OnGetDocumentsWithPagingCompleted);
            InvokeAsync(onBeginGetDocumentsWithPagingDelegate, new object[] { wfid, pagestart, pageend }, onEndGetDocumentsWithPagingDelegate, onGetDocumentsWithPagingCompletedDelegate, userState);
        }

        // GetStationMessages

        public List<WorkstationMessage> GetStationMessages(string station)
        {
            return Channel.GetStationMessages(station);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetStationMessages(string station, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetStationMessages(station, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public List<WorkstationMessage> EndGetStationMessages(IAsyncResult result)
        {
            return Channel.EndGetStationMessages(result);
        }

        private IAsyncResult OnBeginGetStationMessages(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string station = (string)inValues[0];
            return BeginGetStationMessages(station, callback, asyncState);
        }

        private object[] OnEndGetStationMessages(IAsyncResult result)
        {
            List<WorkstationMessage> retVal = EndGetStationMessages(result);
            return new object[] { retVal };
        }

        private void OnGetStationMessagesCompleted(object state)
        {
            if (GetStationMessagesCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                GetStationMessagesCompleted(this, new GetStationMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetStationMessagesAsync(string station)
        {
            GetStationMessagesAsync(station, null);
        }

        public void GetStationMessagesAsync(string station, object userState)
        {
            if (onBeginGetStationMessagesDelegate == null)
                onBeginGetStationMessagesDelegate = new BeginOperationDelegate(OnBeginGetStationMessages);
            if (onEndGetStationMessagesDelegate == null)
                onEndGetStationMessagesDelegate = new EndOperationDelegate(OnEndGetStationMessages);
            if (onGetStationMessagesCompletedDelegate == null)
                onGetStationMessagesCompletedDelegate = new SendOrPostCallback(OnGetStationMessagesCompleted);
            InvokeAsync(onBeginGetStationMessagesDelegate, new object[] { station }, onEndGetStationMessagesDelegate, onGetStationMessagesCompletedDelegate, userState);
        }

        // SendCommand

        public WorkflowAdminActionResult SendCommand(WorkstationConfigData station, string command)
        {
            return Channel.SendCommand(station, command);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginSendCommand(WorkstationConfigData station, string command, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSendCommand(station, command, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndSendCommand(IAsyncResult result)
        {
            return Channel.EndSendCommand(result);
        }

        private IAsyncResult OnBeginSendCommand(object[] inValues, AsyncCallback callback, object asyncState)
        {
            WorkstationConfigData station = (WorkstationConfigData)inValues[0];
            string command = (string)inValues[1];
            return BeginSendCommand(station, command, callback, asyncState);
        }

        private object[] OnEndSendCommand(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndSendCommand(result);
            return new object[] { retVal };
        }

        private void OnSendCommandCompleted(object state)
        {
            if (SendCommandCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                SendCommandCompleted(this, new SendCommandCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SendCommandAsync(WorkstationConfigData station, string command)
        {
            SendCommandAsync(station, command, null);
        }

        public void SendCommandAsync(WorkstationConfigData station, string command, object userState)
        {
            if (onBeginSendCommandDelegate == null)
                onBeginSendCommandDelegate = new BeginOperationDelegate(OnBeginSendCommand);
            if (onEndSendCommandDelegate == null)
                onEndSendCommandDelegate = new EndOperationDelegate(OnEndSendCommand);
            if (onSendCommandCompletedDelegate == null)
                onSendCommandCompletedDelegate = new SendOrPostCallback(OnSendCommandCompleted);
            InvokeAsync(onBeginSendCommandDelegate, new object[] { station, command }, onEndSendCommandDelegate, onSendCommandCompletedDelegate, userState);
        }

        // DocumentActionDelete

        public WorkflowAdminActionResult DocumentActionDelete(List<string> doclist)
        {
            return Channel.DocumentActionDelete(doclist);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionDelete(List<string> doclist, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionDelete(doclist, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionDelete(IAsyncResult result)
        {
            return Channel.EndDocumentActionDelete(result);
        }

        private IAsyncResult OnBeginDocumentActionDelete(object[] inValues, AsyncCallback callback, object asyncState)
        {
            List<string> doclist = (List<string>)inValues[0];
            return BeginDocumentActionDelete(doclist, callback, asyncState);
        }

        private object[] OnEndDocumentActionDelete(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionDelete(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionDeleteCompleted(object state)
        {
            if (DocumentActionDeleteCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionDeleteCompleted(this, new DocumentActionDeleteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionDeleteAsync(List<string> doclist)
        {
            DocumentActionDeleteAsync(doclist, null);
        }

        public void DocumentActionDeleteAsync(List<string> doclist, object userState)
        {
            if (onBeginDocumentActionDeleteDelegate == null)
                onBeginDocumentActionDeleteDelegate = new BeginOperationDelegate(OnBeginDocumentActionDelete);
            if (onEndDocumentActionDeleteDelegate == null)
                onEndDocumentActionDeleteDelegate = new EndOperationDelegate(OnEndDocumentActionDelete);
            if (onDocumentActionDeleteCompletedDelegate == null)
                onDocumentActionDeleteCompletedDelegate = new SendOrPostCallback(OnDocumentActionDeleteCompleted);
            InvokeAsync(onBeginDocumentActionDeleteDelegate, new object[] { doclist }, onEndDocumentActionDeleteDelegate, onDocumentActionDeleteCompletedDelegate, userState);
        }

        // DocumentActionDeleteAllBadPermanent

        public WorkflowAdminActionResult DocumentActionDeleteAllBadPermanent(string workflow)
        {
            return Channel.DocumentActionDeleteAllBadPermanent(workflow);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionDeleteAllBadPermanent(string workflow, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionDeleteAllBadPermanent(workflow, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionDeleteAllBadPermanent(IAsyncResult result)
        {
            return Channel.EndDocumentActionDeleteAllBadPermanent(result);
        }

        private IAsyncResult OnBeginDocumentActionDeleteAllBadPermanent(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string workflow = (string)inValues[0];
            return BeginDocumentActionDeleteAllBadPermanent(workflow, callback, asyncState);
        }

        private object[] OnEndDocumentActionDeleteAllBadPermanent(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionDeleteAllBadPermanent(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionDeleteAllBadPermanentCompleted(object state)
        {
            if (DocumentActionDeleteAllBadPermanentCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionDeleteAllBadPermanentCompleted(this, new DocumentActionDeleteAllBadPermanentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionDeleteAllBadPermanentAsync(string workflow)
        {
            DocumentActionDeleteAllBadPermanentAsync(workflow, null);
        }

        public void DocumentActionDeleteAllBadPermanentAsync(string workflow, object userState)
        {
            if (onBeginDocumentActionDeleteAllBadPermanentDelegate == null)
                onBeginDocumentActionDeleteAllBadPermanentDelegate = new BeginOperationDelegate(OnBeginDocumentActionDeleteAllBadPermanent);
            if (onEndDocumentActionDeleteAllBadPermanentDelegate == null)
                onEndDocumentActionDeleteAllBadPermanentDelegate = new EndOperationDelegate(OnEndDocumentActionDeleteAllBadPermanent);
            if (onDocumentActionDeleteAllBadPermanentCompletedDelegate == null)
                onDocumentActionDeleteAllBadPermanentCompletedDelegate = new SendOrPostCallback(OnDocumentActionDeleteAllBadPermanentCompleted);
            InvokeAsync(onBeginDocumentActionDeleteAllBadPermanentDelegate, new object[] { workflow }, onEndDocumentActionDeleteAllBadPermanentDelegate, onDocumentActionDeleteAllBadPermanentCompletedDelegate, userState);
        }

        // DocumentActionDeleteAllDeletedPermanent

        public WorkflowAdminActionResult DocumentActionDeleteAllDeletedPermanent(string workflow)
        {
            return Channel.DocumentActionDeleteAllDeletedPermanent(workflow);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionDeleteAllDeletedPermanent(string workflow, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionDeleteAllDeletedPermanent(workflow, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionDeleteAllDeletedPermanent(IAsyncResult result)
        {
            return Channel.EndDocumentActionDeleteAllDeletedPermanent(result);
        }

        private IAsyncResult OnBeginDocumentActionDeleteAllDeletedPermanent(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string workflow = (string)inValues[0];
            return BeginDocumentActionDeleteAllDeletedPermanent(workflow, callback, asyncState);
        }

        private object[] OnEndDocumentActionDeleteAllDeletedPermanent(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionDeleteAllDeletedPermanent(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionDeleteAllDeletedPermanentCompleted(object state)
        {
            if (DocumentActionDeleteAllDeletedPermanentCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionDeleteAllDeletedPermanentCompleted(this, new DocumentActionDeleteAllDeletedPermanentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionDeleteAllDeletedPermanentAsync(string workflow)
        {
            DocumentActionDeleteAllDeletedPermanentAsync(workflow, null);
        }

        public void DocumentActionDeleteAllDeletedPermanentAsync(string workflow, object userState)
        {
            if (onBeginDocumentActionDeleteAllDeletedPermanentDelegate == null)
                onBeginDocumentActionDeleteAllDeletedPermanentDelegate = new BeginOperationDelegate(OnBeginDocumentActionDeleteAllDeletedPermanent);
            if (onEndDocumentActionDeleteAllDeletedPermanentDelegate == null)
                onEndDocumentActionDeleteAllDeletedPermanentDelegate = new EndOperationDelegate(OnEndDocumentActionDeleteAllDeletedPermanent);
            if (onDocumentActionDeleteAllDeletedPermanentCompletedDelegate == null)
                onDocumentActionDeleteAllDeletedPermanentCompletedDelegate = new SendOrPostCallback(OnDocumentActionDeleteAllDeletedPermanentCompleted);
            InvokeAsync(onBeginDocumentActionDeleteAllDeletedPermanentDelegate, new object[] { workflow }, onEndDocumentActionDeleteAllDeletedPermanentDelegate, onDocumentActionDeleteAllDeletedPermanentCompletedDelegate, userState);
        }

        // DocumentActionRecoverAllBad

        public WorkflowAdminActionResult DocumentActionRecoverAllBad(string workflow)
        {
            return Channel.DocumentActionRecoverAllBad(workflow);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionRecoverAllBad(string workflow, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionRecoverAllBad(workflow, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionRecoverAllBad(IAsyncResult result)
        {
            return Channel.EndDocumentActionRecoverAllBad(result);
        }

        private IAsyncResult OnBeginDocumentActionRecoverAllBad(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string workflow = (string)inValues[0];
            return BeginDocumentActionRecoverAllBad(workflow, callback, asyncState);
        }

        private object[] OnEndDocumentActionRecoverAllBad(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionRecoverAllBad(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionRecoverAllBadCompleted(object state)
        {
            if (DocumentActionRecoverAllBadCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionRecoverAllBadCompleted(this, new DocumentActionRecoverAllBadCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionRecoverAllBadAsync(string workflow)
        {
            DocumentActionRecoverAllBadAsync(workflow, null);
        }

        public void DocumentActionRecoverAllBadAsync(string workflow, object userState)
        {
            if (onBeginDocumentActionRecoverAllBadDelegate == null)
                onBeginDocumentActionRecoverAllBadDelegate = new BeginOperationDelegate(OnBeginDocumentActionRecoverAllBad);
            if (onEndDocumentActionRecoverAllBadDelegate == null)
                onEndDocumentActionRecoverAllBadDelegate = new EndOperationDelegate(OnEndDocumentActionRecoverAllBad);
            if (onDocumentActionRecoverAllBadCompletedDelegate == null)
                onDocumentActionRecoverAllBadCompletedDelegate = new SendOrPostCallback(OnDocumentActionRecoverAllBadCompleted);
            InvokeAsync(onBeginDocumentActionRecoverAllBadDelegate, new object[] { workflow }, onEndDocumentActionRecoverAllBadDelegate, onDocumentActionRecoverAllBadCompletedDelegate, userState);
        }

        // DocumentActionRecoverAllDeleted

        public WorkflowAdminActionResult DocumentActionRecoverAllDeleted(string workflow)
        {
            return Channel.DocumentActionRecoverAllDeleted(workflow);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionRecoverAllDeleted(string workflow, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionRecoverAllDeleted(workflow, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionRecoverAllDeleted(IAsyncResult result)
        {
            return Channel.EndDocumentActionRecoverAllDeleted(result);
        }

        private IAsyncResult OnBeginDocumentActionRecoverAllDeleted(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string workflow = (string)inValues[0];
            return BeginDocumentActionRecoverAllDeleted(workflow, callback, asyncState);
        }

        private object[] OnEndDocumentActionRecoverAllDeleted(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionRecoverAllDeleted(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionRecoverAllDeletedCompleted(object state)
        {
            if (DocumentActionRecoverAllDeletedCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionRecoverAllDeletedCompleted(this, new DocumentActionRecoverAllDeletedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionRecoverAllDeletedAsync(string workflow)
        {
            DocumentActionRecoverAllDeletedAsync(workflow, null);
        }

        public void DocumentActionRecoverAllDeletedAsync(string workflow, object userState)
        {
            if (onBeginDocumentActionRecoverAllDeletedDelegate == null)
                onBeginDocumentActionRecoverAllDeletedDelegate = new BeginOperationDelegate(OnBeginDocumentActionRecoverAllDeleted);
            if (onEndDocumentActionRecoverAllDeletedDelegate == null)
                onEndDocumentActionRecoverAllDeletedDelegate = new EndOperationDelegate(OnEndDocumentActionRecoverAllDeleted);
            if (onDocumentActionRecoverAllDeletedCompletedDelegate == null)
                onDocumentActionRecoverAllDeletedCompletedDelegate = new SendOrPostCallback(OnDocumentActionRecoverAllDeletedCompleted);
            InvokeAsync(onBeginDocumentActionRecoverAllDeletedDelegate, new object[] { workflow }, onEndDocumentActionRecoverAllDeletedDelegate, onDocumentActionRecoverAllDeletedCompletedDelegate, userState);
        }

        // DocumentActionChangeStatus

        public WorkflowAdminActionResult DocumentActionChangeStatus(List<string> doclist, string newstatus)
        {
            return Channel.DocumentActionChangeStatus(doclist, newstatus);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionChangeStatus(List<string> doclist, string newstatus, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionChangeStatus(doclist, newstatus, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionChangeStatus(IAsyncResult result)
        {
            return Channel.EndDocumentActionChangeStatus(result);
        }

        private IAsyncResult OnBeginDocumentActionChangeStatus(object[] inValues, AsyncCallback callback, object asyncState)
        {
            List<string> doclist = (List<string>)inValues[0];
            string newstatus = (string)inValues[1];
            return BeginDocumentActionChangeStatus(doclist, newstatus, callback, asyncState);
        }

        private object[] OnEndDocumentActionChangeStatus(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionChangeStatus(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionChangeStatusCompleted(object state)
        {
            if (DocumentActionChangeStatusCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionChangeStatusCompleted(this, new DocumentActionChangeStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionChangeStatusAsync(List<string> doclist, string newstatus)
        {
            DocumentActionChangeStatusAsync(doclist, newstatus, null);
        }

        public void DocumentActionChangeStatusAsync(List<string> doclist, string newstatus, object userState)
        {
            if (onBeginDocumentActionChangeStatusDelegate == null)
                onBeginDocumentActionChangeStatusDelegate = new BeginOperationDelegate(OnBeginDocumentActionChangeStatus);
            if (onEndDocumentActionChangeStatusDelegate == null)
                onEndDocumentActionChangeStatusDelegate = new EndOperationDelegate(OnEndDocumentActionChangeStatus);
            if (onDocumentActionChangeStatusCompletedDelegate == null)
                onDocumentActionChangeStatusCompletedDelegate = new SendOrPostCallback(OnDocumentActionChangeStatusCompleted);
            InvokeAsync(onBeginDocumentActionChangeStatusDelegate, new object[] { doclist, newstatus }, onEndDocumentActionChangeStatusDelegate, onDocumentActionChangeStatusCompletedDelegate, userState);
        }

        // DocumentActionChangeProcessingStep

        public WorkflowAdminActionResult DocumentActionChangeProcessingStep(List<string> doclist, int newstep)
        {
            return Channel.DocumentActionChangeProcessingStep(doclist, newstep);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDocumentActionChangeProcessingStep(List<string> doclist, int newstep, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDocumentActionChangeProcessingStep(doclist, newstep, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public WorkflowAdminActionResult EndDocumentActionChangeProcessingStep(IAsyncResult result)
        {
            return Channel.EndDocumentActionChangeProcessingStep(result);
        }

        private IAsyncResult OnBeginDocumentActionChangeProcessingStep(object[] inValues, AsyncCallback callback, object asyncState)
        {
            List<string> doclist = (List<string>)inValues[0];
            int newstep = (int)inValues[1];
            return BeginDocumentActionChangeProcessingStep(doclist, newstep, callback, asyncState);
        }

        private object[] OnEndDocumentActionChangeProcessingStep(IAsyncResult result)
        {
            WorkflowAdminActionResult retVal = EndDocumentActionChangeProcessingStep(result);
            return new object[] { retVal };
        }

        private void OnDocumentActionChangeProcessingStepCompleted(object state)
        {
            if (DocumentActionChangeProcessingStepCompleted != null)
            {
                InvokeAsyncCompletedEventArgs e = (InvokeAsyncCompletedEventArgs)state;
                DocumentActionChangeProcessingStepCompleted(this, new DocumentActionChangeProcessingStepCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void DocumentActionChangeProcessingStepAsync(List<string> doclist, int newstep)
        {
            DocumentActionChangeProcessingStepAsync(doclist, newstep, null);
        }

        public void DocumentActionChangeProcessingStepAsync(List<string> doclist, int newstep, object userState)
        {
            if (onBeginDocumentActionChangeProcessingStepDelegate == null)
                onBeginDocumentActionChangeProcessingStepDelegate = new BeginOperationDelegate(OnBeginDocumentActionChangeProcessingStep);
            if (onEndDocumentActionChangeProcessingStepDelegate == null)
                onEndDocumentActionChangeProcessingStepDelegate = new EndOperationDelegate(OnEndDocumentActionChangeProcessingStep);
            if (onDocumentActionChangeProcessingStepCompletedDelegate == null)
                onDocumentActionChangeProcessingStepCompletedDelegate = new SendOrPostCallback(OnDocumentActionChangeProcessingStepCompleted);
            InvokeAsync(onBeginDocumentActionChangeProcessingStepDelegate, new object[] { doclist, newstep }, onEndDocumentActionChangeProcessingStepDelegate, onDocumentActionChangeProcessingStepCompletedDelegate, userState);
        }
    }
}
