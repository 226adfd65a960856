/*
 * Implements the admin operations on top of two query objects built in Initialize: an SQL query
 * object bound to a SQL Server source for workflows, documents and bulk document updates, and a
 * system query object for station messages. Station start, stop and running checks go through
 * AdminSystemCommands, and full workflow configuration comes from an IStationConfigService
 * resolved from the Ninject kernel. Document actions catch exceptions, log them and return a
 * WorkflowAdminActionResult with BoolValue false and the exception message, while most reads let
 * exceptions pass to the caller. Initialize must run first, since the query methods dereference
 * the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin.Actions;
using valreza.Workflow.Admin.Actions.Data;
using valreza.Workflow.Admin.Actions.SqlQueries;
using valreza.Workflow.Admin.Commands;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Ninject;

namespace valreza.Workflow.Admin.ObservationLayer
{
    public class WorkflowAdminObservervation : IWorkflowAdminObservation
    {
        /// <summary>
        /// Null until Initialize succeeds; shared by all read and document-action methods.
        /// </summary>
        ObservationSqlQueries _sqlQueries;
        ObservationSystemQueries _sysQueries;
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowAdminObservervation));
        #region IWorkflowAdminObservation Members

        public virtual bool Initialize(string dbConnectionString)
        {
            // The connection string itself is not logged; a fixed mask is written in its place.
            _log.DebugFormat("Initialize({0})", "***");

            IDataBaseSource sqlServerConnectionDataBaseSource;

            // Each construction step has its own try so the log shows which step failed; every
            // failure is rethrown, so Initialize either returns true or throws, never false.
            try
            {
                sqlServerConnectionDataBaseSource = new SqlServer();
                sqlServerConnectionDataBaseSource.Initialize(dbConnectionString);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Datenbank Treiber konnte nicht erstellt werden", e);
                throw;
            }

            try
            {
                // The query object receives the source initialized just above, so the driver step
                // must come first.
                _sqlQueries = new ObservationSqlQueries(sqlServerConnectionDataBaseSource);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("SQL Abfragen konnten nicht erstellt werden", e);
                throw;
            }

            try
            {
                _sysQueries = new ObservationSystemQueries();
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("System Abfragen konnten nicht erstellt werden", e);
                throw;
            }

            return true;
        }

        public bool CheckConnection()
        {
            // Records the time of the probe and always returns true; it makes no database call.
            _lastConnectionCheck = DateTime.Now;
            return true;
        }

        public List<WorkflowShortConfigData> GetWorkflows()
        {
            return _sqlQueries.GetWorkflows();
        }

        public WorkflowFullConfigData GetWorkflowConfigData(string wfid)
        {
            // Resolved from the kernel on every call rather than cached, so the kernel's binding
            // supplies the instance each time.
            var svc = IoC_Kernel.Kernel.Instance.Get<IStationConfigService>();
            var wf = svc.GetWorkflowStationConfigData(wfid);

            return wf;
        }

        public WorkflowRuntimeData GetWorkflowRuntimeData(WorkflowRuntimeData wfruntime)
        {
            // A null argument throws, but a missing Id returns the object unchanged with no query
            // made.
            if (wfruntime == null) throw new ArgumentNullException("wfruntime");
            if (string.IsNullOrEmpty(wfruntime.Id)) return wfruntime;

            // Any failure from here on is logged and swallowed, so the caller may get the object
            // back with only some statistics filled.
            try
            {
                wfruntime.DocumentProcessingRuntimeStatisticByStep = _sqlQueries.GetWorkflowRuntimeData(wfruntime.Id);
                wfruntime.DocumentProcessingRuntimeStatistic = _sqlQueries.GetWorkflowGlobalStatisticData(wfruntime.Id);

                // Walks the per-step runtime entries already present on the object; steps with a
                // null or empty list are skipped.
                foreach (var kv in wfruntime.ProcessingRuntimeDataByStep)
                {
                    if (kv.Value == null || kv.Value.Count == 0) continue;
                    foreach (var rt in kv.Value)
                    {
                        // Type is compared case-insensitively: "a" entries get Running from a
                        // service query on the entry's computer, "i" entries are set running
                        // without a check, and other types keep whatever Running held. A null Type
                        // throws and, through the catch below, stops all remaining entries.
                        if (rt.Type.ToLower() == "a")
                            rt.Running = AdminSystemCommands.QueryStationServiceRunning(rt.AppProcess, rt.AppComputerName);
                        else if (rt.Type.ToLower() == "i")
                        {
                            rt.Running = true;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Auslesen der Workflow-Laufzeit Statistiken", e);
            }

            return wfruntime;
        }

        public List<DocumentViewDataRowSource> GetDocuments(string wfid, string filter)
        {
            return _sqlQueries.GetDocuments(wfid, filter);
        }

        /// <summary>
        /// Paging goes through a separate query method, GetDocuments2, with both bounds passed on
        /// unchanged.
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wfid, int pagestart, int pageend)
        {
            return _sqlQueries.GetDocuments2(wfid, pagestart, pageend);
        }

        public List<WorkstationMessage> GetStationMessages(string nameOrIdFromStation)
        {
            return _sysQueries.GetStationMessages(nameOrIdFromStation);
        }

        public WorkflowAdminActionResult SendCommand(WorkstationConfigData station, string command)
        {
            try
            {
                // Commands are matched case-insensitively; anything other than start or stop does
                // nothing yet still reports success.
                var cmd = command.ToLower();
                _log.InfoFormat("SendCommand: {0} -> {1} on {2}", cmd, station.ServiceName, station.Computer);
                if (cmd == "start")
                {
                    // Station type picks the mechanism: "a" uses the service commands, "i" the
                    // process commands, and any other type is a silent no-op.
                    if (station.StationType.ToLower() == "a")
                        AdminSystemCommands.StartStationService(station.ServiceName,
                                                                station.Computer);
                    else if (station.StationType.ToLower() == "i")
                        AdminSystemCommands.StartStationProcess(station.ServiceName,
                                                                station.Computer);
                }

                else if (cmd == "stop")
                {
                    if (station.StationType.ToLower() == "a")
                        AdminSystemCommands.StopStationService(station.ServiceName,
                                                               station.Computer);
                    else if (station.StationType.ToLower() == "i")
                        AdminSystemCommands.StopStationProcess(station.ServiceName,
                                                               station.Computer);
                }

                var res = new WorkflowAdminActionResult { BoolValue = true };
                return res;
            }
            catch (Exception e)
            {
                // A null command or station also ends up here, since ToLower and the station
                // fields throw inside the try.
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Ausführen vom Befehl " + command + " für die Station " + station, e);

                var res = new WorkflowAdminActionResult { BoolValue = false, StringValue = e.Message };
                return res;
            }
        }

        public WorkflowAdminActionResult DocumentActionDelete(IList<string> doclist)
        {
            // A null list throws before the try, so it reaches the caller as an exception rather
            // than as a failed result.
            if (doclist == null) throw new ArgumentNullException("doclist");

            var res = new WorkflowAdminActionResult { BoolValue = true };

            try
            {
                _sqlQueries.DocumentActionDelete(doclist);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Löschen", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }

            return res;
        }

        public WorkflowAdminActionResult DocumentActionDeleteBadPermanent(string wfid)
        {
            var res = new WorkflowAdminActionResult();
            string storagelocation;

            try
            {
                // FirstOrDefault yields null when no workflow has this Id, and that null is passed
                // on as the storage location.
                storagelocation = _sqlQueries.GetWorkflows().Where(x => x.Id == wfid).Select(x => x.Storage).FirstOrDefault();
                List<string> files;
                // Files are removed from storage before the database rows, so if storage deletion
                // throws, the rows remain and a later call can still list the same documents.
                files = _sqlQueries.GetAllBadDocuments(wfid);
                AdminSystemCommands.DeleteDocumentFromStorage(storagelocation, files.ToArray(), GetWorkflowConfigData(wfid));
                _sqlQueries.DocumentActionDeleteAllBadDocumentPermanent(wfid);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim endgültigen Löschen von fehlerhaften Dokumenten", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }
            return res;
        }

        public WorkflowAdminActionResult DocumentActionDeleteDeletedPermanent(string wfid)
        {
            _log.DebugFormat("DocumentActionDeleteDeletedPermanent with: {0}", wfid);

            var res = new WorkflowAdminActionResult();
            string storagelocation;

            try
            {
                // Same order as the bad-document purge: look up storage, list the deleted
                // documents, remove their files, then remove their rows.
                storagelocation = _sqlQueries.GetWorkflows().Where(x => x.Id == wfid).Select(x => x.Storage).FirstOrDefault();
                List<string> files;
                files = _sqlQueries.GetAllDeletedDocuments(wfid);
                AdminSystemCommands.DeleteDocumentFromStorage(storagelocation, files.ToArray(), GetWorkflowConfigData(wfid));
                _sqlQueries.DocumentActionDeleteAllDeletedDocumentPermanent(wfid);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim endgültigen Löschen von gelöschten Dokumenten", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }
            return res;
        }

        public WorkflowAdminActionResult DocumentActionRecoverBad(string wfid)
        {
            var res = new WorkflowAdminActionResult();
            try
            {
                // Recovery is a single database update for the whole workflow; no storage files
                // are touched.
                _sqlQueries.DocumentActionRecoverAllBadDocument(wfid);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Wiederherstellen von fehlerhaften Dokumenten", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }
            return res;
        }

        public WorkflowAdminActionResult DocumentActionRecoverDeleted(string wfid)
        {
            var res = new WorkflowAdminActionResult();

            try
            {
                _sqlQueries.DocumentActionRecoverAllDeletedDocument(wfid);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Wiederherstellen von gelöschten Dokumenten", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }
            return res;
        }

        public WorkflowAdminActionResult DocumentActionChangeStatus(IList<string> doclist, string newstatus)
        {
            _log.DebugFormat("DocumentActionChangeStatus with: {0}", newstatus);

            var res = new WorkflowAdminActionResult();

            try
            {
                // The status is written first; the lock is cleared only afterwards, and only for
                // the ready status.
                _sqlQueries.DocumentActionChangeStatus(doclist, newstatus);

                // ToString("D") renders the enum's underlying integer, so newstatus must be that
                // number as text; sending the name "Ready" changes the status but leaves the lock.
                // A null newstatus throws after the status update has already run and is reported
                // as a failure.
                if (newstatus.ToLower() == DocumentStatus.Ready.ToString("D"))
                {
                    // Sets the lock value to "0" for every listed document.
                    _sqlQueries.DocumentActionChangeLock(doclist, "0");
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler bei der Statusänderung", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }

            return res;
        }

        public WorkflowAdminActionResult DocumentActionChangeProcessingStep(IList<string> doclist, int newstep)
        {
            var res = new WorkflowAdminActionResult();

            try
            {
                // -1 marks an invalid step: when newstep is -1 no update runs and BoolValue is set
                // false with no message.
                var nr = -1;
                try
                {
                    nr = newstep;
                }
                catch
                {
                    nr = -1;
                }

                if (nr != (-1))
                {
                    _sqlQueries.DocumentActionChangeProcessingStep(doclist, newstep);
                }
                else
                {
                    res.BoolValue = false;
                }

            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Arbeitsschrittänderung", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }

            return res;
        }
        #endregion

        /// <summary>
        /// Not part of the interface; same as calling the filtered overload with an empty filter.
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wfid)
        {
            return _sqlQueries.GetDocuments(wfid, "");
        }

        /// <summary>
        /// Guid overload outside the interface: each Guid is converted with ToString into its
        /// hyphenated 36-character form, such as "0f8fad5b-d9cb-469f-a165-70867728950e", before the
        /// same logical delete runs.
        /// </summary>
        public WorkflowAdminActionResult DocumentActionDelete(List<Guid> doclist)
        {
            if (doclist == null) throw new ArgumentNullException("doclist");

            var res = new WorkflowAdminActionResult();

            try
            {
                var td = doclist.ConvertAll(x => x.ToString());
                _sqlQueries.DocumentActionDelete(td);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim (logischen) Löschen", e);
                res.BoolValue = false;
                res.StringValue = e.Message;
            }

            return res;

        }

        /// <summary>
        /// Time of the most recent CheckConnection call.
        /// </summary>
        DateTime _lastConnectionCheck;
    }
}
