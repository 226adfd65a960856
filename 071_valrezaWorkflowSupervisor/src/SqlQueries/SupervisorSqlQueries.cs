/*
 * Provides the supervisor's database access for workflow documents, workstation configuration and
 * workflow storage, on top of one IDataBaseSource. Most methods build a query object, turn it into
 * a SqlCommand and run it through the shared _dbsrv while holding the instance lock _thisLock. The
 * lock keeps one caller's reader on _dbsrv separate from another's. A few write and reset methods
 * instead open their own connection from _dbsrv's connection string and run a provider-adjusted
 * UPDATE. Document locking is a Lock column value: DocumentCanOpen, GetLockValue and the two
 * PickNextDocument methods read it, while SetLockValue, SetStatusAndLockValue, SetNextStep and the
 * reset methods write it. Several methods catch SqlException 1205, pause a random 50 to 149 ms and
 * call themselves again with the same arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Results are not cached in this class. Apart from the static _documentLockRemoved flag, each
    /// call goes back to the database, or in GetAssemblies to the assembly service, so every answer
    /// reflects the state at the moment of the call.
    /// </summary>
    public class SupervisorSqlQueries : ISupervisorSqlQueries
    {
        /// <summary>
        /// _dbsrv runs the query-object commands and also supplies ConnectString for the methods
        /// that open their own connection. It holds the current reader itself, since OpenReader,
        /// ReadNext, GetFieldValueAsString and CloseReader take no reader handle.
        /// </summary>
        private readonly IDataBaseSource _dbsrv;
        /// <summary>
        /// Serializes the calls of one instance so that a reader opened on _dbsrv by one caller is
        /// not advanced or closed by another. Monitor locks are re-entrant, which lets the deadlock
        /// retries that recurse from inside the lock acquire it again on the same thread. Separate
        /// instances each have their own lock object.
        /// </summary>
        private readonly object _thisLock = new object();
        /// <summary>
        /// Per-instance source of the random pause length used by Sleep.
        /// </summary>
        private readonly Random _sleepTimeCreator = new Random();
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupervisorSqlQueries));
        /// <summary>
        /// Static, so it is shared by every instance in the process. Once one ResetDocumentLocks
        /// call succeeds, later unforced calls on any instance return 0 without touching the
        /// database.
        /// </summary>
        private static bool _documentLockRemoved = false;

        public SupervisorSqlQueries(IDataBaseSource dbServerIn)
        {
            // A null source is rejected here, so the methods below can use _dbsrv without their
            // own checks.
            if (dbServerIn == null) throw new ArgumentNullException("dbServerIn");
            _dbsrv = dbServerIn;
            // The connection string is written to the log only when debug logging is on.
            if (_log.IsDebugEnabled) _log.DebugFormat("Using: {0}", dbServerIn.ConnectString);
        }

        /// <summary>
        /// Gets the WorkstationId
        /// </summary>
        /// <param name="stationNameIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="wsIdOut"></param>
        public void GetWorkstationId(string stationNameIn, string moduleIn, out int wsIdOut)
        {
            // wsIdOut starts at -1, and both failure paths below throw. A caller that gets control
            // back normally therefore holds the parsed id.
            wsIdOut = -1;
            lock (_thisLock)
            {
                GetWorkstationIdByName readStatementSqlParamQuery =
                    new GetWorkstationIdByName(stationNameIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();

                object result = _dbsrv.ExecuteScalarCommand(readCommand);
                if (result == null)
                {
                    throw new FormatException("Workstation id is null.");
                }

                // The scalar is converted through ToString and int.TryParse, so a boxed 12 and the
                // text "12" both yield 12. Anything that is not an integer raises FormatException
                // with the value in the message.
                if (!int.TryParse(result.ToString(), out wsIdOut))
                {
                    throw new FormatException("Workstation id has an invalid format: " + result + ".");
                }
            }
        }

        /// <summary>
        /// Configuration for a configuration beloning to workflow
        /// </summary>
        /// <param name="wfid"></param>
        /// <returns></returns>
        public string GetStorage(string wfid)
        {
            lock (_thisLock)
            {
                // The Storage column of the first row returned by ReadWorkflowData for wfid is the
                // result.
                ReadWorkflowData readStatementSqlParamQuery =
                    new ReadWorkflowData(wfid);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                try
                {
                    // Only the first row is used, because the loop returns on its first pass. The
                    // finally block still closes the reader before the value leaves the method.
                    _dbsrv.OpenReader(readCommand);
                    while (_dbsrv.ReadNext())
                    {
                        string storage = _dbsrv.GetFieldValueAsString("Storage");
                        return storage;
                    }
                }
                finally
                {
                    _dbsrv.CloseReader();
                }

                // Reached only when the query returned no rows. Callers get
                // OperationCanceledException rather than null.
                throw new OperationCanceledException("No Workflow Storage Configuration found");
            }
        }

        /// <summary>
        /// Reads the Config for one Workstation
        /// may be:
        /// - Webservice
        ///     with URL
        /// - WinService
        /// - Backgroundprocess
        ///     with path to executable
        /// </summary>
        /// <param name="workStationIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="settingsInOut"></param>
        [Obsolete]
        public void ReadConfig(int workStationIdIn,
            string moduleIn,
            ref Dictionary<string, string> settingsInOut)
        {
            lock (_thisLock)
            {
                // The station id is passed to the query as its decimal text.
                ReadConfigDataForStation readStatementSqlParamQuery =
                    new ReadConfigDataForStation(workStationIdIn.ToString());
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                try
                {
                    _dbsrv.OpenReader(readCommand);
                    while (_dbsrv.ReadNext())
                    {
                        // Column 0 is the key and column 1 the value. A key already in the
                        // dictionary, or repeated in later rows, is overwritten, so the last row
                        // wins; entries the query does not return stay as they were.
                        settingsInOut[_dbsrv.GetFieldValueAsString(0)] = _dbsrv.GetFieldValueAsString(1);
                    }
                }
                finally
                {
                    _dbsrv.CloseReader();
                }
            }
        }

        /// <summary>
        /// Checks, if the document withe the given id is in the database on the given module.
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <returns></returns>
        public bool DocumentExists(string docIdIn, string moduleIn)
        {
            lock (_thisLock)
            {
                int result_ = 0;
                CheckIfDocExists readStatementSqlParamQuery = new CheckIfDocExists(docIdIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object execSc = _dbsrv.ExecuteScalarCommand(readCommand);

                // A scalar whose text does not parse as an integer counts as 0.
                if (!int.TryParse(execSc.ToString(), out result_)) result_ = 0;

                // Only a result of exactly 1 means the document exists. A 0, a 2 or any other
                // number gives false.
                return result_ == 1;
            }
        }

        /// <summary>
        /// Checks, if the document can be saved.
        ///
        /// Return: true if the document is available for saving
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <returns></returns>
        public bool DocumentCanSave(string docIdIn, string moduleIn)
        {
            // Saving is allowed exactly when DocumentExists reports the row; the lock value is not
            // consulted.
            return DocumentExists(docIdIn, moduleIn);
        }


        /// <summary>
        /// Checks, if the document can be opened.
        ///
        /// Return:
        /// OUT curLockValueOut: the current value of the Lock variable
        /// 
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="stepIn"></param>
        /// <param name="statusIn"></param>
        /// <param name="maxLoadedInstancesIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="curLockValueOut"></param>
        /// <returns></returns>
        public bool DocumentCanOpen(string docIdIn,
            int stepIn,
            DocumentStatus statusIn,
            int maxLoadedInstancesIn,
            string moduleIn,
            out int curLockValueOut)
        {
            lock (_thisLock)
            {
                curLockValueOut = -1;
                // Step and status are passed as their numeric text through the "D" format. For
                // example, a status whose underlying value is 2 becomes "2"; maxLoadedInstancesIn
                // is passed as its decimal text.
                CheckCanOpen readStatementSqlParamQuery = new CheckCanOpen(docIdIn,
                    stepIn.ToString("D"),
                    statusIn.ToString("D"),
                    maxLoadedInstancesIn.ToString());
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(readCommand);

                // No scalar means the check matched nothing. This is reported as false with
                // curLockValueOut left at -1, not as an error.
                if (result == null)
                {
                    return false;
                }

                // A scalar that is present but not an integer is treated as an error rather than
                // as a refusal.
                if (!Int32.TryParse(result.ToString(), out curLockValueOut))
                {
                    throw new FormatException("Current lock value has an invalid format: " + result + ".");
                }

                // this will not! update the Lock value
                // result shows only, if at the moment the document would be available
                return curLockValueOut == 0;
            }
        }

        /// <summary>
        /// Checks, if the Documents Lockvalue can be set to 1
        /// 
        /// Do not use if there are no dependencies
        ///</summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="stepOut"></param>
        public void DocumentCanOpenSimple(string docIdIn,
            string moduleIn,
            out int stepOut)
        {
            lock (_thisLock)
            {
                stepOut = -1;
                CheckCanOpenSimple readStatementSqlParamQuery = new CheckCanOpenSimple(docIdIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(readCommand);

                // null and DBNull are told apart. null means no document row came back and raises
                // OperationCanceledException; DBNull means the row exists but its step is empty
                // and raises FormatException.
                if (result == null)
                {
                    throw new OperationCanceledException("Document not found: " + docIdIn);
                }

                if (result == DBNull.Value)
                {
                    throw new FormatException("Document step value is null.");
                }

                // The direct cast needs the scalar to be a boxed Int32. Any other numeric type
                // throws InvalidCastException instead of being converted.
                int nextStep = (int)result;
                stepOut = nextStep;
                // this will not! update the Lock value
                // result shows only, the current step of document, before locking!. to keep actual step of document
            }
        }

        /// <summary>
        /// Checks, if a document can be reopened
        /// 
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="stepIn"></param>
        /// <param name="statusIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="curLockValueOut"></param>
        public void DocumentCanReopen(string docIdIn,
            int stepIn,
            DocumentStatus statusIn,
            string moduleIn,
            out int curLockValueOut)
        {
            lock (_thisLock)
            {
                curLockValueOut = -1;
                // Unlike DocumentCanOpen, the step goes to CheckCanReopen as an int, and only the
                // status is turned into its numeric text.
                CheckCanReopen readStatementSqlParamQuery = new CheckCanReopen(docIdIn,
                    stepIn,
                    statusIn.ToString("D"));
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(readCommand);

                // This method returns no bool, and the caller decides from curLockValueOut. A
                // missing value is therefore an exception here, whereas DocumentCanOpen returns
                // false for it.
                if (result == null)
                {
                    throw new FormatException(String.Format("Current lock value for Document {0} is null.",
                        docIdIn));
                }

                if (!Int32.TryParse(result.ToString(), out curLockValueOut))
                {
                    throw new FormatException("Current lock value has an invalid format: " + result + ".");
                }
            }
        }

        /// <summary>
        /// Sets the fields of one document.
        /// </summary>
        /// <param name="fieldNamesIn"></param>
        /// <param name="fieldValuesIn"></param>
        public void CreateDocument(String[] fieldNamesIn, object[] fieldValuesIn)
        {
            lock (_thisLock)
            {
                // Field names and values are handed unchanged to CreateNewDoc, which builds the
                // statement. There is no deadlock retry on this write.
                CreateNewDoc readStatementSqlParamQuery = new CreateNewDoc(fieldNamesIn, fieldValuesIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                _dbsrv.ExecuteCommand(readCommand);
            }
        }

        /// <summary>
        /// Sets the Status for one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="newStatusIn"></param>
        /// <param name="moduleIn"></param>
        public void SetStatus(string docIdIn, DocumentStatus newStatusIn, string moduleIn)
        {
            // The try encloses the lock, so the lock is already released when the deadlock handler
            // sleeps and retries.
            try
            {
                lock (_thisLock)
                {
                    SetStatus readStatementSqlParamQuery =
                        new SetStatus(docIdIn, newStatusIn.ToString("D"));
                    SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                    _dbsrv.ExecuteCommand(readCommand);
                }
            }
            catch (SqlException e)
            {
                // 1205 is SQL Server's deadlock-victim error. The method pauses and calls itself
                // again with the same arguments; any other SqlException propagates to the caller.
                if (e.Number == 1205)
                {
                    this.Sleep();
                    SetStatus(docIdIn, newStatusIn, moduleIn);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Pauses the calling thread for a random 50 to 149 milliseconds, because the upper bound
        /// of Next is exclusive. Two callers that failed at the same time therefore usually retry
        /// at different moments.
        /// </summary>
        private void Sleep()
        {
            _log.WarnFormat("Sleep because of DB Issue");
            int id = _sleepTimeCreator.Next(50, 150);
            Thread.Sleep(id);
        }

        /// <summary>
        /// Gets the actual of lock value for one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="lockValueOut"></param>
        public void GetLockValue(string docIdIn, string moduleIn, out int lockValueOut)
        {
            lock (_thisLock)
            {
                // The value stays -1 until parsing succeeds. A missing scalar throws with the
                // document id in the message, and a non-integer throws FormatException.
                lockValueOut = -1;
                GetLockRef readStatementSqlParamQuery = new GetLockRef(docIdIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(readCommand);

                if (result == null)
                {
                    throw new FormatException(string.Format("Can not read current lock value for {0} (is null).",
                        docIdIn));
                }

                if (!Int32.TryParse(result.ToString(), out lockValueOut))
                {
                    throw new FormatException("Current lock value has an invalid format: " + result + ".");
                }
            }
        }

        /// <summary>
        /// Gets the maximum prio2 value for a given processing step
        /// </summary>
        /// <param name="processingStep"></param>
        public int GetMaxPrio2(int processingStep)
        {
            try
            {
                // Runs without _thisLock, unlike the other query-object methods. The step is sent
                // as its decimal text.
                GetMaxPrio2 readStatementSqlParamQuery = new GetMaxPrio2(processingStep.ToString());
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(readCommand);
                // The cast requires a boxed Int32. A null scalar or a value of another type throws
                // and is handled by the catch below.
                return (int)result;
            }
            catch (Exception e)
            {
                // Every exception, not only SQL errors, is logged here. The method then falls
                // through to the fallback value, so callers get 100 instead of a failure.
                _log.Error(e);
            }

            return 100;
        }

        /// <summary>
        /// Gets the Prio values
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="prio1"></param>
        /// <param name="prio2"></param>
        public void GetPrioValues(string docIdIn,
            string moduleIn,
            out int prio1,
            out int prio2)
        {
            lock (_thisLock)
            {
                prio1 = -1;
                prio2 = -1;

                // The array is passed by ref, so GetOneRecord can fill it or swap in another
                // reference. The null check after the call covers the latter case.
                object[] resultArray = new object[2];
                GetPrio1AndPrio2 readStatementSqlParamQuery = new GetPrio1AndPrio2(docIdIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                _dbsrv.GetOneRecord(readCommand, ref resultArray);

                if (resultArray == null)
                {
                    throw new ArgumentNullException("Prio values array is empty.");
                }

                // Slot 0 is Prio1 and slot 1 is Prio2, checked in that order. Each must be
                // non-null and parse as an integer: 5 or "5" gives 5, and anything else raises
                // FormatException naming the value.
                if (resultArray[0] == null)
                {
                    throw new FormatException("Prio1 value is null.");
                }

                if (!int.TryParse(resultArray[0].ToString(), out prio1))
                {
                    throw new FormatException("Prio1 value has an invalid format: " + resultArray[0] + ".");
                }

                if (resultArray[1] == null)
                {
                    throw new FormatException("Prio2 value is null.");
                }

                if (!int.TryParse(resultArray[1].ToString(), out prio2))
                {
                    throw new FormatException("Prio2 value has an invalid format: " + resultArray[1] + ".");
                }
            }
        }

        /// <summary>
        /// Sets the
        /// - Lockvalue
        /// for one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="lockValueIn"></param>
        /// <param name="moduleIn"></param>
        public void SetLockValue(string docIdIn, int lockValueIn, string moduleIn)
        {
            // The deadlock handler sits outside the lock, so the lock is released before the pause
            // and the retry.
            try
            {
                lock (_thisLock)
                {
                    // A separate connection is built from _dbsrv's connection string instead of
                    // going through _dbsrv. It is opened inside the using block and closed in the
                    // finally block on every path.
                    var factory = new DBConnectionFactory().Setup(_dbsrv.ConnectString);
                    using (IDBConnection dbco = factory.Create())
                    {
                        try
                        {
                            dbco.Open();

                            string command =
                                "UPDATE Documents SET Lock = @newLock, LastChangeOn = @lastChangeOn WHERE ID = @documentId ";

                            // The statement text goes through Database.AdjustSqlCommandForOracle
                            // with the live connection before the command is built. Each parameter
                            // is then created by Database.GetDbParameter for that same connection.
                            command = Database.AdjustSqlCommandForOracle(command, dbco.Connection);

                            using (IDbCommand cmd = Statics.GetCommand(command, dbco))
                            {
                                DbParameter parameter = Database.GetDbParameter("newLock", lockValueIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                // LastChangeOn gets this process's local time from DateTime.Now,
                                // not the database server's clock.
                                parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                parameter = Database.GetDbParameter("documentId", docIdIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                // ExecuteNonQueryWithRetry runs the update. A SqlException 1205
                                // that still escapes it reaches the outer catch, which re-runs the
                                // whole method on a fresh connection.
                                cmd.ExecuteNonQueryWithRetry();
                            }
                        }
                        finally
                        {
                            dbco.Close();
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                if (e.Number == 1205)
                {
                    this.Sleep();
                    SetLockValue(docIdIn, lockValueIn, moduleIn);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Sets the lockvalue and the status
        /// for 
        /// - one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="newLockValueIn"></param>
        /// <param name="newStatusIn"></param>
        public void SetStatusAndLockValue(string docIdIn,
            int newLockValueIn,
            DocumentStatus newStatusIn)
        {
            // Here the try sits inside the lock, so the deadlock pause and the recursive retry
            // happen while this thread still holds _thisLock. Re-entering the lock on the same
            // thread is allowed.
            lock (_thisLock)
            {
                try
                {
                    var factory = new DBConnectionFactory().Setup(_dbsrv.ConnectString);
                    using (IDBConnection dbco = factory.Create())
                    {
                        try
                        {
                            dbco.Open();

                            string command =
                                @"Update Documents SET Lock = @newLock, Status = @statusIn, LastChangeOn = @lastChangeOn WHERE ID = @documentId ";

                            command = Database.AdjustSqlCommandForOracle(command, dbco.Connection);

                            using (IDbCommand cmd = Statics.GetCommand(command, dbco))
                            {
                                DbParameter parameter = Database.GetDbParameter("newLock", newLockValueIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                // The status is passed as the enum value itself, whereas the
                                // query-object methods pass its numeric text. The conversion is
                                // left to GetDbParameter.
                                parameter = Database.GetDbParameter("statusIn", newStatusIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                parameter = Database.GetDbParameter("documentId", docIdIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                cmd.ExecuteNonQueryWithRetry();
                            }
                        }
                        finally
                        {
                            dbco.Close();
                        }
                    }
                }
                catch (SqlException e)
                {
                    // On a deadlock the method pauses and re-runs with the same arguments, still
                    // inside the lock; any other SqlException is rethrown.
                    if (e.Number == 1205)
                    {
                        this.Sleep();
                        SetStatusAndLockValue(docIdIn, newLockValueIn, newStatusIn);
                    }
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Sets the nextstep
        /// for 
        /// - one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="nextStep"></param>
        public void SetNextStep(string docIdIn,
            int nextStep)
        {
            lock (_thisLock)
            {
                try
                {
                    var factory = new DBConnectionFactory().Setup(_dbsrv.ConnectString);
                    using (IDBConnection dbco = factory.Create())
                    {
                        try
                        {
                            dbco.Open();

                            // Besides the next step, the update writes fixed values Lock = 0 and
                            // Status = 1. The document's lock is therefore cleared by this call
                            // whatever its previous value.
                            string command =
                                @"Update Documents SET Lock = 0, Status = 1, NextStep = @nextStep, LastChangeOn = @lastChangeOn WHERE ID = @documentId ";

                            command = Database.AdjustSqlCommandForOracle(command, dbco.Connection);

                            using (IDbCommand cmd = Statics.GetCommand(command, dbco))
                            {
                                DbParameter parameter = Database.GetDbParameter("nextStep", nextStep, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                parameter = Database.GetDbParameter("documentId", docIdIn, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                cmd.ExecuteNonQueryWithRetry();
                            }
                        }
                        finally
                        {
                            dbco.Close();
                        }
                    }
                }
                catch (SqlException e)
                {
                    // Same in-lock deadlock retry as SetStatusAndLockValue.
                    if (e.Number == 1205)
                    {
                        this.Sleep();
                        SetNextStep(docIdIn, nextStep);
                    }
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Sets the lockvalue, status and processing step
        /// for 
        /// - one document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="newLockValueIn"></param>
        /// <param name="newStatusIn"></param>
        /// <param name="newProcessingStepIn"></param>
        /// <param name="moduleIn"></param>
        public void SetAllDispatcherValues(string docIdIn,
            int newLockValueIn,
            DocumentStatus newStatusIn,
            int newProcessingStepIn,
            string moduleIn)
        {
            lock (_thisLock)
            {
                // All three values go into one command built by SetLockvalueStatusAndNextstep,
                // with the status as numeric text. There is no deadlock retry, so a SqlException
                // reaches the caller.
                SetLockvalueStatusAndNextstep cmdStatementSqlParamQuery = new SetLockvalueStatusAndNextstep(docIdIn, newLockValueIn, newStatusIn.ToString("D"), newProcessingStepIn);
                SqlCommand command = cmdStatementSqlParamQuery.BuildSqlCommand();
                _dbsrv.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Sets the lockvalue, status and processing step
        /// for 
        /// - one document
        ///  and the PrioValues
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="newLockValueIn"></param>
        /// <param name="newStatusIn"></param>
        /// <param name="newProcessingStepIn"></param>
        /// <param name="prio1In"></param>
        /// <param name="prio2In"></param>
        /// <param name="moduleIn"></param>
        public void SetAllDispatcherValuesAndPrios(string docIdIn,
            int newLockValueIn,
            DocumentStatus newStatusIn,
            int newProcessingStepIn,
            int prio1In,
            int prio2In,
            string moduleIn)
        {
            lock (_thisLock)
            {
                // Works like SetAllDispatcherValues, with both priority values added to the same
                // single command.
                SetDispatcherValueAndPrio cmdStatementSqlParamQuery = new SetDispatcherValueAndPrio(docIdIn, newLockValueIn, newStatusIn.ToString("D"), newProcessingStepIn, prio1In, prio2In);
                SqlCommand command = cmdStatementSqlParamQuery.BuildSqlCommand();
                _dbsrv.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Gets the next
        /// - docid
        /// - lockvalue
        /// for a given step
        /// </summary>
        /// <param name="moduleIn"></param>
        /// <param name="newDocIdOut"></param>
        /// <param name="curLockValueOut"></param>
        /// <returns></returns>
        public bool PickNextDocument2(
                        string moduleIn,
                        List<int> clientIds,
                        string sqlFilter,
                        out Guid newDocIdOut,
                        out int curLockValueOut,
                        out int stepOut)
        {
            lock (_thisLock)
            {
                // Initial outputs are -1 for the lock value and step and Guid.Empty for the id.
                curLockValueOut = -1;
                newDocIdOut = Guid.Empty;
                stepOut = -1;

                // The first step counts candidates. A null or non-integer count raises
                // FormatException, and a count of 0 raises OperationCanceledException, so this
                // method throws rather than returning false when nothing is waiting.
                PickNextDocCountSimple pickNextDocCount = new PickNextDocCountSimple();
                SqlCommand command = pickNextDocCount.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(command);

                if (result == null)
                {
                    throw new FormatException("Document counter is null.");
                }

                var _selectCnt = 0;

                if (!Int32.TryParse(result.ToString(), out _selectCnt))
                {
                    throw new FormatException("Document counter has an invalid format: " + result + ".");
                }

                if (_selectCnt == 0)
                {
                    throw new OperationCanceledException("No documents found!");
                }

                //
                // Setting Lock while selecting document asap
                //
                PickNextDocSimple pickNextDoc = new PickNextDocSimple();
                command = pickNextDoc.BuildSqlCommand();
                // The second step reads one record of three slots: slot 0 holds the document id,
                // slot 1 its lock value and slot 2 its step.
                object[] resultArray = new object[3];
                _dbsrv.GetOneRecord(command, ref resultArray);

                if (resultArray[0] == null)
                {
                    throw new FormatException("Document id from the database is null.");
                }

                if (resultArray[1] == null)
                {
                    throw new FormatException("Document lock value is null.");
                }

                // The id is parsed from its text, so any value whose ToString is a GUID is
                // accepted; anything else throws FormatException.
                string newDocId = resultArray[0].ToString();
                Guid newDguid;
                if (!Guid.TryParse(newDocId, out newDguid))
                {
                    throw new FormatException("Document id from the database has an incorrect format: " + newDocId + ".");
                }

                newDocIdOut = newDguid;

                //
                string curLockValue = resultArray[1].ToString();
                int cv = -1;
                if (!int.TryParse(curLockValue, out cv))
                {
                    throw new FormatException("Document lock value has an incorrect format: " + curLockValue + ".");
                }

                // The result is true when the lock value read is 0. PickNextDocument uses the
                // opposite convention and returns true for 1.
                curLockValueOut = cv;

                // The step is cast directly, so slot 2 must hold a non-null boxed Int32.
                int step = (int)resultArray[2];
                stepOut = step;

                //
                return curLockValueOut == 0;
            }
        }


        /// <summary>
        /// Picks the next doc for a workstation
        ///
        /// - selects document
        /// - sets Lock
        ///
        /// (- it does not set the dispatchervalue or the new status or the new time,
        ///    therefore the document will be processed again if the connection to the workstation can not be established)
        /// </summary>
        /// <param name="workflowIn"></param>
        /// <param name="processingStepIn"></param>
        /// <param name="statusIn"></param>
        /// <param name="profileNameIn"></param>
        /// <param name="maxLoadedInstancesIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="clientIdFilter"></param>
        /// <param name="userFilter"></param>
        /// <param name="stationId"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="newDocIdOut"></param>
        /// <param name="curLockValueOut"></param>
        /// <param name="sqlOrder"></param>
        /// <param name="orderByExportCheckTimestampOnly"></param>
        /// <param name="lastCheck">last check time of the workstattions view database table records</param>
        /// 
        public bool PickNextDocument(string workflowIn,
            int processingStepIn,
            List<DocumentStatus> statusIn,
            string profileNameIn,
            int maxLoadedInstancesIn,
            string moduleIn,
            List<int> clientIdFilter,
            List<string> userFilter,
            Guid stationId,
            string sqlFilter,
            out Guid newDocIdOut,
            out int curLockValueOut,
            string sqlOrder,
            DateTime lastCheck,
            bool orderByExportCheckTimestampOnly = false)
        {
            lock (_thisLock)
            {
                curLockValueOut = -1;
                newDocIdOut = Guid.Empty;
                // The count-and-lock command is built from all filters, including userFilter and
                // sqlOrder, and runs before the select. PickNextDoc below is built from the same
                // values except userFilter and sqlOrder.
                PickNextDocCountAndSetLock pickNextDocCount = new PickNextDocCountAndSetLock(workflowIn, profileNameIn, processingStepIn, statusIn, maxLoadedInstancesIn, clientIdFilter, userFilter, stationId, sqlFilter, sqlOrder, orderByExportCheckTimestampOnly, lastCheck);
                SqlCommand command = pickNextDocCount.BuildSqlCommand();
                object result = _dbsrv.ExecuteScalarCommand(command);
                PickNextDoc cmdStatementSqlParamQuery = new PickNextDoc(workflowIn, profileNameIn, processingStepIn, statusIn, maxLoadedInstancesIn, clientIdFilter, sqlFilter, stationId, orderByExportCheckTimestampOnly, lastCheck);
                SqlCommand commandWithLock = cmdStatementSqlParamQuery.BuildSqlCommand();

                // The command text is echoed to the console only when all three conditions hold:
                // an interactive session, DebugTools.IsDeveloperPC(null) and an attached debugger.
                if (Environment.UserInteractive && DebugTools.IsDeveloperPC(null) && Debugger.IsAttached)
                {
                    Console.WriteLine(string.Format("Run '{0}' on '{1}' {2}", commandWithLock, command.Connection.ConnectionString, DebugCTTools.GetStackTraceTree(3, 1)));
                }

                // Two slots: the picked document's id and its lock value.
                object[] resultArray = new object[2];
                _dbsrv.GetOneRecord(commandWithLock, ref resultArray);

                // A missing id or lock value means no document was picked. The method returns
                // false with newDocIdOut still Guid.Empty and curLockValueOut still -1, without
                // throwing.
                if (resultArray[0] == null)
                {
                    return false;
                }

                if (resultArray[1] == null)
                {
                    return false;
                }

                string newDocId = resultArray[0].ToString();
                Guid newDguid;
                if (!Guid.TryParse(newDocId, out newDguid))
                {
                    throw new FormatException("Document id from the database has an incorrect format: " + newDocId + ".");
                }

                newDocIdOut = newDguid;

                //
                string curLockValue = resultArray[1].ToString();
                int cv = -1;
                if (!int.TryParse(curLockValue, out cv))
                {
                    throw new FormatException("Document lock value has an incorrect format: " + curLockValue + ".");
                }

                // The result is true only when the lock read back is 1. For example, a row
                // returned with Lock 0 yields false together with its id.
                curLockValueOut = cv;

                //
                return curLockValueOut == 1;
            }
        }

        /// <summary>
        /// Reads the field values for one document
        /// </summary>
        /// <param name="fieldNamesIn"></param>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        /// <param name="fieldValuesOut"></param>
        public void ReadDocument(List<string> fieldNamesIn,
            string docIdIn,
            string moduleIn,
            out List<object> fieldValuesOut)
        {
            // fieldValuesOut is null until a record has been read and copied.
            fieldValuesOut = null;
            try
            {
                lock (_thisLock)
                {
                    // The buffer has one slot per requested field name, and GetOneRecord fills it
                    // through the ref parameter.
                    object[] resObject = new object[fieldNamesIn.Count];
                    ReadDoc readStatementSqlParamQuery = new ReadDoc(docIdIn, fieldNamesIn.ToArray());
                    SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                    _dbsrv.GetOneRecord(readCommand, ref resObject);

                    #region Ergebnisauswertung

                    #region Original: Fehlermeldung, wenn Werte nicht umgewandelt werden kann (z.b. null-werte waren NICHT is DB vorhanden)

                    try
                    {
                        // Values, including null or DBNull, are copied into the list in slot order
                        // exactly as read; nothing is converted here.
                        fieldValuesOut = new List<object>(resObject.Length);
                        for (int j = 0; j < resObject.Length; j++)
                            fieldValuesOut.Add(resObject[j]);
                    }
                    catch (Exception e)
                    {
                        throw new FormatException("Field value(s) can not be converted in string(s): " + e.Message);
                    }

                    #endregion Original: Fehlermeldung, wenn Werte nicht umgewandelt werden kann (z.b. null-werte waren NICHT is DB vorhanden)

                    #endregion Ergebnisauswertung
                }
            }
            catch (SqlException e)
            {
                // The deadlock retry runs outside the lock. The recursive call assigns
                // fieldValuesOut again from a fresh read.
                if (e.Number == 1205)
                {
                    this.Sleep();
                    ReadDocument(fieldNamesIn, docIdIn, moduleIn, out fieldValuesOut);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Writes the given fields of one document through SaveDocChanges under _thisLock. A
        /// deadlock or other SQL error is not retried here.
        /// </summary>
        public void SaveDocument(string[] fieldNamesIn, object[] fieldValuesIn, string docIdIn)
        {
            lock (_thisLock)
            {
                SaveDocChanges readStatementSqlParamQuery = new SaveDocChanges(docIdIn, fieldNamesIn, fieldValuesIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                _dbsrv.ExecuteCommand(readCommand);
            }
        }

        /// <summary>
        /// deletes a given document
        /// </summary>
        /// <param name="docIdIn"></param>
        /// <param name="moduleIn"></param>
        public void DeleteDocument(string docIdIn, string moduleIn)
        {
            lock (_thisLock)
            {
                // No existence check or retry is done, and the value returned by ExecuteCommand is
                // not used.
                DeleteDoc readStatementSqlParamQuery = new DeleteDoc(docIdIn);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                this._dbsrv.ExecuteCommand(readCommand);
            }
        }

        /// <summary>
        /// getting Documents who are in progress from start.
        /// And return count of those documents
        /// </summary>
        /// <param name="currentStep"></param>
        /// <returns></returns>
        public int GetDocumentsInProgress(int currentStep)
        {
            try
            {
                lock (_thisLock)
                {
                    int cnt = 0;

                    // The SQL is built with string.Format, but currentStep is an int, so only its
                    // decimal digits are inserted. WITH (NOLOCK) reads without shared locks and
                    // can therefore see uncommitted rows.
                    SqlCommand readCommand = new SqlCommand(string.Format(
                        @" SELECT Id, Name, Status, NextStep FROM Documents d WITH (NOLOCK) WHERE d.Status = 4 AND d.NextStep = {0}", currentStep));
                    _dbsrv.OpenReader(readCommand);

                    // Each matching row is logged at warning level with its Id, Name, Status and
                    // NextStep, then counted. For example, three matching rows give three log
                    // entries and a return value of 3.
                    while (_dbsrv.ReadNext())
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat("Id: {0} ", _dbsrv.GetFieldValueAsString("Id"));
                        sb.AppendFormat("Name: {0} ", _dbsrv.GetFieldValueAsString("Name"));
                        sb.AppendFormat("Status: {0} ", _dbsrv.GetFieldValueAsString("Status"));
                        sb.AppendFormat("NextStep: {0} ", _dbsrv.GetFieldValueAsString("NextStep"));
                        _log.Warn(sb.ToString());

                        cnt++;
                    }

                    // The reader is closed before the count is returned.
                    _dbsrv.CloseReader();

                    return cnt;
                }
            }
            catch (SqlException e)
            {
                // On a deadlock the method pauses and counts again from scratch, so rows logged
                // before the failure are logged a second time.
                if (e.Number == 1205)
                {
                    this.Sleep();
                    return GetDocumentsInProgress(currentStep);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// One (rather manual) method to reset all the document that
        /// were e.g. force-closed in Completion, i.e. statuss != processed
        /// </summary>
        /// <param name="identityDescriptor"></param>
        /// <returns></returns>
        public int ResetInProcessingDocuments(WorkstationConfigData identityDescriptor)
        {
            lock (_thisLock)
            {
                // A null ServiceName is treated as empty, which fails the check below and yields
                // -1.
                string str = identityDescriptor.ServiceName ?? "";

                // The check is case-insensitive through ToUpper. A name like "WorkflowSupervisor"
                // becomes "WORKFLOWSUPERVISOR" and contains SUPER, so the reset runs; any other
                // caller gets -1 and nothing changes.
                if (str.ToUpper().Contains("SUPER"))
                {
                    string stmt =
@"UPDATE Documents SET Lock = 0, Status = 1, ResetCounter = 0 WHERE Status = 4 AND Workflow = @workflowId AND NextStep = @processingStep";

                    SqlCommand readCommand = new SqlCommand(stmt);
                    // A null WorkflowId is sent as DBNull. Under the default ANSI_NULLS setting,
                    // Workflow = NULL is never true, so the update then matches no rows.
                    readCommand.Parameters.Add(new SqlParameter { Value = (object)identityDescriptor.WorkflowId ?? DBNull.Value, ParameterName = "@workflowId" });
                    readCommand.Parameters.Add(new SqlParameter { Value = identityDescriptor.ProcessingStep, ParameterName = "@processingStep" });
                    readCommand.CommandTimeout = 60;
                    // Only this branch touches the database, and the method returns whatever
                    // ExecuteCommand reports for the update.
                    int res = _dbsrv.ExecuteCommand(readCommand);
                    return res;
                }

                return -1;
            }
        }

        /// <summary>
        /// Resets all locks on the Document Table
        /// </summary>
        /// <returns>The number of rows affected</returns>
        public int ResetDocumentLocks(bool force = false)
        {
            // The static flag is checked before _thisLock is taken, and force = true bypasses it.
            if (_documentLockRemoved && !force) return 0;

            try
            {
                lock (_thisLock)
                {
                    var factory = new DBConnectionFactory().Setup(_dbsrv.ConnectString);
                    using (IDBConnection dbco = factory.Create())
                    {
                        try
                        {
                            dbco.Open();

                            // Clears every row with Lock = 1 in the whole table, whatever its
                            // workflow or step, and zeroes ResetCounter on those rows.
                            string command =
                                "UPDATE Documents SET Lock = 0, ResetCounter = 0 WHERE Lock = 1";

                            command = Database.AdjustSqlCommandForOracle(command, dbco.Connection);

                            using (IDbCommand cmd = Statics.GetCommand(command, dbco))
                            {
                                int result = cmd.ExecuteNonQueryWithRetry();
                                if (result > 0)
                                {
                                    _log.WarnFormat("Es wurden {0} Dokumente wieder freigegeben!", result);
                                }

                                // The flag is set after any successful update, even one that
                                // changed 0 rows. An empty reset therefore also suppresses later
                                // unforced calls.
                                _documentLockRemoved = true;

                                return result;
                            }
                        }
                        finally
                        {
                            dbco.Close();
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                if (e.Number == 1205)
                {
                    this.Sleep();
                    // The retry passes force along, so a forced call stays forced after a
                    // deadlock.
                    return ResetDocumentLocks(force);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// One (rather manual) method to reset all the document that
        /// were e.g. force-closed in Completion, i.e. statuss != processed
        /// but only if it's older than the provided date
        /// </summary>
        /// <param name="date"></param>
        /// <param name="withOutCompletion"></param>
        /// <returns></returns>
        public int ResetInProcessingDocumentsByDateTime(DateTime date, bool withOutCompletion = true)
        {
            try
            {
                lock (_thisLock)
                {
                    var factory = new DBConnectionFactory().Setup(_dbsrv.ConnectString);
                    using (IDBConnection dbco = factory.Create())
                    {
                        try
                        {
                            dbco.Open();

                            // Two kinds of rows last changed before @minDate qualify: Status 4
                            // with ResetCounter at most 10 or NULL, and Status 1 still holding
                            // Lock = 1. Prio1 rises by one per reset, so 99 becomes 100, 100
                            // becomes 101 and anything above 100 goes back to 100. Prio2 behaves
                            // the same around 10000. A NULL ResetCounter stays NULL after +1 in
                            // SQL.
                            string command = "UPDATE Documents SET Lock = 0, Status = 1, " +
                                             "Prio1 = CASE WHEN Prio1 > 100 THEN 100 ELSE Prio1+1 END, " +
                                             "Prio2 = CASE WHEN Prio2 > 10000 THEN 10000 ELSE Prio2+1 END, " +
                                             "LastChangeOn = GETDATE(), LastResetOn = GETDATE(), ResetCounter=ResetCounter+1 " +
                                             "WHERE ((Status = 4 AND LastChangeOn < @minDate AND (ResetCounter <= 10 OR ResetCounter IS NULL)) OR (Status = 1 AND LastChangeOn < @minDate AND Lock = 1))";

                            // The added condition follows the fully parenthesized OR, so it limits
                            // both kinds of rows. When withOutCompletion is true, no row with
                            // NextStep 5 is reset.
                            if (withOutCompletion)
                            {
                                command += " AND NextStep <> 5";
                            }

                            command = Database.AdjustSqlCommandForOracle(command, dbco.Connection);

                            using (IDbCommand cmd = Statics.GetCommand(command, dbco))
                            {
                                // @minDate is the caller's DateTime. It is compared with
                                // LastChangeOn values that this method writes with the server's
                                // GETDATE(), while the other setters write DateTime.Now of their
                                // own process.
                                DbParameter parameter = Database.GetDbParameter("minDate", date, dbco.Connection);
                                cmd.Parameters.Add(parameter);

                                int result = cmd.ExecuteNonQueryWithRetry();
                                if (result > 0)
                                {
                                    _log.WarnFormat("Es wurden {0} Dokumente wieder aktiviert!", result);
                                }

                                return result;
                            }
                        }
                        finally
                        {
                            dbco.Close();
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                // On a deadlock the method pauses and retries with the same arguments. Unlike the
                // other methods here, any other SqlException is logged and 0 is returned instead
                // of being rethrown.
                if (e.Number == 1205)
                {
                    this.Sleep();
                    return ResetInProcessingDocumentsByDateTime(date, withOutCompletion);
                }

                _log.Error(e);
                return 0;
            }
        }

        public void UpdateDocument(string[] fieldNamesIn, object[] fieldValuesIn, string docIdIn)
        {
            this.SaveDocument(fieldNamesIn, fieldValuesIn, docIdIn);
        }

        public WorkflowFullConfigData GetWorkflowConfigData(string wfid)
        {
            lock (_thisLock)
            {
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("GetWorkflowConfigData({0})", wfid);

                // Builds the workflow's station list grouped by ProcessingStep. Each row from
                // ReadWorkstationData becomes one WorkstationConfigData appended to the list for
                // its step, so two stations on step 3 end up in one list under key 3.
                WorkflowFullConfigData res = new WorkflowFullConfigData();
                Dictionary<int, List<WorkstationConfigData>> processingConfigAll = new Dictionary<int, List<WorkstationConfigData>>();
                ReadWorkstationData readStatementSqlParamQuery = new ReadWorkstationData(wfid);
                SqlCommand readCommand = readStatementSqlParamQuery.BuildSqlCommand();
                try
                {
                    this._dbsrv.OpenReader(readCommand);
                    while (_dbsrv.ReadNext())
                    {
                        WorkstationConfigData config = new WorkstationConfigData();
                        config.Id = this._dbsrv.GetFieldValueAsString("Id");
                        config.Name = this._dbsrv.GetFieldValueAsString("Name");
                        // ProcessingStep is cast directly and must be a boxed Int32, while the
                        // other columns are read as strings.
                        config.ProcessingStep = (int)this._dbsrv.GetFieldValue("ProcessingStep");
                        config.Description = _dbsrv.GetFieldValueAsString("Description");
                        config.WorkflowId = this._dbsrv.GetFieldValueAsString("WorkflowId");
                        config.Computer = this._dbsrv.GetFieldValueAsString("ComputerName");
                        config.Url = this._dbsrv.GetFieldValueAsString("Url");
                        config.Connection = this._dbsrv.GetFieldValueAsString("Connection");
                        config.ServiceName = this._dbsrv.GetFieldValueAsString("ServiceName");
                        config.StationType = this._dbsrv.GetFieldValueAsString("StationType");

                        // Enum.Parse throws on a name StationType2 does not define. The catch
                        // below then logs it and passes it on to the caller.
                        config.Type = (StationType2)Enum.Parse(typeof(StationType2), this._dbsrv.GetFieldValueAsString("Type"));

                        config.RoutingConfig = this._dbsrv.GetFieldValueAsString("RoutingConfig");
                        config.CustomRouting = this._dbsrv.GetFieldValueAsString("CustomRouting");

                        // The list for a step is created with its first station, and stations keep
                        // the query's row order within each list.
                        if (!processingConfigAll.ContainsKey(config.ProcessingStep))
                        {
                            processingConfigAll.Add(config.ProcessingStep, new List<WorkstationConfigData>());
                        }

                        processingConfigAll[config.ProcessingStep].Add(config);
                    }
                }
                catch (Exception e)
                {
                    // Read errors are logged and passed on to the caller.
                    _log.Error(e);
                    throw;
                }
                finally
                {
                    // The reader is closed both on success and on the rethrow path.
                    this._dbsrv.CloseReader();
                }

                // With no rows, the result still carries the id and an empty dictionary rather
                // than null.
                res.Id = wfid;
                res.ProcessingConfigDataByStep = processingConfigAll;

                return res;
            }
        }

        /// <summary>
        /// Returns all known assemblies in an list
        /// </summary>
        public List<string> GetAssemblies()
        {
            lock (_thisLock)
            {
                // The assembly service is resolved from the Ninject kernel on each call. The
                // database source is not used, but the call still runs under _thisLock.
                var svc = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                var all = svc.GetAllAssemblyObjects();
                // Only the FullName of each assembly object is returned, in the order the service
                // supplies them.
                return all.Select(c => c.FullName).ToList();
            }
        }

        public int GetProcessingStep4StationType(WorkstationConfigData identityDescIn, StationType2 targetStation)
        {
            // Re-reads the whole workflow configuration on every call, taking _thisLock inside
            // GetWorkflowConfigData. It returns the step of the first station whose Type matches,
            // in the dictionary's enumeration order, and -1 when no station matches.
            WorkflowFullConfigData wfData = this.GetWorkflowConfigData(identityDescIn.WorkflowId);

            foreach (var stationsWithSameStep in wfData.ProcessingConfigDataByStep.Values)
            {
                foreach (var ws in stationsWithSameStep)
                {
                    // All stations in one list share the same ProcessingStep, so the first Type
                    // match settles the answer.
                    if (ws.Type == targetStation)
                    {
                        int processingStep = ws.ProcessingStep;
                        return processingStep;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// prueft ob document geöffnet werden darf (wen monitoring für das dokument aktiv ist und user im documentmonitor abbricht)
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="currentStep"></param>
        /// <param name="stepOfExportStation"></param>
        /// <returns></returns>
        public bool DocumentCanOpenForDocumentMonitorChange(string documentId, int currentStep, int stepOfExportStation)
        {
            lock (_thisLock)
            {
                // The document is counted when either branch holds: NextStep at or after
                // currentStep with Lock 0 and a Status other than 4, or NextStep equal to the
                // export step with Lock 1 and Status 5. For example, NextStep 3, currentStep 2,
                // Lock 0 and Status 1 match the first branch.
                SqlCommand command = new SqlCommand("SELECT Count(*) FROM Documents WITH (NOLOCK) WHERE id = @documentId and ((NextStep >= @currentStep and Lock = 0 and Status <> 4) or (NextStep = @stepExport and Lock = 1 and Status = 5 ))");
                command.Parameters.Add(new SqlParameter { Value = documentId, ParameterName = "@documentId" });
                command.Parameters.Add(new SqlParameter { Value = currentStep, ParameterName = "@currentStep" });
                command.Parameters.Add(new SqlParameter { Value = stepOfExportStation, ParameterName = "@stepExport"});
                object result = _dbsrv.ExecuteScalarCommand(command);

                // A null scalar gives false rather than an error.
                if (result == null)
                {
                    return false;
                }

                int resultInt;
                if (!Int32.TryParse(result.ToString(), out resultInt))
                {
                    throw new FormatException("Current query value has an invalid format: " + result + ".");
                }

                // Any positive count means the document may be opened.
                return resultInt > 0;
            }
        }
    }
}
