/*
 * Runs the admin reads and bulk document updates for workflows against one IDataBaseSource. Each
 * method builds a statement object, gets its SqlCommand and runs it through the shared source:
 * read methods open a reader, map each row and close the reader in finally, while update methods
 * run ExecuteCommand. Every public method holds the same per-instance lock, so calls through one
 * object never interleave their use of the source's single open reader. Read failures are logged
 * and give back whatever rows were read before the failure. Count and update failures propagate to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin.Actions.Data;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Ninject;

namespace valreza.Workflow.Admin.Actions.SqlQueries
{
    public class ObservationSqlQueries
    {
        /// <summary>
        /// The source passed to the constructor. Every query here goes through it, and row values
        /// are read from it while its reader is open.
        /// </summary>
        public IDataBaseSource Dbsrv => _dbsrv;

        /// <summary>
        /// Rejects a null source at construction, so later calls can use Dbsrv without checking it.
        /// </summary>
        public ObservationSqlQueries(IDataBaseSource dbServer)
        {
            if(dbServer == null)
                throw new ArgumentNullException(nameof(dbServer));
            _dbsrv = dbServer;
        }

        /// <summary>
        /// Lists every workflow, because ReadWorkflowData gets no name or id and therefore no WHERE
        /// clause. On a read error the list holds the rows read before the exception.
        /// </summary>
        public List<WorkflowShortConfigData> GetWorkflows()
        {
            // The source holds a single reader state across OpenReader, ReadNext and CloseReader,
            // so this lock keeps another call on this instance from opening or closing it
            // mid-loop. The lock is per instance and serializes only calls made through this
            // object.
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.Debug("GetWorkflows()");

                var response = new List<WorkflowShortConfigData>();

                var stmt = new ReadWorkflowData();
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);
                    while(Dbsrv.ReadNext())
                    {
                        var resnode = new WorkflowShortConfigData();
                        resnode.Id = Dbsrv.GetFieldValueAsString("Id");
                        resnode.Name = Dbsrv.GetFieldValueAsString("Name");
                        resnode.Status = Dbsrv.GetFieldValueAsString("Status");
                        resnode.Description = Dbsrv.GetFieldValueAsString("Description");
                        resnode.Storage = Dbsrv.GetFieldValueAsString("Storage");
                        response.Add(resnode);
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    // Runs even after an exception, so the next method on this source does not
                    // find a reader still open.
                    Dbsrv.CloseReader();
                }

                return response;
            }
        }

        /// <summary>
        /// Builds document counts for each configured step of a workflow, keyed by step number.
        /// Counts run as scalar queries without try/catch, so a database or parse error leaves the
        /// method and no partial dictionary is returned.
        /// </summary>
        public Dictionary<int, DocumentProcessingStatistic> GetWorkflowRuntimeData(string wfid)
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetWorkflowRuntimeData({0})", wfid);
                Dictionary<int, DocumentProcessingStatistic> response = new Dictionary<int, DocumentProcessingStatistic>();

                // The configuration service comes from the IoC kernel on every call rather than
                // through the constructor.
                var _confService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IStationConfigService>();
                var conf = _confService.GetWorkflowStationConfigData(wfid);
                // Steps arrive sorted ascending, so the dictionary is filled in step order.
                var steps = GetSteps(conf);
                foreach(int step in steps)
                {
                    // Every count starts as "0" and keeps that value when its query returns null.
                    var dstatistic = new DocumentProcessingStatistic { DocumentCount = "0", ErrorDocumentCount = "0", HaltedDocumentCount = "0", CurrentStep = step };

                    // GetDocument
                    int _docCount = 0;
                    // The document count is the sum of Ready, Pending and WaitForManual documents
                    // at this step. For example, 3 + 0 + 2 stores "5".
                    var cmdCount = new GetDocumentCount(wfid, step, DocumentStatus.Ready);
                    SqlCommand cmd = cmdCount.BuildSqlCommand();
                    object o = Dbsrv.ExecuteScalarCommand(cmd);
                    // int.Parse throws on text that is not an integer, and nothing here catches
                    // it.
                    if(o != null)
                        _docCount = int.Parse(o.ToString());

                    cmdCount = new GetDocumentCount(wfid, step, DocumentStatus.Pending);
                    cmd = cmdCount.BuildSqlCommand();
                    object p = Dbsrv.ExecuteScalarCommand(cmd);
                    if(p != null)
                        _docCount += int.Parse(p.ToString());

                    cmdCount = new GetDocumentCount(wfid, step, DocumentStatus.WaitForManual);
                    cmd = cmdCount.BuildSqlCommand();
                    object q = Dbsrv.ExecuteScalarCommand(cmd);
                    if(q != null)
                        _docCount += int.Parse(q.ToString());

                    dstatistic.DocumentCount = _docCount.ToString();

                    // Get Error Document
                    cmdCount = new GetDocumentCount(wfid, step, DocumentStatus.Error);
                    cmd = cmdCount.BuildSqlCommand();
                    o = Dbsrv.ExecuteScalarCommand(cmd);
                    if(o != null)
                        dstatistic.ErrorDocumentCount = o.ToString();


                    // Get Halted Document
                    cmdCount = new GetDocumentCount(wfid, step, DocumentStatus.ManualInput);
                    cmd = cmdCount.BuildSqlCommand();
                    o = Dbsrv.ExecuteScalarCommand(cmd);
                    if(o != null)
                        dstatistic.HaltedDocumentCount = o.ToString();

                    // Add throws on a duplicate key, but GetSteps yields one entry per key of the
                    // configuration's step collection.
                    response.Add(step, dstatistic);
                }

                return response;
            }
        }


        /// <summary>
        /// Collects each entry's Key from the step configuration and sorts the keys, so keys 3, 1,
        /// 2 give the list 1, 2, 3. A workflow with no steps yields an empty list.
        /// </summary>
        static List<int> GetSteps(WorkflowFullConfigData stations)
        {
            var response = new List<int>();
            foreach(var st in stations.ProcessingConfigDataByStep)
            {
                response.Add(st.Key);
            }
            response.Sort();

            return response;
        }

        /// <summary>
        /// Workflow-wide counts with no step filter. DocumentCount comes from GetDocumentCount with
        /// only the workflow id, not from summing the per-step statuses used by
        /// GetWorkflowRuntimeData.
        /// </summary>
        public DocumentProcessingStatisticGlobal GetWorkflowGlobalStatisticData(string wfid)
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetWorkflowGlobalStatisticData({0})", wfid);

                var dstatistic = new DocumentProcessingStatisticGlobal { DocumentCount = "0", ErrorDocumentCount = "0", HaltedDocumentCount = "0", DeletedDocumentCount = "0" };

                // GetDocument
                var cmdCount = new GetDocumentCount(wfid);
                SqlCommand cmd = cmdCount.BuildSqlCommand();
                object o = Dbsrv.ExecuteScalarCommand(cmd);
                if(o != null)
                    dstatistic.DocumentCount = o.ToString();

                // Get Error Document
                cmdCount = new GetDocumentCount(wfid, DocumentStatus.Error);
                cmd = cmdCount.BuildSqlCommand();
                o = Dbsrv.ExecuteScalarCommand(cmd);
                if(o != null)
                    dstatistic.ErrorDocumentCount = o.ToString();


                // Get Halted Document
                cmdCount = new GetDocumentCount(wfid, DocumentStatus.ManualInput);
                cmd = cmdCount.BuildSqlCommand();
                o = Dbsrv.ExecuteScalarCommand(cmd);
                if(o != null)
                    dstatistic.HaltedDocumentCount = o.ToString();

                // Get Deleted Document
                cmdCount = new GetDocumentCount(wfid, DocumentStatus.Deleted);
                cmd = cmdCount.BuildSqlCommand();
                o = Dbsrv.ExecuteScalarCommand(cmd);
                if(o != null)
                    dstatistic.DeletedDocumentCount = o.ToString();


                return dstatistic;
            }
        }

        /// <summary>
        /// Returns one workflow's documents whose row numbers, ordered by CreationTime, fall in an
        /// inclusive range. The number of the first row is raised by one unless it is below 1, in
        /// which case it becomes 1. For example, (0,100) reads rows 1 to 100 and (100,200) reads
        /// rows 101 to 200, so a caller can pass the previous end as the next start.
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments2(string wf, int pagestart, int pageend)
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetDocuments2({0},{1},{2})", wf, pagestart, pageend);

                if(pagestart < 1)
                    pagestart = 1;
                else
                    pagestart++;

                // An end before the adjusted start is raised to it, so the range covers at least
                // one row number.
                if(pageend < pagestart)
                    pageend = pagestart;

                var response = new List<DocumentViewDataRowSource>();

                var stmt = new ReadDocumentDataPartitionally(wf, pagestart.ToString(), pageend.ToString());
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);
                    while(Dbsrv.ReadNext())
                    {
                        var resnode = CreateDocumentViewDataRowSource(Dbsrv);
                        response.Add(resnode);
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    Dbsrv.CloseReader();
                }

                return response;
            }
        }

        /// <summary>
        /// Page-by-page read over the full document query. Every row is read, and only those whose
        /// zero-based position lies in [pagesize*pagenum, pagesize*(pagenum+1)) are kept. For
        /// example, pagenum 2 with the default 5000 keeps positions 10000 to 14999. Calls with an
        /// int second argument bind here; calls with only a workflow bind to the string overload.
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wf, int pagenum, int pagesize = 5000)
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetDocuments({0},{1},{2})", wf, pagenum, pagesize);

                var response = new List<DocumentViewDataRowSource>();

                var stmt = new ReadDocumentData(wf, "");
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);

                    var startPos = pagesize * pagenum;
                    var endPos = pagesize * (pagenum + 1);
                    var currentCount = 0;
                    // The loop continues past the page's end, so the whole result set is read on
                    // every call.
                    while(Dbsrv.ReadNext())
                    {
                        if(currentCount >= startPos && currentCount < endPos)
                        {
                            var resnode = CreateDocumentViewDataRowSource(Dbsrv);
                            response.Add(resnode);
                        }

                        currentCount++;
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    Dbsrv.CloseReader();
                }

                return response;
            }
        }

        /// <summary>
        /// Returns every document of the workflow. The second argument is handed to
        /// ReadDocumentData as its second constructor argument.
        /// </summary>
        public List<DocumentViewDataRowSource> GetDocuments(string wf, string filter = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetDocuments({0},{1})", wf, filter);

                var response = new List<DocumentViewDataRowSource>();

                var stmt = new ReadDocumentData(wf, filter);
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);
                    while(Dbsrv.ReadNext())
                    {
                        var resnode = CreateDocumentViewDataRowSource(Dbsrv);
                        response.Add(resnode);
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    Dbsrv.CloseReader();
                }

                return response;
            }
        }

        /// <summary>
        /// Maps the row the reader is currently on, so it must run only after ReadNext returned
        /// true. The values come from Dbsrv, not from the parameter. The cast of NextStep throws
        /// InvalidCastException unless the value is a boxed int.
        /// </summary>
        private DocumentViewDataRowSource CreateDocumentViewDataRowSource(IDataBaseSource dataBaseSource)
        {
            var resnode = new DocumentViewDataRowSource();
            resnode.DocumentId = Dbsrv.GetFieldValueAsString("Id");
            resnode.DocumentName = Dbsrv.GetFieldValueAsString("Name");
            resnode.ProcessingStep = (int)Dbsrv.GetFieldValue("NextStep");
            resnode.Status = Dbsrv.GetFieldValueAsString("Status");
            resnode.Priority = Dbsrv.GetFieldValueAsString("Prio");
            resnode.InputDate = Dbsrv.GetFieldValueAsString("CreationTime");
            // Combines both type columns as "DocType/DocCustomType".
            resnode.DokumentType = Dbsrv.GetFieldValueAsString("DocType") + "/" + Dbsrv.GetFieldValueAsString("DocCustomType");
            resnode.Profile = Dbsrv.GetFieldValueAsString("AssignedProfileName");
            resnode.DocumentNumber = Dbsrv.GetFieldValueAsString("DocumentNumber");
            resnode.SupplierCreditor = Dbsrv.GetFieldValueAsString("Supplier");
            return resnode;
        }


        /// <summary>
        /// Bulk update through DeleteAllBadDocumentPermanent. The empty default is passed through
        /// unchanged, and a command error propagates to the caller.
        /// </summary>
        public void DocumentActionDeleteAllBadDocumentPermanent(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionDeleteAllBadDocumentPermanent({0})", wfid);

                var stmt = new DeleteAllBadDocumentPermanent(wfid);
                var cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Returns one "StorageLocation;Id" string per row from GetDeletedDocuments. On a read
        /// error it returns the entries collected so far.
        /// </summary>
        public List<string> GetAllDeletedDocuments(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetAllDeletedDocuments({0})", wfid);

                var response = new List<string>();
                var stmt = new GetDeletedDocuments(wfid);
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);
                    while(Dbsrv.ReadNext())
                    {
                        response.Add(Dbsrv.GetFieldValueAsString("StorageLocation") + ";" + Dbsrv.GetFieldValueAsString("Id"));
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    Dbsrv.CloseReader();
                }
                return response;
            }
        }

        /// <summary>
        /// Same shape as GetAllDeletedDocuments, reading rows from GetBadDocuments.
        /// </summary>
        public List<string> GetAllBadDocuments(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("GetAllBadDocuments({0})", wfid);

                var response = new List<string>();
                var stmt = new GetBadDocuments(wfid);
                SqlCommand cmd = stmt.BuildSqlCommand();
                try
                {
                    Dbsrv.OpenReader(cmd);
                    while(Dbsrv.ReadNext())
                    {
                        response.Add(Dbsrv.GetFieldValueAsString("StorageLocation") + ";" + Dbsrv.GetFieldValueAsString("Id"));
                    }
                }
                catch(Exception e)
                {
                    _log.Error(e);
                }
                finally
                {
                    Dbsrv.CloseReader();
                }
                return response;
            }
        }

        /// <summary>
        /// Runs DeleteAllDeletedDocumentPermanent for the given workflow id, or the empty default.
        /// A command error propagates to the caller.
        /// </summary>
        public void DocumentActionDeleteAllDeletedDocumentPermanent(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionDeleteAllDeletedDocumentPermanent({0})", wfid);

                var stmt = new DeleteAllDeletedDocumentPermanent(wfid);
                var cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Sets Error documents back to Ready and unlocked, across all workflows when wfid is
        /// empty.
        /// </summary>
        public void DocumentActionRecoverAllBadDocument(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionRecoverAllBadDocument({0})", wfid);

                var stmt = new RecoverAllBadDocument(wfid);
                var cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Sets documents in Deleted status back to Ready and unlocked, which reverses
        /// DocumentActionDelete.
        /// </summary>
        public void DocumentActionRecoverAllDeletedDocument(string wfid = "")
        {
            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionRecoverAllDeletedDocument({0})", wfid);

                var stmt = new RecoverAllDeletedDocument(wfid);
                var cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Marks the listed documents as Deleted through DeleteDocumentByUser. A null list throws
        /// ArgumentNullException, and an empty list returns before the lock, so
        /// DeleteDocumentByUser never builds an IN clause with no ids.
        /// </summary>
        public void DocumentActionDelete(IList<string> docids)
        {
            if(docids == null)
                throw new ArgumentNullException(nameof(docids));
            if(docids.Count == 0)
                return;

            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionDelete({0})", docids.Count);

                var stmt = new DeleteDocumentByUser(docids);
                var cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }


        /// <summary>
        /// An empty list returns without touching the database. A null list throws
        /// NullReferenceException at Count, because there is no null check here.
        /// </summary>
        public void DocumentActionChangeStatus(IList<string> docids, string status)
        {
            if(docids.Count == 0)
                return;

            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionChangeStatus({0},{1})", docids.Count, status);

                var stmt = new ChangeDocumentStatus(docids, status);
                SqlCommand cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Passes the ids and the lock value to ChangeDocumentLock and runs it as one command.
        /// Empty and null lists behave as in DocumentActionChangeStatus.
        /// </summary>
        public void DocumentActionChangeLock(IList<string> docids, string lockval)
        {
            if(docids.Count == 0)
                return;

            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionChangeLock({0},{1})", docids.Count, lockval);

                var stmt = new ChangeDocumentLock(docids, lockval);
                SqlCommand cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Moves the listed documents to the given step in one command through
        /// ChangeDocumentProcessingStep.
        /// </summary>
        public void DocumentActionChangeProcessingStep(IList<string> docids, int step)
        {
            if(docids.Count == 0)
                return;

            lock(_thisLock)
            {
                if(_log.IsDebugEnabled)
                    _log.DebugFormat("DocumentActionChangeProcessingStep({0},{1})", docids.Count, step);

                var stmt = new ChangeDocumentProcessingStep(docids, step);
                SqlCommand cmd = stmt.BuildSqlCommand();
                Dbsrv.ExecuteCommand(cmd);
            }
        }

        private readonly IDataBaseSource _dbsrv;
        /// <summary>
        /// One lock object per instance, shared by every public method.
        /// </summary>
        private readonly object _thisLock = new object();

        /// <summary>
        /// Static logger shared by all instances. The debug lines are built only when debug logging
        /// is enabled.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ObservationSqlQueries));
    }
}
