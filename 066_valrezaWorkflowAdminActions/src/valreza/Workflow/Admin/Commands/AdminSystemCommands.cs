/*
 * Static helpers that let the admin side control workflow stations on Windows: they query, start
 * and stop Windows services and processes, locally or on a named computer, and delete documents
 * from file-system storage. Starting a station service falls back to launching a local console
 * program when no service by that name exists. Service and process errors are logged and rethrown,
 * except in QueryStationProcessRunning, which logs and reports false. No state is shared between
 * calls other than the logger.
 */
namespace valreza.Workflow.Admin.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;

    using valreza.Workflow.Core;
    using System.ServiceProcess;

    using valreza.Workflow.Core.Supervisor;
    using System.IO;
    using valreza.Workflow.Core.Domain;
    using valreza.AF.Common.Logging;

    public class AdminSystemCommands
    {
        /// <summary>
        /// Logger shared by all methods; every catch block writes to it before rethrowing or
        /// returning.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AdminSystemCommands));

        public static void SendMessageToStation(string msgText)
        {

        }
        /// <summary>
        /// Starts the supervisor host service on the local computer through StartStationService; if
        /// that service is not installed, the console fallback logs the name as unsupported and
        /// starts nothing.
        /// </summary>
        public static void StartHostService()
        {
            var wfName = "ValrezaWorkflowSupervisorHostService";
            StartStationService(wfName);
        }

        /// <summary>
        /// StopStationService reads Status of a controller built from this fixed name, which throws
        /// InvalidOperationException when the service is not installed; that is logged and
        /// rethrown.
        /// </summary>
        public static void StopHostService()
        {
            var wfName = "ValrezaWorkflowSupervisorHostService";
            StopStationService(wfName);
        }

        /// <summary>
        /// Deletes documents from file-system storage rooted at storageroot; each docids entry must
        /// read "storageLocation;documentGuid", split on ';' with the location first.
        /// </summary>
        public static void DeleteDocumentFromStorage(
            string storageroot,
            string[] docids,
            WorkflowFullConfigData configData
            )
        {
            if (string.IsNullOrEmpty(storageroot)) throw new ArgumentNullException("storageroot");
            try
            {
                var args = new Dictionary<string, string>();
                if (args.ContainsKey("InternalStorageRootLocation"))
                {
                    args["InternalStorageRootLocation"] = storageroot;
                }
                else
                {
                    args.Add("InternalStorageRootLocation", storageroot);
                }
                IInternalStorage storage = new ServerFileSystemStorage(configData);
                // The storage is initialized once with the root and configuration, then reused for
                // every document in the loop.
                storage.Initialize(args, configData);

                foreach (var docref in docids)
                {
                    // An entry without ';' makes docref_ary[1] throw IndexOutOfRangeException, and
                    // a second part that is not a GUID makes new Guid throw FormatException;
                    // either is logged and rethrown, and documents deleted before it stay deleted.
                    var docref_ary = docref.Split(';');
                    var docHeader = new DocumentHeader();
                    docHeader.DocumentId = new Guid(docref_ary[1]);
                    docHeader.StorageLocation = docref_ary[0];
                    storage.DeleteDocument(docHeader);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim physikalischen Löschen aus dem Storage", e);
                throw;
            }


        }


        /// <summary>
        /// Looks the service up among all services of the local or named computer and reports true
        /// only if its status is Running; an unknown name gives false, and StartPending or Paused
        /// also give false.
        /// </summary>
        public static bool QueryStationServiceRunning(string stationServiceName,string stationComputerName="")
        {
            if (string.IsNullOrEmpty(stationServiceName)) throw new ArgumentNullException("stationServiceName");
            try
            {
                ServiceController[] services = string.IsNullOrEmpty(stationComputerName) ? ServiceController.GetServices() : ServiceController.GetServices(stationComputerName);
                var retStatus = default(ServiceControllerStatus?);
                foreach (var service in services)
                {
                    try
                    {
                        if (service.ServiceName == stationServiceName)
                        {
                            // Refresh rereads the properties so Status reflects the service's
                            // current state.
                            service.Refresh();
                            retStatus = service.Status;
                        }
                    }
                    finally
                    {
                        // Every controller from the list is closed and disposed, matching or not,
                        // so none keeps its handle open after the loop.
                        if (service != null)
                        {
                            service.Close();
                            service.Dispose();
                        }
                    }
                }
                if (!retStatus.HasValue)
                {
                    return false;
                }
                return retStatus.Value == ServiceControllerStatus.Running;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Windows Service Abfrage (" + stationServiceName + ")", e);
                throw;
            }
        }

        /// <summary>
        /// Reports whether any process with this name runs on the local or named computer; unlike
        /// the service query, a failure is logged and reported as false instead of being thrown.
        /// </summary>
        public static bool QueryStationProcessRunning(string stationProcessName, string stationComputerName = "")
        {
            if (string.IsNullOrEmpty(stationProcessName)) throw new ArgumentNullException("stationProcessName");
            try
            {
                var runningProcesses = GetProcesses(stationProcessName, stationComputerName);
                if (!runningProcesses.Any()) //none running
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Prozess Abfrage (" + stationProcessName + ")", e);
            }
            return false;
        }

        /// <summary>
        /// An empty computer name queries the local machine; GetProcessesByName expects the process
        /// name without the .exe extension.
        /// </summary>
        private static Process[] GetProcesses(string stationProcessName,string stationComputerName)
        {
            var runningProcesses = string.IsNullOrEmpty(stationComputerName) ?
                Process.GetProcessesByName(stationProcessName) : Process.GetProcessesByName(stationProcessName, stationComputerName);
            return runningProcesses;
        }

        /// <summary>
        /// Returns true only when it launched a new process; it returns false when the name is
        /// empty or when a process of that name already runs on the given computer.
        /// </summary>
        public static bool StartStationProcess(string stationProcessName, string stationComputerName = "")
        {
            if (string.IsNullOrEmpty(stationProcessName)) return false;
            try
            {
                var runningProcesses =  GetProcesses(stationProcessName,stationComputerName);
                Process proc2Start = null;
                if (!runningProcesses.Any() && IsLocalComputer(stationComputerName)) //none running
                {
                    // The process name is passed to Process.Start as the file to run; this can
                    // only launch on the local machine, so nothing is started for a remote computer.
                    proc2Start = Process.Start(stationProcessName);
                }
                return proc2Start != null;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Prozess Start (" + stationProcessName + ")", e);
                throw;
            }
        }

        /// <summary>
        /// An empty name, "." or this machine's name stands for the local computer.
        /// </summary>
        private static bool IsLocalComputer(string computerName)
        {
            return string.IsNullOrEmpty(computerName) || computerName == "."
                || string.Equals(computerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Asks each matching process to close by sending a close message to its main window, then
        /// releases the Process object; it neither waits for exit nor kills, so a process without a
        /// main window, or one that ignores the request, keeps running.
        /// </summary>
        public static void StopStationProcess(string stationProcessName, string stationComputerName = "")
        {
            if (string.IsNullOrEmpty(stationProcessName)) return;
            try
            {
                var runningProcesses = GetProcesses(stationProcessName, stationComputerName);
                foreach (var run in runningProcesses)
                {
                    run.CloseMainWindow();
                    run.Close();
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Prozess Stop (" + stationProcessName + ")", e);
                throw;
            }
        }


        /// <summary>
        /// Makes the station service run: a stopped service is started and a paused one continued,
        /// each waited on for up to 40 seconds; a service in any other state, such as already
        /// running or pending, is left as it is.
        /// </summary>
        public static void StartStationService(string stationServiceName,string stationComputerName="")
        {
            if (string.IsNullOrEmpty(stationServiceName)) return;

            var runningService = default(ServiceController);
            try
            {
                ServiceController[] services = string.IsNullOrEmpty(stationComputerName) ?
                ServiceController.GetServices() : ServiceController.GetServices(stationComputerName);
                // The service name is compared exactly and case-sensitively, and the first match
                // is used.
                runningService = services.FirstOrDefault(x => x.ServiceName == stationServiceName);

                    if (runningService == null)
                    {
                        // When no service with this name is installed, the station is launched as
                        // a local console program instead; that can only run on this computer.
                        if (IsLocalComputer(stationComputerName))
                            StartWorkflowConsole(stationServiceName);
                    }
                    else
                    {
                        if (runningService.Status == ServiceControllerStatus.Stopped)
                        {
                            runningService.Start();
                            // WaitForStatus throws System.ServiceProcess.TimeoutException once 40
                            // seconds pass; that exception and the OperationCanceledException
                            // below both reach the catch, where they are logged and rethrown.
                            runningService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(40));
                            runningService.Refresh();
                            if (runningService.Status != ServiceControllerStatus.Running)
                                throw new OperationCanceledException("Service reagiert nicht");
                        }
                        else if (runningService.Status == ServiceControllerStatus.Paused)
                        {
                            runningService.Continue();
                            runningService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(40));
                            runningService.Refresh();
                            if (runningService.Status != ServiceControllerStatus.Running)
                                throw new OperationCanceledException("Service reagiert nicht");
                        }
                    }
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Windows Service Start (" + stationServiceName + ")", ex);
                throw;
            }
            finally
            {
                if (runningService != null)
                    runningService.Close();
            }
        }


        /// <summary>
        /// Maps a known service name to its console executable and starts it with /debugconsole;
        /// only the recognition station has a mapping, so any other name starts nothing, and names
        /// outside the listed ones are logged as unsupported.
        /// </summary>
        private static void StartWorkflowConsole(string stationServiceName)
        {
            string exeName = "";
            if (stationServiceName == "ValrezaWorkflowStationRecognitionService")
            {
                exeName = "valreza.Workflow.Services.Station.Recognition.exe";
            }
            else if (stationServiceName == "xxxxxx")
            {
                exeName = "";
            }
            else
            { 
                //other service/ workflow 
                _log.WarnFormat("{0} wird nicht unterstützt", stationServiceName);
                exeName = "";
            }

            if (!string.IsNullOrWhiteSpace(exeName))
            {
                // The executable name has no directory, so File.Exists resolves it against the
                // current working directory; a missing file is only logged, so StartStationService
                // returns normally without a running station.
                if (File.Exists(exeName))
                {
                    //start console test mode
                    Process.Start(exeName, "/debugconsole");
                }
                else //ERROR
                {
                    _log.ErrorFormat("Prozess kann nicht gestartet werden! {0} wurde nicht gefunden!",exeName);
                }
            }

        }

        /// <summary>
        /// Stops the service only when its status is Running, waiting up to 40 seconds for Stopped;
        /// a paused or pending service is left as it is, and an unknown service name makes reading
        /// Status throw InvalidOperationException, which is logged and rethrown.
        /// </summary>
        public static void StopStationService(string stationServiceName,string stationComputerName="")
        {
            if (string.IsNullOrEmpty(stationServiceName)) return;
            ServiceController stationService = null;
            try
            {
                if (string.IsNullOrEmpty(stationComputerName))
                    stationService = new ServiceController(stationServiceName);
                else
                    stationService = new ServiceController(stationServiceName, stationComputerName);
                if (stationService.Status == ServiceControllerStatus.Running)
                {
                    stationService.Stop();
                    stationService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(40));
                    stationService.Refresh();
                    if (stationService.Status != ServiceControllerStatus.Stopped)
                        throw new OperationCanceledException("Service reagiert nicht!");
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("Fehler beim Windows Service Stop (" + stationServiceName + ")", e);
                throw;
            }
            finally
            {
                if (stationService != null)
                    stationService.Close();
            }
        }

    }
}
