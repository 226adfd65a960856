/*
 * Hosts the network contract by forwarding each operation to one IWorkflowAdminObservation held in
 * a static field, so every service instance shares the same observer, and it must be assigned and
 * initialized before the first call arrives. Its only logic of its own is in SendCommand: a
 * station with no URL or with localhost runs the command through the observer here, and any other
 * URL sends it over HTTP to the same contract hosted at that address. Operation names that differ
 * from the observer's are mapped one to one.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Workflow.Admin.Actions;
using valreza.Workflow.Admin.Actions.Data;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Admin.Actions.SqlQueries;

namespace valreza.Workflow.Admin.ObservationLayer
{
    public class WorkflowObservationServiceImpl : IWorkflowObservationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowObservationServiceImpl));
        
        public static string ManagerDbConnectionString { get; set; }
        public static string DbConnectionString { get; set; }

        /// <summary>
        /// Shared by all instances; while it is null every operation throws NullReferenceException.
        /// </summary>
        static IWorkflowAdminObservation _observer = null;
        public static IWorkflowAdminObservation WorkflowAdminObservervation
        {
            get { return _observer; }
            set { _observer = value; }
        }

        /// <summary>
        /// Parameterless so the WCF host can create instances itself; all state lives in the static
        /// members.
        /// </summary>
        public WorkflowObservationServiceImpl()
        {
        }

        public bool CheckConnection()
        {
            return _observer.CheckConnection();
        }

        public List<WorkflowShortConfigData> GetWorkflows()
        {
            return _observer.GetWorkflows();
        }

        public WorkflowFullConfigData GetWorkflowConfigData(string wfid)
        {
            var wfs = _observer.GetWorkflowConfigData(wfid);
            return wfs;
        }

        public WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime)
        {
            return _observer.GetWorkflowRuntimeData(wfruntime);
        }

        public List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter)
        {
            return _observer.GetDocuments(wfid, filter);
        }

        public List<DocumentViewDataRowSource> GetDocumentsWithPaging(string wfid, int pagestart, int pageend)
        {
            return _observer.GetDocuments(wfid, pagestart, pageend);
        }

        public List<WorkstationMessage> GetStationMessages(string nameOrIdFromStation)
        {
            return _observer.GetStationMessages(nameOrIdFromStation);
        }

        public WorkflowAdminActionResult SendCommand(WorkstationConfigData station, string command)
        {
            // A null station throws here, before any routing takes place.
            _log.DebugFormat("station-url: {0} command: {1}", station.Url, command);

            // Localhost is matched without regard to case, so "LocalHost" also runs locally; a URL
            // with a port such as "localhost:8080" does not match and goes remote.
            if (string.IsNullOrEmpty(station.Url) || string.Equals(station.Url, "localhost", StringComparison.InvariantCultureIgnoreCase))
            {
                return _observer.SendCommand(station, command);
            }
            else
            {
                return SendCommandRemote(station, command);
            }
        }

        private WorkflowAdminActionResult SendCommandRemote(WorkstationConfigData station, string command)
        {
            try
            {

                // Size limits are raised to their maximum so large messages are not rejected;
                // OpenTimeout and ReceiveTimeout are set to 40 seconds, and the other timeouts
                // keep their defaults.
                var basicHttpBinding = new BasicHttpBinding
                {
                    MaxBufferPoolSize = 2147483647,
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = 2147483647,
                    MessageEncoding = WSMessageEncoding.Text,
                    TextEncoding = System.Text.Encoding.UTF8,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    TransferMode = TransferMode.Buffered,
                    ReceiveTimeout = TimeSpan.FromSeconds(40),
                    OpenTimeout = TimeSpan.FromSeconds(40),
                    BypassProxyOnLocal = false,
                    AllowCookies = false,
                    UseDefaultWebProxy = true
                };

                basicHttpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                basicHttpBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                // Nesting depth stays at 32 while the other reader quotas are raised to their
                // maximum.
                basicHttpBinding.ReaderQuotas.MaxDepth = 32;
                basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                basicHttpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;

                var endpointAddress = new EndpointAddress(string.Format("http://{0}/WorkflowObservationService", station.Url));
                var typedchannel = new ChannelFactory<IWorkflowObservationService>(basicHttpBinding);
                var wsp = typedchannel.CreateChannel(endpointAddress);

                // The host at the station's URL runs the command itself; with the URL still set it would forward it to itself again.
                station.Url = null;

                // Disposing the channel closes it after the single call.
                using (wsp as IDisposable)
                {
                    return wsp.SendCommand(station, command);
                }
            }
            catch (Exception e)
            {
                // Unlike the local path, which returns a failed result, remote errors are logged
                // and rethrown to the caller.
                _log.Error(e);
                //cancel execute if an error occured
                throw;
            }
        }

        public WorkflowAdminActionResult DocumentActionDelete(List<String> doclist)
        {
            return _observer.DocumentActionDelete(doclist);
        }

        public WorkflowAdminActionResult DocumentActionChangeStatus(List<String> doclist, String newstatus)
        {
            return _observer.DocumentActionChangeStatus(doclist, newstatus);
        }

        public WorkflowAdminActionResult DocumentActionChangeProcessingStep(List<String> doclist, int newstep)
        {
            return _observer.DocumentActionChangeProcessingStep(doclist, newstep);
        }

        /// <summary>
        /// The contract's All-named bulk operations map to the observer's shorter names.
        /// </summary>
        public WorkflowAdminActionResult DocumentActionDeleteAllBadPermanent(String workflow)
        {
            return _observer.DocumentActionDeleteBadPermanent(workflow);

        }

        public WorkflowAdminActionResult DocumentActionDeleteAllDeletedPermanent(String workflow)
        {
            return _observer.DocumentActionDeleteDeletedPermanent(workflow);
        }

        public WorkflowAdminActionResult DocumentActionRecoverAllBad(string workflow)
        {
            return _observer.DocumentActionRecoverBad(workflow);
        }

        public WorkflowAdminActionResult DocumentActionRecoverAllDeleted(String workflow)
        {
            return _observer.DocumentActionRecoverDeleted(workflow);
        }
    }
}
