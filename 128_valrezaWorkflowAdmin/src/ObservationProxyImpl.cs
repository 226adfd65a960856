/*
 * Wraps one WCF client for the workflow observation service behind IObservationManager. It offers
 * each remote query both as a blocking call and as an Rx observable, and it offers the admin
 * actions as blocking calls. Both constructors build a service URI through ServicePortHelper and
 * pass it to CreateProxy, which stores the client in _proxy. Every other member works through that
 * field, and IsConnectedAsync replaces it when the channel is Faulted. Blocking data queries log
 * failures to the class logger and the Windows event log and then return null. Most Rx queries
 * turn errors into one null or false value, while the actions return a WorkflowAdminActionResult
 * carrying false and the exception message.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel.Channels;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Reactive.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Translation;
using Ninject;

namespace valreza.Workflow.Admin
{
    /// <summary>
    /// There is no locking around _proxy, which IsConnectedAsync can replace. Calls running on
    /// other threads use whichever client instance is stored at the moment they read the field.
    /// </summary>
    public class ObservationProxyImpl : IObservationManager
    {
        /// <summary>
        /// One static logger is shared by all instances. Failures are logged here, and most
        /// operations also write them to the Windows event log.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ObservationProxyImpl));

        /// <summary>
        /// CreateProxy assigns this field in both constructors, and IsConnectedAsync replaces it
        /// only when its state is Faulted. The Func methods bind to whichever instance is stored at
        /// the moment they are called.
        /// </summary>
        private ObservationProxy.WorkflowObservationServiceClient _proxy = null;
        
        /// <summary>
        /// Builds the URI from the parsed arguments via ServicePortHelper. Unlike the host/port
        /// constructor, this path adds no certificate validation handler to ServicePointManager.
        /// </summary>
        public ObservationProxyImpl(LearningArgumentParser parser)
        {
            var url = valreza.Workflow.Core.ServicePortHelper.CreateUri("WorkflowObservationService", parser);
            CreateProxy(url);
        }

        /// <summary>
        /// Host, port and the https flag go straight to ServicePortHelper.CreateUri together with
        /// the service name, and the helper builds the URI from them.
        /// </summary>
        public ObservationProxyImpl(string workFlowHost, string workFlowPort, bool https)
        {
            // ServerCertificateValidationCallback is process-wide, so this handler also sees
            // certificate checks for other HTTP connections in the process. It is added with += on
            // every construction, so each instance built this way adds one more handler, and
            // nothing in this class removes it again.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;
            var url = valreza.Workflow.Core.ServicePortHelper.CreateUri("WorkflowObservationService", workFlowHost, workFlowPort, https);
            CreateProxy(url);
        }

        /// <summary>
        /// A certificate is accepted outright when there are no policy errors. Otherwise only an
        /// HttpWebRequest sender gets a second check, in which ServicePortHelper decides using the
        /// certificate, the request URI and this instance's endpoint host and port. Any other
        /// sender is rejected, and every rejection is logged.
        /// </summary>
        public bool ServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // SslPolicyErrors is a flags value, and None means no errors were reported at all.
            // Only that exact value passes without the helper check.
            var result = sslPolicyErrors == SslPolicyErrors.None;
            if (!result)
            {
                // Example: sslPolicyErrors is RemoteCertificateNameMismatch and the sender is an
                // HttpWebRequest, so the helper's answer becomes the result. If the sender is
                // anything else, result stays false.
                var request = sender as HttpWebRequest;
                if (request != null)
                    result = valreza.Workflow.Core.ServicePortHelper.ServerCertificateValidation(certificate, request.RequestUri, _proxy.Endpoint.Address.Uri.Host, _proxy.Endpoint.Address.Uri.Port);
            }

            // The message names this instance's endpoint host and port, not the request URI. Since
            // the handler is process-wide, it can be logged for a connection that went to another
            // host.
            if (!result)
                _log.Error(string.Format("ServerCertificateValidation failed for {0} | {1}", _proxy.Endpoint.Address.Uri.Host, _proxy.Endpoint.Address.Uri.Port));

            return result;
        }

        /// <summary>
        /// Erstellen des Proxies
        /// </summary>
        private void CreateProxy(Uri url)
        {
            // The endpoint address is the URI unchanged, and the binding is derived from the same
            // URI, so both come from one source.
            var ep = new EndpointAddress(url);
            var _binding = valreza.Workflow.Core.ServicePortHelper.CreateDefaultBinding(url);
           
            // The previous value is not closed before being overwritten. This method is only
            // called from the constructors, so _proxy is still null at this point.
            _proxy = new ObservationProxy.WorkflowObservationServiceClient(_binding, ep);
        }

        /// <summary>
        /// Proxy schließen
        /// </summary>
        public WorkflowAdminActionResult Close()
        {
            // BoolValue is set explicitly on both the success path and the failure path, so the
            // defaults of this object do not reach the caller.
            var result = new WorkflowAdminActionResult();

            try
            {
                // A null client counts as already closed and yields a successful result.
                if (_proxy != null)
                {
                    // Only an Opened channel is closed. A channel in the Created, Closed or
                    // Faulted state is left as it is and the method still reports true, so a
                    // faulted channel is not aborted here.
                    if (_proxy.State == CommunicationState.Opened)
                    {
                        _proxy.Close();
                    }
                }
                result.BoolValue = true;
            }
            catch (Exception ex)
            {
                // A failing Close, for example a timeout or communication error while shutting
                // down, is reported to the caller as false with the exception text instead of
                // being rethrown.
                result.BoolValue = false;
                result.StringValue = ex.Message;

                _log.Error("Überwachungsdienst konnte nicht geschlossen werden.", ex);

                // In WCF, Abort is the cleanup after a failed Close: it drops the channel without
                // a graceful shutdown. An error from Abort is only logged, so it does not escape
                // this method.
                try
                {
                    if (_proxy != null)
                        _proxy.Abort();
                }
                catch (Exception abortEx)
                {
                    _log.Error("Beim Abbrechen des Überwachungsdienstes ist ein Fehler aufgetreten.", abortEx);
                }
            }

            return result;
        }


        #region Proxy für RX Aufrufe

        /// <summary>
        /// Abrufen der IsConnected Funktion als Task-Func für RX
        /// </summary>
        public Func<IObservable<bool>> FuncIsConnectedAsync()
        {
            // Observable.FromAsyncPattern turns the client's Begin/End pair into a function. Each
            // call of that function starts one remote call and returns an observable that emits
            // the single result and completes, or else errors. The method group binds to the
            // client stored in _proxy right now, so a delegate kept across a channel replacement
            // keeps calling the old client.
            return Observable.FromAsyncPattern<bool>(_proxy.BeginCheckConnection, _proxy.EndCheckConnection);
        }

        /// <summary>
        /// Abrufen der GetWorkflows Funktion als Task-Func für RX
        /// </summary>
        public Func<IObservable<List<WorkflowShortConfigData>>> FuncGetWorkflowsAsync()
        {
            // The function takes no arguments and yields the workflow list the service returns.
            return Observable.FromAsyncPattern<List<WorkflowShortConfigData>>(_proxy.BeginGetWorkflows, _proxy.EndGetWorkflows);
        }


        /// <summary>
        /// Abrufen der GetWorkflowConfigData Funktion als Task-Func für RX
        /// </summary>
        public Func<string, IObservable<WorkflowFullConfigData>> FuncGetWorkflowConfigDataAsync()
        {
            // The single string argument is passed through to BeginGetWorkflowConfigData;
            // GetWorkflowConfigDataAsync supplies the workflow id here.
            return Observable.FromAsyncPattern<string, WorkflowFullConfigData>(_proxy.BeginGetWorkflowConfigData, _proxy.EndGetWorkflowConfigData);
        }


        /// <summary>
        /// Abrufen der GetWorkflowRuntimeData Funktion als Task-Func für RX
        /// </summary>
        public Func<WorkflowRuntimeData, IObservable<WorkflowRuntimeData>> FuncGetWorkflowRuntimeDataAsync()
        {
            // Argument and result share the type WorkflowRuntimeData. The caller sends one object
            // and receives the object the service returns.
            return Observable.FromAsyncPattern<WorkflowRuntimeData, WorkflowRuntimeData>(_proxy.BeginGetWorkflowRuntimeData, _proxy.EndGetWorkflowRuntimeData);
        }


        /// <summary>
        /// Abrufen der GetDocuments Funktion als Task-Func für RX
        /// </summary>
        public Func<string, string, IObservable<List<DocumentViewDataRowSource>>> FuncGetDocumentsAsync()
        {
            // The two string arguments are passed in order to BeginGetDocuments; GetDocumentsAsync
            // supplies the workflow id and the filter.
            return Observable.FromAsyncPattern<string, string, List<DocumentViewDataRowSource>>(_proxy.BeginGetDocuments, _proxy.EndGetDocuments);
        }

        /// <summary>
        /// Abrufen der FuncGetDocumentsAsyncWithPaging Funktion als Task-Func für RX
        /// </summary>
        public Func<string, int, int, IObservable<List<DocumentViewDataRowSource>>> FuncGetDocumentsAsyncWithPaging()
        {
            // The three arguments, a string and two ints, are passed in order to
            // BeginGetDocumentsWithPaging; GetDocumentsAsyncWithPaging supplies wfid, pagestart
            // and pageend.
            return Observable.FromAsyncPattern<string, int, int, List<DocumentViewDataRowSource>>(_proxy.BeginGetDocumentsWithPaging, _proxy.EndGetDocumentsWithPaging);
        }
        

        /// <summary>
        /// Abrufen der GetMessages Funktion als Task-Func für RX
        /// </summary>
        public Func<string, IObservable<List<WorkstationMessage>>> FuncGetMessagesAsync()
        {
            // This maps to the service operation GetStationMessages, not to an operation named
            // GetMessages. The string argument is the filter.
            return Observable.FromAsyncPattern<string, List<WorkstationMessage>>(_proxy.BeginGetStationMessages, _proxy.EndGetStationMessages);
        }


        #endregion Proxy für RX Aufrufe

        #region Proxy Aufrufe



        /// <summary>
        /// Prüfen, ob der Proxy noch verbunden ist
        /// </summary>
        public IObservable<bool> IsConnectedAsync()
        {

            // This try guards the synchronous work: the state check, aborting and replacing the
            // channel, and creating the call. Errors delivered through the observable are handled
            // by the Catch further down instead.
            try
            {

                // A faulted WCF channel cannot be reused, so it is aborted and replaced before the
                // check. The new client reuses the binding and endpoint of the faulted one.
                if (_proxy.State == CommunicationState.Faulted)
                {
                    // Binding and address are read before Abort so that the replacement client
                    // gets the same configuration. The new client is not opened here; a WCF client
                    // opens on its first call.
                    var binding = _proxy.Endpoint.Binding;
                    var address = _proxy.Endpoint.Address;
                    _proxy.Abort();

                    // Func delegates obtained before this point still target the aborted client.
                    // FuncIsConnectedAsync is called after the replacement, so the check below
                    // uses the new client.
                    _proxy = new ObservationProxy.WorkflowObservationServiceClient(binding, address);
                }
                // Any error from the remote check becomes a single false, so subscribers get
                // OnNext(false) followed by completion instead of OnError.
                return 
                    FuncIsConnectedAsync()
                        .Invoke()
                        .Catch<bool, Exception>(ex =>
                        {
                            _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden.", ex);
                            // The last two arguments are the entry type and event ID 100, which
                            // every event-log write in this class uses. If WriteEntry itself
                            // throws, for example because the source cannot be registered, that
                            // exception leaves the Catch handler and reaches the subscriber as an
                            // error.
                            EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
                            // Observable.Return(false) takes the place of the failed sequence, so
                            // the subscriber receives exactly one value on both success and
                            // failure.
                            return Observable.Return(false);
                        });
            }
            catch (System.TimeoutException ex)
            {
                // These catches differ only in their message suffix.
                // FaultException<ObserverConnectionFault> derives from FaultException, which
                // derives from CommunicationException, and C# rejects a catch placed after a catch
                // for its base type, so this order must be kept.
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden (Timeout).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden (ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden (Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden (CommunicationFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden (Ausnahme).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "IsConnectedAsync: " + ex.Message, EventLogEntryType.Error, 100);
            }

            // Reached only after one of the catches above. The caller still receives an
            // observable, which holds a single false.
            return Observable.Return(false);
        }

        /// <summary>
        /// Prüfen, ob der Proxy noch verbunden ist
        /// </summary>
        public bool IsConnected()
        {
            // This blocking counterpart of IsConnectedAsync does not replace a faulted channel.
            // Once _proxy is Faulted, every call here throws inside the client and returns false,
            // until IsConnectedAsync replaces the channel or a new instance is built.
            if (_proxy == null)
            {
                return false;
            }

            try
            {
                return _proxy.CheckConnection();
            }
            catch (Exception ex)
            {
                // Unlike the other blocking methods, this one logs only to the class logger and
                // writes nothing to the event log.
                _log.Error("Verbindung zum Überwachungsdienst konnte nicht geprüft werden", ex);
                return false;
            }
        }

        /// <summary>
        /// Liefert alle Workflow-Konfigurationen
        /// </summary>
        public IObservable<List<WorkflowShortConfigData>> GetWorkflowsAsync()
        {
            // A failed request reaches subscribers as one null list followed by completion.
            // Subscribers must therefore expect null, and the error details exist only in the
            // logs.
            return
                FuncGetWorkflowsAsync()
                    .Invoke()
                    .Catch<List<WorkflowShortConfigData>, Exception>(ex =>
                    {
                        _log.Error("Workflow-Konfiguration konnte nicht geladen werden.", ex);
                        EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowsAsync: " + ex.Message, EventLogEntryType.Error, 100);
                        // The explicit type argument is needed because a bare null gives Return
                        // nothing to infer its element type from.
                        return Observable.Return<List<WorkflowShortConfigData>>(null);
                    });
        }

        /// <summary>
        /// Liefert alle Workflow-Konfigurationen
        /// </summary>
        public List<WorkflowShortConfigData> GetWorkflows()
        {
            // Every exception is caught, logged twice (class logger and event log) and turned into
            // null. The return value therefore does not tell the caller which kind of failure
            // occurred.
            try
            {
                return _proxy.GetWorkflows();
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Workflow-Konfiguration konnte nicht geladen werden (Timeout).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflows: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Workflow-Konfiguration konnte nicht geladen werden (ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflows: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Workflow-Konfiguration konnte nicht geladen werden (Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflows: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Workflow-Konfiguration konnte nicht geladen werden (Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflows: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Workflow-Konfiguration konnte nicht geladen werden (Ausnahme).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflows: " + ex.Message, EventLogEntryType.Error, 100);
            }
            // A successful call returns inside the try, so this line is reached only after one of
            // the catches.
            return null;
        }


        /// <summary>
        /// Liefert erweiterte Daten zu einer Workflow-Konfiguration
        /// </summary>
        public IObservable<WorkflowFullConfigData> GetWorkflowConfigDataAsync(string wfid)
        {

            // wfid is not checked here. Whatever is passed, null included, goes to the service
            // unchanged.
            return
                FuncGetWorkflowConfigDataAsync()
                    .Invoke(wfid)
                    .Catch<WorkflowFullConfigData, Exception>(ex =>
                    {
                        _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden.", ex);
                        EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigDataAsync: " + ex.Message, EventLogEntryType.Error, 100);
                        return Observable.Return<WorkflowFullConfigData>(null);
                    });
        }


        /// <summary>
        /// Liefert erweiterte Daten zu einer Workflow-Konfiguration
        /// </summary>
        public WorkflowFullConfigData GetWorkflowConfigData(string wfid)
        {
            // Error handling follows GetWorkflows: any exception is logged and yields null, and
            // the event-log text starts with this method's name.
            try
            {
                return _proxy.GetWorkflowConfigData(wfid);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden(Timeout).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden(ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden(Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden(Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Erweiterte Workflow-Konfiguration konnte nicht geladen werden(Ausnahme).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowConfigData: " + ex.Message, EventLogEntryType.Error, 100);
            }

            return null;
        }


        /// <summary>
        /// Liefert Laufzeitstatistiken für einen Workflow
        /// </summary>
        public IObservable<WorkflowRuntimeData> GetWorkflowRuntimeDataAsync(WorkflowRuntimeData wfruntime)
        {
            // The passed WorkflowRuntimeData is the request itself. Subscribers receive the object
            // the service returns, or a single null if the request fails.
            return
                FuncGetWorkflowRuntimeDataAsync()
                    .Invoke(wfruntime)
                    .Catch<WorkflowRuntimeData, Exception>(ex =>
                    {
                        _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden.", ex);
                        EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeDataAsync: " + ex.Message, EventLogEntryType.Error, 100);
                        return Observable.Return<WorkflowRuntimeData>(null);
                    });
        }

        /// <summary>
        /// Liefert Laufzeitstatistiken für einen Workflow
        /// </summary>
        public WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime)
        {
            // On success this returns the service's object, and after any exception it returns
            // null; it never hands back the input object.
            try
            {
                return _proxy.GetWorkflowRuntimeData(wfruntime);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden (Timeout).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden (ObserverConnectionFault).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden (Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden (Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeData: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Workflow Laufzeit Statistiken konnten nicht geladen werden (Ausnahme).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetWorkflowRuntimeData: " + ex.Message, EventLogEntryType.Error, 100);
            }

            return null;
        }

     

        /// <summary>
        /// Holt alle Dokumente im Workflow
        /// </summary>
        public IObservable<List<DocumentViewDataRowSource>> GetDocumentsAsync(string wfid, string filter = "" )
        {
            // filter defaults to an empty string, which is sent to the service as it is. What an
            // empty filter selects is decided by the service.
            return
                FuncGetDocumentsAsync()
                    .Invoke(wfid,filter)
                    .Catch<List<DocumentViewDataRowSource>, Exception>(ex =>
                    {
                        _log.Error("Dokumentdaten konnten nicht geladen werden.",ex);
                        EventLog.WriteEntry("ProcessingWorkflow", "GetDocumentsAsync: " + ex.Message, EventLogEntryType.Error, 100);
                        return Observable.Return<List<DocumentViewDataRowSource>>(null);
                    });
        }

        /// <summary>
        /// Holt alle Dokumente im Workflow
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter = "" )
        {
            // This overload and the paged one share the name GetDocuments. A call with one or two
            // strings binds here, and a call with a string and two ints binds to the paged
            // overload.
            try
            {
                // Calls the two-argument GetDocuments service operation; the paged overload uses
                // GetDocumentsWithPaging instead.
                return _proxy.GetDocuments(wfid,filter);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Dokumentdaten konnten nicht geladen werden(Timeout).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Dokumentdaten konnten nicht geladen werden(ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Dokumentdaten konnten nicht geladen werden(Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Dokumentdaten konnten nicht geladen werden(Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Dokumentdaten konnten nicht geladen werden(Ausnahme).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments: " + ex.Message, EventLogEntryType.Error, 100);
            }

            return null;
        }

        /// <summary>
        /// Holt alle Dokumente im Workflow
        /// </summary>
        public IObservable<List<DocumentViewDataRowSource>> GetDocumentsAsyncWithPaging(string wfid, int pagestart, int pageend)
        {
            // Unlike the other Rx queries, no Catch is attached here. A failed request reaches
            // subscribers as OnError, nothing is logged or written to the event log, and
            // subscribers must handle the error themselves.
            return
                FuncGetDocumentsAsyncWithPaging()
                    .Invoke(wfid,pagestart,pageend);
        }

        /// <summary>
        /// Holt alle Dokumente im Workflow
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wfid, int pagestart, int pageend)
        {
            // The bounds are sent unchecked, so negative values or a pagestart above pageend reach
            // the service as they are. The log messages include them: pagestart 0 and pageend 49
            // give "(von Zeile 0 bis Zeile 49)".
            try
            {
                return _proxy.GetDocumentsWithPaging(wfid, pagestart, pageend);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Dokumentdatenportion (von Zeile " + pagestart.ToString() + " bis Zeile " + pageend.ToString() + ") konnten nicht geladen werden(Timeout).", ex);
                // The event-log text carries only the marker "GetDocuments(paging)" and the
                // exception message; the bounds appear only in the class logger message.
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments(paging): " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Dokumentdatenportion (von Zeile " + pagestart.ToString() + " bis Zeile " + pageend.ToString() + ") konnten nicht geladen werden(ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments(paging): " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Dokumentdatenportion (von Zeile " + pagestart.ToString() + " bis Zeile " + pageend.ToString() + ") konnten nicht geladen werden(Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments(paging): " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Dokumentdatenportion (von Zeile " + pagestart.ToString() + " bis Zeile " + pageend.ToString() + ") konnten nicht geladen werden(Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments(paging): " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Dokumentdatenportion (von Zeile " + pagestart.ToString() + " bis Zeile " + pageend.ToString() + ") konnten nicht geladen werden(Ausnahme).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetDocuments(paging): " + ex.Message, EventLogEntryType.Error, 100);
            }

            return null;
        }


        /// <summary>
        /// Holt Workflow-Messages
        /// </summary>
        public IObservable<List<WorkstationMessage>> GetMessagesAsync(string filter = "")
        {
            // Errors are logged and turned into one null list, so subscribers get null and
            // completion instead of OnError.
            return
                FuncGetMessagesAsync()
                    .Invoke(filter)
                    .Catch<List<ObservationProxy.WorkstationMessage>, Exception>(ex =>
                    {
                        _log.Error("Logdaten konnten nicht geladen werden.",ex);
                        EventLog.WriteEntry("ProcessingWorkflow", "GetMessagesAsync: " + ex.Message, EventLogEntryType.Error, 100);
                        return Observable.Return<List<WorkstationMessage>>(null);
                    });
        }

        /// <summary>
        /// Holt Workflow-Messages
        /// </summary>
        public List<WorkstationMessage> GetMessages(string filter = "")
        {
            // Calls the service's GetStationMessages with the filter, and the default empty filter
            // is passed through unchanged.
            try
            {
                return _proxy.GetStationMessages(filter);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Eventlog Daten konnten nicht geladen werden (Timeout).", ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetMessages: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Eventlog Daten konnten nicht geladen werden (ObserverConnectionFault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetMessages: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (FaultException ex)
            {
                _log.Error("Eventlog Daten konnten nicht geladen werden (Fault).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetMessages: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (CommunicationException ex)
            {
                _log.Error("Eventlog Daten konnten nicht geladen werden (Communication).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetMessages: " + ex.Message, EventLogEntryType.Error, 100);
            }
            catch (Exception ex)
            {
                _log.Error("Eventlog Daten konnten nicht geladen werden (Ausnahme).",ex);
                EventLog.WriteEntry("ProcessingWorkflow", "GetMessages: " + ex.Message, EventLogEntryType.Error, 100);
            }

            return null;
        }

        /// <summary>
        /// Aktion Dokument(e) löschen
        /// </summary>
        /// <param name="idlist"></param>
        public WorkflowAdminActionResult DocumentActionDelete(List<string> idlist)
        {
            // Unlike the other actions, this one writes a log entry for each id before it contacts
            // the service.
            var result = new WorkflowAdminActionResult();

            // ILogService is resolved from the Ninject kernel on every call. If it cannot be
            // resolved, the exception is thrown here, outside the try below, and reaches the
            // caller.
            var logger = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
            // The user name is read once and reused for every entry written in the loop.
            var user = CurrentUserHelper.GetCurrentUserName(true);

            // The loop runs before the service call, so an entry is written for each id even if
            // the deletion then fails. An id listed twice gets two entries, an empty list writes
            // nothing but still calls the service, and a null list throws here, outside the try.
            foreach (string id in idlist)
            {
                // Each entry takes the id, the translation key for a deleted document, an empty
                // string, the literal "Info", the user name and the literal "Global", in that
                // order.
                logger.Insert(id, TranslationKeys.Dokument_gelöscht, "", "Info", user,
                    "Global");
            }



            try
            {
               // On success, the service's own result object is returned and the local result is
               // discarded.
               return _proxy.DocumentActionDelete(idlist);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Dokument löschen' ist fehlgeschlagen (Timeout).", ex);
                // Every catch sets BoolValue to false and puts the exception message in
                // StringValue. Unlike the query methods, the actions write nothing to the event
                // log.
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Dokument löschen' ist fehlgeschlagen (ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Dokument löschen' ist fehlgeschlagen (Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Dokument löschen' ist fehlgeschlagen (Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Dokument löschen' ist fehlgeschlagen (Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion Status-Änderung für das Dokument
        /// </summary>
        /// <param name="doclist"></param>
        /// <param name="newstatus"></param>
        public WorkflowAdminActionResult DocumentActionChangeStatus(List<string> doclist, string newstatus)
        {
            // newstatus is passed through as a string with no validation here, so which values are
            // accepted is decided by the service.
            var result = new WorkflowAdminActionResult();

            try
            {
                // Success returns the service's object; the local result is returned only after
                // one of the catches has filled it.
                return _proxy.DocumentActionChangeStatus(doclist, newstatus);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Dokumentstatus ändern' ist fehlgeschlagen (Timeout).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Dokumentstatus ändern' ist fehlgeschlagen (ObserverConnectionFault).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Dokumentstatus ändern' ist fehlgeschlagen (Fault).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Dokumentstatus ändern' ist fehlgeschlagen (Communication).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Dokumentstatus ändern' ist fehlgeschlagen (Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion Arbeitsschritt-Änderung für die Dokumente
        /// </summary>
        /// <param name="doclist"></param>
        /// <param name="newstep"></param>
        public WorkflowAdminActionResult DocumentActionChangeProcessingStep(List<string> doclist, int newstep)
        {
            // newstep is forwarded as it is; zero and negative values are not rejected here.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.DocumentActionChangeProcessingStep(doclist, newstep);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Arbeitsschritt ändern' ist fehlgeschlagen (Timeout).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Arbeitsschritt ändern' ist fehlgeschlagen (ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Arbeitsschritt ändern' ist fehlgeschlagen (Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Arbeitsschritt ändern' ist fehlgeschlagen (Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Arbeitsschritt ändern' ist fehlgeschlagen (Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion Stationsbefehl
        /// </summary>
        /// <param name="station"></param>
        /// <param name="command"></param>
        public WorkflowAdminActionResult StationSendCommand(WorkstationConfigData station, string command)
        {
            // station and command are forwarded unchanged to the service operation SendCommand.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.SendCommand(station, command);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Befehl senden' ist fehlgeschlagen (Timeout).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Befehl senden' ist fehlgeschlagen (ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Befehl senden' ist fehlgeschlagen (Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Befehl senden' ist fehlgeschlagen (Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Befehl senden' ist fehlgeschlagen (Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion löscht alle fehlerhaften Dokumente im Workflow
        /// </summary>
        public WorkflowAdminActionResult DocumentActionDeleteErrorDocs(string workflow = "")
        {
            // Forwards to DocumentActionDeleteAllBadPermanent. The empty default for workflow is
            // sent unchanged, and its meaning is decided by the service.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.DocumentActionDeleteAllBadPermanent(workflow);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Fehlerhafte löschen' ist fehlgeschlagen (Timeout).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Fehlerhafte löschen' ist fehlgeschlagen (ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Fehlerhafte löschen' ist fehlgeschlagen (Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Fehlerhafte löschen' ist fehlgeschlagen (Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Fehlerhafte löschen' ist fehlgeschlagen.",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion löscht alle gelöschten Dokumente im Workflow endgültig
        /// </summary>
        public WorkflowAdminActionResult DocumentActionDeleteDeletedDocs(string workflow = "")
        {
            // Forwards to DocumentActionDeleteAllDeletedPermanent, returning either the service's
            // result or a failure result built from the exception.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.DocumentActionDeleteAllDeletedPermanent(workflow);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Dokumente endgülig löschen' ist fehlgeschlagen(Timeout).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Dokumente endgülig löschen' ist fehlgeschlagen(ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Dokumente endgülig löschen' ist fehlgeschlagen (Falut).",ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Dokumente endgülig löschen' ist fehlgeschlagen(Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Dokumente endgülig löschen' ist fehlgeschlagen(Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion wiederherstellen aller fehlerhaften Dokumente im Workflow
        /// </summary>
        public WorkflowAdminActionResult DocumentActionRecoverErrorDocs(string workflow = "")
        {
            // Forwards to DocumentActionRecoverAllBad with the workflow argument, following the
            // same success and failure pattern as the other actions.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.DocumentActionRecoverAllBad(workflow);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Fehlerhafte Dokumente wiederherstellen' ist fehlgeschlagen(Timeout).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Fehlerhafte Dokumente wiederherstellen' ist fehlgeschlagen(ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Fehlerhafte Dokumente wiederherstellen' ist fehlgeschlagen(Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Fehlerhafte Dokumente wiederherstellen' ist fehlgeschlagen(Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Fehlerhafte Dokumente wiederherstellen' ist fehlgeschlagen(Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Aktion wiederherstellen aller gelöschten Dokumente im Workflow
        /// </summary>
        public WorkflowAdminActionResult DocumentActionRecoverDeletedDocs(string workflow = "")
        {
            // Forwards to DocumentActionRecoverAllDeleted. Of the four bulk actions above, two
            // delete permanently and two recover, and all take the same optional workflow
            // argument.
            var result = new WorkflowAdminActionResult();

            try
            {
                return _proxy.DocumentActionRecoverAllDeleted(workflow);
            }
            catch (System.TimeoutException ex)
            {
                _log.Error("Aktion 'Gelöschte Dokumente wiederherstellen' ist fehlgeschlagen(Timeout).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException<ObserverConnectionFault> ex)
            {
                _log.Error("Aktion 'Gelöschte Dokumente wiederherstellen' ist fehlgeschlagen(ObserverConnectionFault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (FaultException ex)
            {
                _log.Error("Aktion 'Gelöschte Dokumente wiederherstellen' ist fehlgeschlagen(Fault).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (CommunicationException ex)
            {
                _log.Error("Aktion 'Gelöschte Dokumente wiederherstellen' ist fehlgeschlagen(Communication).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }
            catch (Exception ex)
            {
                _log.Error("Aktion 'Gelöschte Dokumente wiederherstellen' ist fehlgeschlagen(Ausnahme).", ex);
                result.BoolValue = false;
                result.StringValue = ex.Message;
            }

            return result;
        }

        #endregion Proxy Aufrufe



    }
}
