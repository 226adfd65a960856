/*
 * Forwards document, configuration and station requests from a workstation to the supervisor
 * through a WCF client, WorkflowTransportServiceClient, which either constructor builds and stores
 * in _proxy. Most calls follow one path: take the default CompressionEngine, serialize and
 * compress the DocumentContainer and the WorkstationConfigData to byte arrays, wrap the engine in
 * a RemoteCallRequest, call the service, and for calls that return data, decompress the returned
 * buffer with the engine named in the response. The document actions only set Header.CurrentAction
 * and then use one of two shared helpers: one ignores reply content, the other decodes a returned
 * document. Both helpers first wait in CheckConnection. They, MoveToStation and both
 * LoadConfigSettings overloads turn any exception into a RemoteCallResult through HandleEx, while
 * the station, reset, shutdown, assembly and Set* calls let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Core.Validation;
using valreza.Workflow.Stations.SupervisorProxy;
using System.Runtime.InteropServices;

namespace valreza.Workflow.Stations
{
    /// <summary>
    /// Verwaltet die Verbindung zum Supervisor. Leitet alle Aufrufe vom Client an den Supervisor weiter
    /// und entpacken die Antworten vom Supervisor
    /// Prepares and unpacks the calls from and to the supervisor and encapsulated all state and function calls to the supervisor in one class 
    /// </summary>
    [Guid("74ECC6E5-66F2-4029-B194-2E7780D3F953")]
    public class SupervisorProxyImpl: IDocumentManager
    {
        /// <summary>
        /// Static logger shared by all instances, used for certificate warnings, call timings,
        /// retry warnings and the error entries written by HandleEx.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupervisorProxyImpl));
        /// <summary>
        /// Set once by CreateProxy from either constructor and used by every remote call; State and
        /// Open check it for null, while the other members use it directly.
        /// </summary>
        private WorkflowTransportServiceClient _proxy;

        /// <summary>
        /// Reports the client channel state, and reports Faulted when no client exists, so a
        /// missing client reads the same as a broken channel.
        /// </summary>
        public CommunicationState State
        {
            get
            {
                if (_proxy != null)
                {
                    return _proxy.State;
                }

                return CommunicationState.Faulted;
            }
        }

        /// <summary>
        /// Opens the channel explicitly and does nothing when there is no client; none of the other
        /// members call Open themselves.
        /// </summary>
        public void Open()
        {
            if (_proxy != null)
            {                
                _proxy.Open();
            }
        }

        /// <summary>
        /// Builds the service URI from the parsed arguments and, before the client exists, adds
        /// ServerCertificateValidation to the process-wide ServicePointManager callback. That
        /// callback is consulted for HTTPS requests made anywhere in the process, not only by this
        /// client, and each instance built this way adds one more handler.
        /// </summary>
        public SupervisorProxyImpl(LearningArgumentParser parser)
        {

            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;

            // The service name WorkflowTransportService is combined with whatever
            // ServicePortHelper reads from the parser to form the endpoint address.
            var url = ServicePortHelper.CreateUri("WorkflowTransportService", parser);

            CreateProxy(url);
        }

        /// <summary>
        /// Accepts a certificate outright when SslPolicyErrors is None. Otherwise only an
        /// HttpWebRequest sender gets a second decision, made by ServicePortHelper from the
        /// certificate, the request URI and the host and port of this client's endpoint. Any other
        /// sender keeps the false result and is only logged.
        /// </summary>
        public bool ServerCertificateValidation(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            var result = sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            if (!result)
            {
                // The comparison target is always this client's endpoint, even when the request
                // under check was made by some other part of the process.
                var uri = _proxy.Endpoint.Address.Uri;

                if (sender is HttpWebRequest)
                {
                    result = ServicePortHelper.ServerCertificateValidation(
                        certificate,
                        ((HttpWebRequest)sender).RequestUri,
                        uri.Host,
                        uri.Port);
                    if (!result)
                    {
                        // Only rejections are logged; a certificate the helper accepts leaves no
                        // log entry.
                        _log.Warn(string.Format(
                            "ServerCertificateValidation failed for {0} | {1} with Port: {2}",
                            ((HttpWebRequest)sender).RequestUri,
                            uri.Host,
                            uri.Port));
                    }
                }
                else
                {
                    // Senders that are not HttpWebRequest are logged by their ToString text and
                    // rejected, because result is still false at this point.
                    _log.Warn(string.Format(
                            "ServerCertificateValidation failed for {0} | {1} with Port: {2}",
                            sender,
                            uri.Host,
                            uri.Port));                    
                }
            }

            return result;
        }       

        /// <summary>
        /// Erzeugt eine Instanz des Supervisor-Proxy.
        /// </summary>
        /// <param name="workFlowHost">Host</param>
        /// <param name="workFlowPort">Port</param>
        public SupervisorProxyImpl(string workFlowHost, string workFlowPort, bool https)
        {            
            // This path does not register ServerCertificateValidation, so certificate errors here
            // are judged only by whatever callback is already registered in the process.
            var url = ServicePortHelper.CreateUri("WorkflowTransportService", workFlowHost, workFlowPort, https);

            CreateProxy(url);           
        }

        /// <summary>
        /// The binding settings are derived from the URI by ServicePortHelper; the client is
        /// created here but not opened.
        /// </summary>
        private void CreateProxy(Uri url)
        {            
            var endPointAddress = new EndpointAddress(url);
            var binding = ServicePortHelper.CreateDefaultBinding(url);
                     
            _proxy = new WorkflowTransportServiceClient(binding, endPointAddress);
        }

        /// <summary>
        /// Empty; all setup happens in the constructors.
        /// </summary>
        public void Initialize()
        {
        }


        /// <summary>
        /// Leitet die anforderung an den Supervisor weiter
        /// </summary>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes und des Prozessschrittes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        private RemoteCallResult CarryOutAnAction(DocumentContainer containerIn, WorkstationConfigData identityDescIn)
        {
            // Waits for the supervisor in CheckConnection first; a TimeoutException from that
            // wait, like any other exception in this block, ends in HandleEx and comes back as a
            // RemoteCallResult instead of being thrown.
            try
            {
                CheckConnection();

                // The container is prepared before serialization so the bytes sent reflect its
                // prepared state.
                DocumentContainerTransferHelper.PrepareDocumentContainer(containerIn);

                byte[] xmlContainerBuffer = null;

                // One engine compresses both buffers and is also passed into the
                // RemoteCallRequest, so sender and request name the same engine.
                var compressionEngine = GetCompressionEngine();

                // A null container or identity is sent as a null buffer rather than rejected here.
                if (containerIn != null)
                {
                    xmlContainerBuffer = containerIn.ObjectToCompressedBytes(compressionEngine);
                }

                byte[] xmlConfigBuffer = null;

                if (identityDescIn != null)
                {
                    xmlConfigBuffer = identityDescIn.ObjectToCompressedBytes(compressionEngine);
                }

                Stopwatch stopwatch = new Stopwatch();

                stopwatch.Start();

                RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
                // Any reply content of this call is not read; only the returned RemoteCallResult
                // goes back to the caller.
                var result = _proxy.CarryOutAnAction(request, xmlContainerBuffer, xmlConfigBuffer);

                stopwatch.Stop();

                // The log label names the workstation when one is given, for example
                // "CarryOutAnAction for X" when identityDescIn.Name is X.
                var callerInfo = "CarryOutAnAction";
                if (identityDescIn != null)
                {
                    callerInfo += " for " + identityDescIn.Name;
                }

                // Elapsed time is logged together with four millisecond values; this call passes
                // 60000, 5000, 1000 and 500, smaller than those of the document-returning helper.
                stopwatch.WriteToLogger(_log, callerInfo, 60000, 5000, 1000, 500);

                return result;                
            }
            catch (Exception exception)
            {
                return HandleEx(exception, identityDescIn);
            }
        }

        /// <summary>
        /// Tut das gleiche wie CarryOutAnAction nur, dass Data im Result landet 
        /// </summary>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes und des Prozessschrittes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        private RemoteCallResult CarryOutAnActionAndGetResult(DocumentContainer containerInOut, WorkstationConfigData identityDescIn)
        {
            // Same sending steps as CarryOutAnAction, but the supervisor returns a document that
            // is decoded into the response.
            try
            {  
                CheckConnection();
                
                DocumentContainerTransferHelper.PrepareDocumentContainer(containerInOut);
                   
                var compressionEngine = GetCompressionEngine();

                // Unlike CarryOutAnAction there is no null check on the container; every public
                // caller has already thrown ArgumentNullException for null.
                var xmlContainerBuffer = containerInOut.ObjectToCompressedBytes(compressionEngine);
                   
                byte[] xmlConfigBuffer = null;

                if (identityDescIn != null)
                    xmlConfigBuffer = identityDescIn.ObjectToCompressedBytes(compressionEngine);

                Stopwatch stopwatch = new Stopwatch();

                stopwatch.Start();

                RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
                // The container buffer goes by ref: the service writes the returned document into
                // the same variable, replacing the bytes that were sent.
                var response = _proxy.CarryOutAnActionAndGetResult(request, ref xmlContainerBuffer, xmlConfigBuffer);

                stopwatch.Stop();

                // Timing is logged with 60000, 30000, 15000 and 5000 ms as the four values.
                stopwatch.WriteToLogger(_log, "CarryOutAnActionAndGetResult", 60000, 30000, 15000, 5000);  

                // Only a successful reply is decoded, and with the engine named in the response
                // rather than the one used for sending; on failure the response is returned
                // without a document being set here.
                if (response.Success)
                {
                    // containerInOut is a value parameter, so this reassignment never reaches the
                    // caller's variable; the returned document reaches the caller only through
                    // response.LinkedDocument.
                    containerInOut = (DocumentContainer)xmlContainerBuffer.CompressedBytesToObjectWithCompressionTest(response.CompressionEngine);                    
                    
                    response.LinkedDocument = containerInOut;

                    xmlContainerBuffer = null;
                    
                }
                return response;
            }
            catch (Exception exception)
            {
                return HandleEx(exception, identityDescIn);                                                    
            }         
        }

        /// <summary>
        /// Sends the current settings dictionary with the workstation identity and, on success,
        /// replaces the caller's dictionary through ref with the one the supervisor returns; on
        /// failure the caller keeps its own. There is no CheckConnection wait first, so an
        /// unreachable service shows up as a communication exception that HandleEx maps to a
        /// result.
        /// </summary>
        public RemoteCallResult LoadConfigSettings(ref Dictionary<String, String> settingsInOut, WorkstationConfigData identityDescIn)
        {
            try
            {                
                var compressionEngine = GetCompressionEngine();

                var xmlSettingBuffer = settingsInOut.ObjectToCompressedBytes(compressionEngine);
                var xmlConfigBuffer = identityDescIn.ObjectToCompressedBytes(compressionEngine);

                RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
                var response = _proxy.LoadConfigSettings(request, ref xmlSettingBuffer, xmlConfigBuffer);

                if (response.Success)
                    settingsInOut = (Dictionary<String, String>)xmlSettingBuffer.CompressedBytesToObject(response.CompressionEngine);

                return response;
                                
            }
            catch (Exception exception)
            {
                return HandleEx(exception, identityDescIn);
            }
        }

        /// <summary>
        /// Maps an exception to a RemoteCallResult, testing the most specific type first:
        /// TimeoutException gives TimeoutError, FaultException&lt;SupervisorConnectionFault&gt;
        /// gives ConnectionSupervisorFault, any other FaultException gives
        /// CommunicationUnexpectedError, any other CommunicationException gives CommunicationError,
        /// and everything else gives Error. The order matters because the typed fault is also a
        /// FaultException and a FaultException is also a CommunicationException; if the plain
        /// FaultException test came first, a supervisor fault would come back as
        /// CommunicationUnexpectedError.
        /// </summary>
        private RemoteCallResult HandleEx(Exception exception, WorkstationConfigData identityDescIn)
        {
            var ex = exception as TimeoutException;
            if (ex != null)
            {
                // The four typed cases log only when an identity is given, so with a null identity
                // they return without any log entry.
                if ((_log.IsErrorEnabled) && (identityDescIn != null))
                    _log.Error("Timeout: Konfiguration Laden, " + identityDescIn.ProcessingStep + ", " +
                               identityDescIn.Name + ".", ex);

                return new RemoteCallResult(CallReturnValue.TimeoutError, ex.Message, "Timeout error");
            }

            var exFault = exception as FaultException<SupervisorConnectionFault>;
            if (exFault != null)
            {
                if ((_log.IsErrorEnabled) && (identityDescIn != null))
                    _log.Error("Supervisor WCF Fehler: Konfiguration Laden, " + identityDescIn.ProcessingStep + ", " +
                               identityDescIn.Name + ".", exFault);

                return new RemoteCallResult(CallReturnValue.ConnectionSupervisorFault, exFault.Message, "Supervisor fault");
            }

            var exUnknown = exception as FaultException;
            if (exUnknown != null)
            {
                if ((_log.IsErrorEnabled) && (identityDescIn != null))
                    _log.Error("Unbekannter WCF Fehler:  Konfiguration Laden, " + identityDescIn.ProcessingStep +
                               ", " + identityDescIn.Name + ".", exUnknown);

                return new RemoteCallResult(CallReturnValue.CommunicationUnexpectedError, exUnknown.Message, "Unknown error");
            }

            var exComm = exception as CommunicationException;
            if (exComm != null)
            {
                if ((_log.IsErrorEnabled) && (identityDescIn != null))
                    _log.Error("Kommunikationsfehler:  Konfiguration Laden, " + identityDescIn.ProcessingStep + ", " +
                               identityDescIn.Name + ".", exComm);

                return new RemoteCallResult(CallReturnValue.CommunicationError, exComm.Message,
                    "Communication error");
            }

            // The fallback case logs whenever error logging is on: with an identity the entry
            // names processing step and workstation, and without one the bare exception is logged
            // below.
            if ((_log.IsErrorEnabled) && (identityDescIn != null))
            {
                _log.Error(
                    "Unerwarteter Fehler: Konfiguration Laden, " + identityDescIn.ProcessingStep + ", " +
                    identityDescIn.Name + ".", exception);
            }

            if (identityDescIn == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(exception);
                }
            }

            // The exception's message is carried in the result together with a fixed English
            // label, so callers get text even though nothing is thrown.
            return new RemoteCallResult(CallReturnValue.Error, exception.Message, "Unexpected error");
        }

        /// <summary>
        /// Same flow as the flat overload for a nested dictionary keyed by an outer string: the
        /// nested dictionary is sent and, on success, replaced by the one returned.
        /// </summary>
        public RemoteCallResult LoadConfigSettings(ref Dictionary<String, Dictionary<String, String>> profileSettingsInOut, WorkstationConfigData identityDescIn)
        {
            try
            {                
                var compressionEngine = GetCompressionEngine();

                var xmlProfileSettingBuffer = profileSettingsInOut.ObjectToCompressedBytes(compressionEngine);
                var xmlConfigBuffer = identityDescIn.ObjectToCompressedBytes(compressionEngine);

                RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
                // Both overloads call the same service method with a byte buffer; only the
                // serialized object inside differs, and the cast below expects the nested shape
                // back.
                var response = _proxy.LoadConfigSettings(request, ref xmlProfileSettingBuffer, xmlConfigBuffer);

                if (response.Success)
                {
                    var tmp = xmlProfileSettingBuffer.CompressedBytesToObject(response.CompressionEngine);
                    profileSettingsInOut = (Dictionary<String, Dictionary<String, String>>)tmp;
                }

                return response;                                
            }
            catch (Exception exception)
            {
                return HandleEx(exception, identityDescIn);
            }
        }

        public bool CheckConnection()
        {
            // Default wait budget of 30 seconds.
            return CheckConnection(30);
        }

        /// <summary>
        /// Calls the service's CheckConnection every 500 ms until one attempt does not throw, and
        /// returns that attempt's answer, false included, with no further retry. A
        /// CommunicationException whose message contains "no endpoint listening", compared in lower
        /// case, stops retrying and returns false at once; any other CommunicationException is
        /// logged and retried. Exceptions of other types are not caught here and reach the caller.
        /// After a failed attempt, once total elapsed time exceeds maxSecondsForTimeout, a
        /// TimeoutException is thrown.
        /// </summary>
        public bool CheckConnection(int maxSecondsForTimeout)
        {
            var stopWatchOverAll = new Stopwatch();
            stopWatchOverAll.Start();

            var waitingTimeSpan = TimeSpan.FromMilliseconds(500);

            int tryCnt = 0;            
            // The counter bounds the loop at Int32.MaxValue attempts, which the time check reaches
            // first unless the limit is enormous. Example: with the default 30 and attempts that
            // fail in about 100 ms, each round takes about 600 ms, so roughly 50 rounds pass
            // before the elapsed time exceeds 30 seconds.
            while (tryCnt < Int32.MaxValue)
            {
                try
                {
                    Stopwatch stopwatch = new Stopwatch();

                    stopwatch.Start();

                    var result = _proxy.CheckConnection();

                    stopwatch.Stop();

                    stopwatch.WriteToLogger(_log, "CheckConnection", 60000, 30000, 15000, 1000);

                    // Endpoint and duration are printed for debugging only when
                    // ApplicationExecutableHelper.IsCompletionOrTraining is true.
                    if (ApplicationExecutableHelper.IsCompletionOrTraining)
                    {
                        DebugCTTools.WriteLine4Debug(
                            $"CheckConnection to {_proxy.Endpoint.Address} in {stopwatch.ElapsedMilliseconds}ms",
                            true);
                    }

                    return result;
                }
                catch (CommunicationException ce)
                {
                    _log.Warn(ce.Message);

                    // This text marks an address where nothing answers, so the loop is left
                    // without waiting out the time limit and the method returns false.
                    if (ce.Message.ToLower().Contains("no endpoint listening"))
                    {
                        break;
                    }
                }

                var seconds = stopWatchOverAll.Elapsed.TotalSeconds;
                // The limit is checked only after a failed attempt and with a strict greater-than,
                // so a slow attempt can overrun the limit by its own duration.
                if (seconds > maxSecondsForTimeout)
                {
                    stopWatchOverAll.Stop();
                    // Thrown rather than returned, so callers inside try blocks turn it into
                    // TimeoutError through HandleEx. Callers that call CheckConnection
                    // directly get the exception itself.
                    throw new TimeoutException($"Timeout after {seconds:N} Seconds");
                }

                // The pause follows the time check, so no pause is spent after the limit is
                // already exceeded.
                Thread.Sleep(waitingTimeSpan);  
                tryCnt++;
            }

            return false;
        }

        /// <summary>
        /// Ermittelt für den aktuellen Mandanten die verwendete datenbank
        /// </summary>
        public string GetUsedDatabase()
        {
            // Direct call with no connection wait and no exception mapping; service exceptions
            // reach the caller.
            return _proxy.GetUsedDatabase();           
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum erstellen
        /// eines neuen Dokumentes (supervisor hört auf CT2_CREATEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult CreateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            // The null check sits outside any try block, so a null container throws to the caller
            // instead of coming back as an Error result; the other document actions below do the
            // same.
            if (docIn == null) throw new ArgumentNullException("docIn");

            // The header carries the requested action, because every one of these methods reaches
            // the service through the same transport call.
            docIn.Header.CurrentAction = DocumentControlAction.CreateDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum öffnen eines Dokumentes
        /// (supervisor hört auf CT2_OPENDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docInOut">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode, gegebenenfalls Fehlermeldung und Dokumenteninformationen</returns>
        public RemoteCallResult OpenDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn)
        {
            if (docInOut == null) throw new ArgumentNullException("docInOut");

            docInOut.Header.CurrentAction = DocumentControlAction.OpenDocument;

            // Uses the reply-reading helper; the opened document comes back in the result's
            // LinkedDocument, while docInOut itself is not replaced.
            return CarryOutAnActionAndGetResult(docInOut, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum öffnen des neuesten vorhandenen Dokumentes
        /// (supervisor hört auf CT2_OPENDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docInOut">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode, gegebenenfalls Fehlermeldung und Dokumenteninformationen</returns>
        public RemoteCallResult OpenNewestExistingDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn)
        {
            if (docInOut == null) throw new ArgumentNullException("docInOut");

            docInOut.Header.CurrentAction = DocumentControlAction.OpenNewestExistingDocument;

            // Same path as OpenDocument with a different action code, so the returned document is
            // again read from LinkedDocument.
            return CarryOutAnActionAndGetResult(docInOut, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum wiedereröffnen eines Dokumentes
        /// (supervisor hört auf CT2_REOPENDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docInOut">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode, gegebenenfalls Fehlermeldung und Dokumenteninformationen</returns>
        public RemoteCallResult ReopenDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn)
        {
            if (docInOut == null) throw new ArgumentNullException("docInOut");

            docInOut.Header.CurrentAction = DocumentControlAction.ReopenDocument;

            // Also returns its document through LinkedDocument rather than through docInOut.
            return CarryOutAnActionAndGetResult(docInOut, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum speichern eines Dokumentes.
        /// (supervisor hört auf CT2_SAVEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult SaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            // Saving uses the helper that ignores reply content, so only the status comes back.
            docIn.Header.CurrentAction = DocumentControlAction.SaveDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }
        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum ersetzen des Dokumentes im Speicher
        /// </summary>
        /// <param name="docIn">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult ReplaceDocumentInStorage(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            // Goes through the same status-only helper as SaveDocument, differing only in the
            // action code.
            docIn.Header.CurrentAction = DocumentControlAction.ReplaceDocumentInStorage;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum schliesen
        /// eines Dokumentes (supervisor hört auf CT2_CLOSEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult CloseDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.CloseDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zum deleten eines Dokumentes
        /// (supervisor hört auf CT2_DELETEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Dokumenteninformationen</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult DeleteDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.DeleteDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zur Recovery des aktuell geöffneten gelöschten
        /// Dokumentes (supervisor hört auf CT2_RECOVERDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult RecoverDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.RecoverDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zur Invalidierung des aktuell geöffneten
        /// Dokumentes (supervisor hört auf CT2_INVALIDATEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult InvalidateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            // Invalidation is sent as the SetDocumentErrorStatus action code.
            docIn.Header.CurrentAction = DocumentControlAction.SetDocumentErrorStatus;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zur Suspendierung des aktuell geöffneten Dokumentes
        /// (supervisor hört auf CT2_SUSPENDDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult SuspendDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.SuspendDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }


        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zur Pre-Speicherung des aktuell geöffneten Dokumentes
        /// (supervisor hört auf CT2_PRESAVEDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult PresaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.PresaveDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor zur weglegen des speziellen Dokumentes
        /// (supervisor hört auf CT2_SINKDOCUMENT Pipeline)
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult SinkDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new ArgumentNullException("docIn");

            docIn.Header.CurrentAction = DocumentControlAction.SinkDocument;

            return CarryOutAnAction(docIn, identityDescIn);
        }

        /// <summary>
        /// The transport service carries no validation call, so data cannot be validated through
        /// this proxy.
        /// </summary>
        public ValidationResult ValidateData(ValidationContext contextIn, WorkstationConfigData idInfoIn)
        {
            // Every input ends in NotSupportedException, so callers holding an IDocumentManager
            // get an exception here instead of a ValidationResult.
            throw new NotSupportedException("ValidateData is not offered by the WorkflowTransportService.");
        }

        /// <summary>
        /// Leitet Dokumentinformationen an den Supervisor für die Weiterleitung an eine bestimmte Station
        /// </summary>
        /// <param name="docIn">Aktuell geöffnetes Document</param>
        /// <param name="identityDescIn">Identifikation des Arbeitsplatzes</param>
        /// <param name="targetStation">Zielstation</param>
        /// <returns>RemoteCallResult mit Fehlercode und gegebenenfalls Fehlermeldung</returns>
        public RemoteCallResult MoveToStation(DocumentContainer docIn, WorkstationConfigData identityDescIn, StationType2 targetStation)
        {
            // Unlike the other document actions, the null check sits inside the try, so a null
            // docIn comes back as an Error result from HandleEx rather than as an exception. No
            // CheckConnection wait and no PrepareDocumentContainer step happen before sending.
            try
            {

                if (docIn == null) throw new ArgumentNullException("docIn");

                docIn.Header.CurrentAction = DocumentControlAction.MoveDocument;

                byte[] xmlContainerBuffer = null;
                var compressionEngine = GetCompressionEngine();
                if (docIn != null)
                {
                    xmlContainerBuffer = docIn.ObjectToCompressedBytes(compressionEngine);
                }

                byte[] xmlConfigBuffer = null;
                if (identityDescIn != null)
                {
                    xmlConfigBuffer = identityDescIn.ObjectToCompressedBytes(compressionEngine);
                }

                RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
                // The target station travels as a separate argument beside the two compressed
                // buffers, and reply content is not read.
                var result = _proxy.MoveDocumentToStation(request, xmlContainerBuffer, xmlConfigBuffer, targetStation);
                return result;
            }
            catch (Exception exception)
            {
                return HandleEx(exception, identityDescIn);
            }
        }

        /// <summary>
        /// No try block: serialization or service exceptions reach the caller instead of being
        /// mapped by HandleEx. A null identity is sent as a null buffer.
        /// </summary>
        public RemoteCallResult CheckForReset(WorkstationConfigData idInfoIn)
        {
            byte[] xmlConfigBuffer = null;

            var compressionEngine = GetCompressionEngine();

            if (idInfoIn != null)
            {
                xmlConfigBuffer = idInfoIn.ObjectToCompressedBytes(compressionEngine);
            }

            RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
            var resetResult = _proxy.CheckForReset(request, xmlConfigBuffer);
            return resetResult;
        }


        /// <summary>
        /// Same shape as CheckForReset; only the service method called differs.
        /// </summary>
        public RemoteCallResult ResetInProcessingDocuments(WorkstationConfigData idInfoIn)
        {
            byte[] xmlConfigBuffer = null;

            var compressionEngine = GetCompressionEngine();

            if (idInfoIn != null)
            {
                xmlConfigBuffer = idInfoIn.ObjectToCompressedBytes(compressionEngine);
            }

            RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
            var resetInProcessDocsResult = _proxy.ResetInProcessingDocuments(request, xmlConfigBuffer);
            return resetInProcessDocsResult;
        }


        /// <summary>
        /// Sends only the workflow id and station name; the buffer starts null and is filled by the
        /// service through ref. stationSettings is replaced whenever a buffer comes back, whether
        /// or not the result reports success, and keeps the caller's value when none comes back.
        /// </summary>
        public RemoteCallResult LoadStationSettings(int workflowId, string stationName,
            ref WorkstationConfigData stationSettings)
        {
            byte[] xmlStationSettingsBuffer = null;

            var compressionEngine = GetCompressionEngine();

            RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
            var processResult = _proxy.LoadStationSettings(request, workflowId, stationName, ref xmlStationSettingsBuffer);

            if (xmlStationSettingsBuffer != null)
            {
                stationSettings = (WorkstationConfigData)xmlStationSettingsBuffer.CompressedBytesToObject(processResult.CompressionEngine);
            }

            return processResult;

        }

        /// <summary>
        /// Copies the service's string array into a new list; there is no connection wait and no
        /// exception mapping.
        /// </summary>
        public RemoteCallResult GetAssemblies(out List<string> assemblies)
        {
            string[] ass;

            var processResult = _proxy.GetAssemblies(out ass);

            assemblies = ass.ToList();

            return processResult;
        }

        /// <summary>
        /// Same shape as CheckForReset, calling the service's ShutDown; this client is not closed
        /// here, which is left to Close.
        /// </summary>
        public RemoteCallResult ShutDown(WorkstationConfigData idInfoIn)
        {
            byte[] xmlConfigBuffer = null;

            var compressionEngine = GetCompressionEngine();

            if (idInfoIn != null)
            {
                xmlConfigBuffer = idInfoIn.ObjectToCompressedBytes(compressionEngine);
            }

            RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
            var resetResult = _proxy.ShutDown(request, xmlConfigBuffer);
            return resetResult;
        }

        /// <summary>
        /// Clears the ref value first, so the caller sees null when the service returns no buffer,
        /// unlike LoadStationSettings, which leaves the caller's value alone in that case.
        /// </summary>
        public RemoteCallResult LoadFullConfigData(int workflowId, ref WorkflowFullConfigData fullConfigData)
        {
            byte[] xmlConfigBuffer = null;
            fullConfigData = null;

            var compressionEngine = GetCompressionEngine();

            RemoteCallRequest request = new RemoteCallRequest(compressionEngine);
            var result = _proxy.LoadFullConfigData(request, workflowId, ref xmlConfigBuffer);

            if (xmlConfigBuffer != null)
            {
                fullConfigData =
                    (WorkflowFullConfigData)xmlConfigBuffer.CompressedBytesToObject(result.CompressionEngine);
            }

            return result;
        }

        public void Close()
        {
            // Closes the client held in _proxy; the instance keeps that closed client, and nothing
            // here creates a new one.
            _proxy.Close();
        }

        /// <summary>
        /// Returns PayloadHelper's default engine on each call; each sending method takes one
        /// engine per call and puts it in its RemoteCallRequest, while replies are decoded with the
        /// engine the response names.
        /// </summary>
        public CompressionEngine GetCompressionEngine()
        {
            CompressionEngine compressionEngine = PayloadHelper.GetDefault();
            return compressionEngine;
        }

        /// <summary>
        /// This call and the Set* and RunDuplicateCheck calls below pass plain values straight to
        /// the service, with no compression, no connection wait and no exception mapping.
        /// </summary>
        public RemoteCallResult SetSupplierToDocument(string documentId, int supplierId)
        {
            var result = _proxy.SetSupplierToDocument(documentId, supplierId);
            return result;
        }


        public RemoteCallResult SetClientToDocument(string documentId, int clientId)
        {
            var result = _proxy.SetClientToDocument(documentId, clientId);
            return result;
        }


        public RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId,
            Dictionary<string, string> receiverLevelValues)
        {
            // The dictionary is handed to the client as it stands, not compressed like the
            // container and identity buffers.
            var result = _proxy.SetReceiverOrganizationvalreZasToDocument(documentId, receiverLevelValues);
            return result;
        }


        public RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId,
            Dictionary<string, string> companyLevelValues)
        {
            var result = _proxy.SetCompanyOrganizationvalreZasToDocument(documentId, companyLevelValues);
            return result;
        }

        /// <summary>
        /// Keyed by archiveId rather than documentId like the calls above, and passed through
        /// without any local processing.
        /// </summary>
        public RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey)
        {
            return _proxy.SetPersonalAccountToDocument(archiveId, personalAccountKey);
        }

        public RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType)
        {
            return _proxy.SetDocumentInputTypeToDocument(archiveId, documentInputType);
        }

        public RemoteCallResult SetValueToDocument(
            string archiveId,
            string internalNameOfField,
            string key)
        {
            // Field name and key go to the service unchanged; any checking of them happens on the
            // service side.
            return _proxy.SetValueToDocument(archiveId, internalNameOfField, key);
        }

        public RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto)
        {
            // The DTO is handed to the client as it stands, and the service's result is returned
            // unchanged.
            return _proxy.RunDuplicateCheck(duplicateRecordDto);
        }
    }
}
