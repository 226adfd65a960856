/*
 * Reads and writes the tables a health monitor works from: active workstation rows, documents and
 * their status, retry and error-report stamps, workflow storage paths and per-type health-check
 * timestamps. Most public methods follow one pattern. They build a SQL string, pass it through
 * Database.AdjustSqlCommandForOracle for the current connection, create the command with
 * Statics.GetCommand, bind values made by Database.GetDbParameter and run it through
 * IDbCommandRetryHelper. Document queries share one column list and the mapper
 * HealthMonitorDocumentsFromReader, while workstation queries share GetWorkstations and
 * CreateFromReader. The class keeps no state of its own beyond the static logger, and its try
 * blocks log each exception and rethrow it with its stack trace intact.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;

namespace valreza.Learning.Data.Repositories.HealthMonitor
{
    /// <summary>
    /// Repository over the WorkstationsActive, Documents, Workflows and HealthChecks tables; each
    /// catch block logs through _log and then uses a bare throw, so callers still see the original
    /// exception type and stack.
    /// </summary>
    public class HealthMonitorRepository : RepositoryBase, IHealthMonitorRepository
    {
        /// <summary>
        /// One logger shared by all instances, used for errors, warnings about missing health-check
        /// rows and the info line written by RetryDocument.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(HealthMonitorRepository));

        /// <summary>
        /// The unit of work goes straight to RepositoryBase; this constructor adds no setup of its
        /// own.
        /// </summary>
        public HealthMonitorRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Adds a new row and writes the generated key back into station.Id; a null station, or one
        /// whose Id is already positive, is rejected with ArgumentNullException before any SQL
        /// runs.
        /// </summary>
        public void Insert(ActiveWorkstation station)
        {
            if (station == null || station.Id > 0)
            {
                throw new ArgumentNullException("station");
            }

            string cmd =
             "INSERT INTO WorkstationsActive(WorkstationId, ProcessingStep, InternalId, ComputerName, LastChangeOn)" +
             "VALUES (@WorkstationIdx,@ProcessingStep,@InternalIdx,@ComputerNamex,@LastChangeOnx)";

            // scope_identity() returns the identity created by the INSERT in this same batch, so
            // ExecuteScalar can hand back the new Id.
            cmd += ";SELECT scope_identity();";
            cmd = Database.AdjustSqlCommandForOracle(cmd, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCommand = Statics.GetCommand(cmd, DBConnection))
                {
                    FillActiveWorkstationParameters(station, sqlCommand);

                    // When the helper returns an output parameter, the key is read from that
                    // parameter after a non-query; when it returns null, the key comes from the
                    // scalar result of the appended SELECT.
                    DbParameter outputParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    int id;
                    if (outputParam != null)
                    {
                        sqlCommand.Parameters.Add(outputParam);
                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCommand);
                        // Convert.ToInt32 accepts the numeric type the provider returns, for
                        // example a decimal 15 from scope_identity becomes 15.
                        id = Convert.ToInt32(outputParam.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(IDbCommandRetryHelper.ExecuteScalarWithRetry(sqlCommand));
                    }
                    // Id is set only after the statement succeeded, so on failure the station
                    // keeps its old Id of zero or less.
                    station.Id = id;
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

        }

        /// <summary>
        /// Removes every WorkstationsActive row with no filter, leaving the table empty for the
        /// next round of Insert calls.
        /// </summary>
        public void ResetAllActiveWorkstations()
        {
            try
            {
                string cmd = "DELETE FROM WorkstationsActive;";
                cmd = Database.AdjustSqlCommandForOracle(cmd, DBConnection.Connection);
                using (IDbCommand sqlCommand = Statics.GetCommand(cmd, DBConnection))
                {

                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCommand);

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Runs the SQL Server system procedure sp_spaceused and returns a flat list that
        /// alternates name and size, for example ["Learning", "250.00 MB"] for one row.
        /// </summary>
        public List<string> GetSizeOfDatabase()
        {
            List<string> returnValue = new List<string>();
            try
            {
                string cmd = "sp_spaceused";
                cmd = Database.AdjustSqlCommandForOracle(cmd, DBConnection.Connection);
                using (IDbCommand sqlCommand = Statics.GetCommand(cmd, DBConnection))
                {

                    // Only the first result set of sp_spaceused is read; later result sets are
                    // left unread when the reader is disposed.
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCommand))
                    {
                        while (reader.Read())
                        {
                            returnValue.Add(reader["database_name"].ToString());
                            returnValue.Add(reader["database_size"].ToString());
                        }
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes by station.Id alone; a station whose Id matches no row deletes nothing and
        /// raises no error.
        /// </summary>
        public void Delete(ActiveWorkstation station)
        {
            try
            {
                string cmd = "DELETE FROM WorkstationsActive WHERE Id=@idx;";
                cmd = Database.AdjustSqlCommandForOracle(cmd, DBConnection.Connection);
                using (IDbCommand sqlCommand = Statics.GetCommand(cmd, DBConnection))
                {

                    DbParameter dbParam = Database.GetDbParameter("idx", station.Id, DBConnection.Connection);
                    sqlCommand.Parameters.Add(dbParam);

                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCommand);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Rewrites every column of the row identified by station.Id from the current object, using
        /// the same parameter names as Insert.
        /// </summary>
        public void Update(ActiveWorkstation station)
        {

            string strCommand =
              "UPDATE WorkstationsActive SET WorkstationId=@WorkstationIdx, ProcessingStep=@ProcessingStep, InternalId=@InternalIdx ,ComputerName=@ComputerNamex ,LastChangeOn=@LastChangeOnx where Id = @idx";
            strCommand = Database.AdjustSqlCommandForOracle(strCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCommand = Statics.GetCommand(strCommand, DBConnection))
                {
                    FillActiveWorkstationParameters(station, sqlCommand);

                    // The key parameter is added after the shared ones, so
                    // FillActiveWorkstationParameters stays usable for both INSERT and UPDATE.
                    DbParameter dbParam2 = Database.GetDbParameter("idx", station.Id, DBConnection.Connection);
                    sqlCommand.Parameters.Add(dbParam2);

                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCommand);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Binds the five value parameters that the INSERT and UPDATE texts expect; the names used
        /// here must stay in step with the placeholders in those SQL strings.
        /// </summary>
        private void FillActiveWorkstationParameters(ActiveWorkstation activeWorkstation, IDbCommand cmd)
        {

            int workstationId = activeWorkstation.WorkstationId;
            DbParameter dbParameter = Database.GetDbParameter("WorkstationIdx", workstationId, DBConnection.Connection);
            cmd.Parameters.Add(dbParameter);

            // An InternalId of zero or below is stored as NULL instead of 0, so the column holds
            // either a positive id or nothing.
            if (activeWorkstation.InternalId > 0)
            {
                dbParameter = Database.GetDbParameter("InternalIdx", activeWorkstation.InternalId, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }
            else
            {
                dbParameter = Database.GetDbParameter("InternalIdx", System.DBNull.Value, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }

            // ProcessingStep follows the same rule: 0 or a negative step becomes NULL.
            if (activeWorkstation.ProcessingStep > 0)
            {
                dbParameter = Database.GetDbParameter("ProcessingStep", activeWorkstation.ProcessingStep, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }
            else
            {
                dbParameter = Database.GetDbParameter("ProcessingStep", System.DBNull.Value, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }

            // Null, empty or whitespace-only computer names are all stored as NULL, for example "
            // " becomes NULL.
            if (!string.IsNullOrWhiteSpace(activeWorkstation.ComputerName))
            {
                dbParameter = Database.GetDbParameter("ComputerNamex", activeWorkstation.ComputerName, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }
            else
            {
                dbParameter = Database.GetDbParameter("ComputerNamex", System.DBNull.Value, DBConnection.Connection);
                cmd.Parameters.Add(dbParameter);
            }

            // LastChangeOn is always written as given, with no NULL substitution.
            dbParameter = Database.GetDbParameter("LastChangeOnx", activeWorkstation.LastChangeOn, DBConnection.Connection);
            cmd.Parameters.Add(dbParameter);
        }

        /// <summary>
        /// Maps the current row of a WorkstationsActive reader to an ActiveWorkstation; the reader
        /// must already be positioned on a row by Read.
        /// </summary>
        private ActiveWorkstation CreateFromReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            ActiveWorkstation domainObject = new ActiveWorkstation();

            // Id is parsed from its text form, so a NULL Id yields an empty string and int.Parse
            // throws a FormatException.
            int id = int.Parse(reader["Id"].ToString());
            domainObject.Id = id;

            domainObject.InternalId = reader.GetFromReader<int>("InternalId");
            domainObject.ComputerName = reader.GetFromReader<string>("ComputerName");
            domainObject.WorkstationId = reader.GetFromReader<int>("WorkstationId");
            domainObject.ProcessingStep = reader.GetFromReader<int>("ProcessingStep");
            // Unlike the other date reads in this class, this overload is given no fallback and
            // its result is unwrapped with .Value.
            domainObject.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], false).Value;

            return domainObject;
        }

        /// <summary>
        /// Reads rows until the reader is exhausted; an empty result gives an empty list, never
        /// null.
        /// </summary>
        private List<ActiveWorkstation> GetWorkstations(IDataReader reader)
        {
            var workstations = new List<ActiveWorkstation>();

            while (reader.Read())
            {
                ActiveWorkstation ws = CreateFromReader(reader);
                workstations.Add(ws);
            }
            return workstations;
        }

        /// <summary>
        /// Documents in any of the given states whose CreationTime is earlier than date; with
        /// checkLock only locked documents (Lock &gt; 0) are returned.
        /// </summary>
        public List<HealthMonitorDocument> GetDocumentsCreationTimeOlderThen(DateTime date, List<DocumentStatus> states, bool checkLock = false)
        {
            return GetDocumentsOlderThen(date, states, checkLock, "CreationTime");
        }
        /// <summary>
        /// Same as the CreationTime variant but compares LastChangeOn, so it finds documents that
        /// have not been touched since date.
        /// </summary>
        public List<HealthMonitorDocument> GetDocumentsLastChangeOnOlderThen(DateTime date, List<DocumentStatus> states, bool checkLock = false)
        {
            return GetDocumentsOlderThen(date, states, checkLock, "LastChangeOn");
        }

        /// <summary>
        /// Builds the SQL dynamically; an empty or null state list returns an empty list without
        /// touching the database.
        /// </summary>
        private List<HealthMonitorDocument> GetDocumentsOlderThen(DateTime date, List<DocumentStatus> states, bool checkLock, string dateColumn)
        {
            if (states == null || states.Count == 0) return new List<HealthMonitorDocument>();

            var sqlCommand =
                "Select Documents.Id as ArchiveId, Clients.ExternalNumber as ClientNumber, Clients.Name as ClientName, " +
                "Documents.Barcode, Documents.CreationTime, Documents.LastChangeOn, Documents.SenderNumber, v.Name as SenderName, " +
                "Documents.NextStep, Documents.Status " +
                "FROM Documents WITH (NOLOCK) LEFT JOIN Clients ON Documents.ClientId = Clients.Id  " +
                "LEFT JOIN V_AddressesSender AS v ON v.ClientId = Documents.ClientId " +
                "AND Documents.SenderNumber = v.ExternalNumber " +
                "WHERE (";
            // i marks the first state so that the first condition has no leading OR.
            int i = 0;

            // Status values are written into the SQL as integers; for states with values 1 and 3
            // the clause becomes "(Documents.Status= 1 OR Documents.Status=3)".
            foreach (DocumentStatus state in states)
            {
                if (i <= 0)
                {
                    sqlCommand += "Documents.Status= " + ((int)state).ToString();
                }
                else
                {
                    sqlCommand = sqlCommand + " OR Documents.Status=" + ((int)state).ToString();
                }
                i++;
            }
            sqlCommand += ")";
            // dateColumn is spliced into the SQL text, and the two public callers pass only the
            // fixed names CreationTime and LastChangeOn.
            if (!string.IsNullOrWhiteSpace(dateColumn))
            {
                sqlCommand += $" AND Documents.{dateColumn} < @datex";
            }
            if (checkLock)
            {
                // The locked form ends with "AND Documents.Lock > 0;", so the full text reads
                // "WHERE (...) AND Documents.CreationTime < @datex AND Documents.Lock > 0;".
                sqlCommand = sqlCommand + " AND Documents.Lock > 0;";
            }
            else
            {
                sqlCommand += ";";
            }
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // The date parameter is bound even when no date column was added; the date
                    // comparison is strict, so a document stamped exactly at date is excluded.
                    DbParameter dbParam = Database.GetDbParameter("datex", date, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);


                    return HealthMonitorDocumentsFromReader(sqlCmd);

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Documents matching any of the states and any of the next steps, with no date or lock
        /// filter; if either list is null or empty the result is empty and no query runs.
        /// </summary>
        public List<HealthMonitorDocument> GetDocumentsByStepAndState(List<int> documentStep, List<DocumentStatus> states)
        {
            if (states == null || states.Count == 0) return new List<HealthMonitorDocument>();

            if (documentStep == null || documentStep.Count == 0) return new List<HealthMonitorDocument>();

            var sqlCommand =
                "Select Documents.Id as ArchiveId, Clients.ExternalNumber as ClientNumber, Clients.Name as ClientName, " +
                "Documents.Barcode, Documents.CreationTime, Documents.LastChangeOn, Documents.SenderNumber, v.Name as SenderName, " +
                "Documents.NextStep, Documents.Status " +
                "FROM Documents WITH (NOLOCK) LEFT JOIN Clients ON Documents.ClientId = Clients.Id  " +
                "LEFT JOIN V_AddressesSender AS v ON v.ClientId = Documents.ClientId " +
                "AND Documents.SenderNumber = v.ExternalNumber " +
                "WHERE (";
            int i = 0;

            foreach (DocumentStatus state in states)
            {
                if (i <= 0)
                {
                    sqlCommand += "Documents.Status= " + ((int)state).ToString();
                }
                else
                {
                    sqlCommand = sqlCommand + " OR Documents.Status=" + ((int)state).ToString();
                }
                i++;
            }
            // The two OR groups are joined by AND, so states {2} and steps {3,4} give "WHERE
            // (Documents.Status= 2) AND (Documents.NextStep= 3 OR Documents.NextStep=4)".
            sqlCommand += ") AND (";
            // The counter is reset so the first step also gets no leading OR.
            i = 0;
            foreach (int step in documentStep)
            {
                if (i <= 0)
                {
                    sqlCommand += "Documents.NextStep= " + step.ToString();
                }
                else
                {
                    sqlCommand = sqlCommand + " OR Documents.NextStep=" + step.ToString();
                }
                i++;
            }
            sqlCommand += ")";


            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {


                    return HealthMonitorDocumentsFromReader(sqlCmd);

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }



        /// <summary>
        /// Returns every document whose Status equals 6, with client and sender names joined in;
        /// the status is passed as a parameter, not spliced into the text.
        /// </summary>
        public List<HealthMonitorDocument> GetDocumentsWithError()
        {
            var sqlCommand = "SELECT Documents.Id as ArchiveId, Clients.ExternalNumber as ClientNumber, Clients.Name as ClientName, " +
                "Documents.Barcode, Documents.CreationTime, Documents.LastChangeOn, Documents.SenderNumber, v.Name as SenderName, " +
                "Documents.NextStep, Documents.Status " +
                "FROM Documents WITH (NOLOCK) LEFT JOIN Clients ON Documents.ClientId = Clients.Id  " +
                "LEFT JOIN V_AddressesSender AS v ON v.ClientId = Documents.ClientId " +
                "AND Documents.SenderNumber = v.ExternalNumber " +
                "WHERE Status=@statusx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("statusx", 6, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    return HealthMonitorDocumentsFromReader(sqlCmd);

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Same status filter of 6 but reads only the Documents table, so the result has no
        /// ClientNumber, ClientName, SenderNumber or SenderName columns.
        /// </summary>
        public List<HealthMonitorDocument> GetDocumentsWithErrorWithoutClient()
        {
            var sqlCommand = "Select Documents.Id as ArchiveId, Documents.Barcode, Documents.CreationTime, Documents.LastChangeOn, " +
                "Documents.NextStep, Documents.Status " +
                "FROM Documents WITH (NOLOCK) WHERE Status=@statusx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("statusx", 6, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    // The shared mapper still asks for the client and sender columns, so for this
                    // query their handling rests on the IDataReaderExtender wrapper it builds.
                    return HealthMonitorDocumentsFromReader(sqlCmd);

                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Workstations whose LastChangeOn is strictly earlier than inactiveSince; SELECT * feeds
        /// the column names CreateFromReader expects.
        /// </summary>
        public List<ActiveWorkstation> GetInactiveWorkstations(DateTime inactiveSince)
        {
            var sqlCommand = "SELECT * FROM WorkstationsActive WITH (NOLOCK) WHERE LastChangeOn<@datex;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("datex", inactiveSince, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {
                        // The list is fully built before the using blocks dispose the reader and
                        // command, so returning from inside them is fine.
                        return GetWorkstations(reader);
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reads the whole WorkstationsActive table; WITH (NOLOCK) lets the read see uncommitted
        /// rows instead of waiting on writers.
        /// </summary>
        public List<ActiveWorkstation> GetAllActiveWorkstations()
        {
            var sqlCommand = "SELECT * FROM WorkstationsActive WITH (NOLOCK);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {
                        return GetWorkstations(reader);
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Returns ReportedErrorOn for one document, or DateTime.MinValue when the id is unknown or
        /// the column is NULL.
        /// </summary>
        public DateTime GetReportedErrorOn(string archiveId)
        {
            var sqlCommand = "SELECT ReportedErrorOn FROM Documents WITH (NOLOCK) WHERE Id=@archidx;";
            DateTime returnValue = DateTime.MinValue;
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("archidx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {

                        // Only the first row is used; the loop returns on its first pass.
                        while (reader.Read())
                        {
                            object dbLastErrorOn = reader["ReportedErrorOn"];
                            returnValue =
                                dbLastErrorOn != null && dbLastErrorOn.GetType() != typeof(DBNull)
                                    ? DateTimeConverter.ToDateTime(dbLastErrorOn, false).Value
                                    : DateTime.MinValue;
                            return returnValue;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return returnValue;
        }

        /// <summary>
        /// Stamps ReportedErrorOn with DateTime.Now from the application's clock, not the database
        /// server's clock.
        /// </summary>
        public void SetReportedErrorForDocumentOn(string archiveId)
        {
            var sqlCommand = "Update Documents Set ReportedErrorOn=@datex WHERE Id=@archidx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("archidx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("datex", DateTime.Now, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCmd);
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns ResetCounter and reports LastResetOn and LastLoadOn through out parameters; with
        /// no matching row the result is 0 and both dates are DateTime.MinValue.
        /// </summary>
        public int GetDocumentRetryCountAndLastChangeOn(string archiveId, out DateTime lastResetOn, out DateTime lastLoadOn)
        {
            var sqlCommand = "SELECT ResetCounter,LastResetOn,LastLoadOn FROM Documents WITH (NOLOCK) WHERE Id=@archidx;";
            // Both outs are set before the query so they are always assigned, even when no row is
            // found.
            lastResetOn = DateTime.MinValue;
            lastLoadOn = DateTime.MinValue;
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("archidx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {

                        while (reader.Read())
                        {
                            // The counter goes through Convert.ToInt16 on its text, so "3" gives
                            // 3, while a value above 32767 throws an OverflowException.
                            int resetCounter = reader["ResetCounter"] != null && reader["ResetCounter"].GetType() != typeof(DBNull)
                                ? Convert.ToInt16(reader["ResetCounter"].ToString())
                                : 0;

                            object dbLastResetOn = reader["LastResetOn"];
                            // This converter overload takes DateTime.MinValue as its fallback,
                            // which is what the caller gets for a NULL date.
                            lastResetOn = DateTimeConverter.ToDateTime(dbLastResetOn, DateTime.MinValue, false);

                            object dbLastLoadOn = reader["LastLoadOn"];
                            lastLoadOn = DateTimeConverter.ToDateTime(dbLastLoadOn, DateTime.MinValue, false);
                            return resetCounter;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Puts a document back into processing. Status becomes 1, the lock is cleared, the retry
        /// count is stored and both priorities are raised by one. Documents whose status is 5, 7 or
        /// 10 are left unchanged.
        /// </summary>
        public void RetryDocument(string archiveId, int newRetryCount)
        {
            _log.Info($"Set Retry#{newRetryCount} and Status for {archiveId}");
            // GETDATE() stamps LastResetOn and LastChangeOn with the database server's time; when
            // the status filter excludes the row, zero rows change and the returned count is
            // discarded, so the caller cannot tell.
            var sqlCommand = "UPDATE Documents SET Status=1, Lock=0, ResetCounter=@retryCountx, LastResetOn=GETDATE(), Prio1 = Prio1+1, Prio2 = Prio2+1, LastChangeOn=GETDATE() WHERE Id=@archidx AND Status NOT IN (5,7,10);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("archidx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("retryCountx", newRetryCount, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCmd);
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns StorageLocation for one document, or "" when the id is unknown or the column is
        /// NULL.
        /// </summary>
        public string GetArchivePath(string archiveId)
        {
            var sqlCommand = "SELECT StorageLocation FROM Documents WITH (NOLOCK) WHERE Id=@archidx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("archidx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {
                        while (reader.Read())
                        {
                            string storageLocation = reader["StorageLocation"] != null && reader["StorageLocation"].GetType() != typeof(DBNull)
                                ? reader["StorageLocation"].ToString()
                                : "";

                            return storageLocation;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return "";
        }

        /// <summary>
        /// Looks up the Storage column of the Workflows row with the exact given name; a missing
        /// row or NULL gives "".
        /// </summary>
        public string GetStoragePath(string wfName)
        {
            var sqlCommand = "SELECT Storage FROM Workflows WITH (NOLOCK) WHERE Name=@workflowx;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("workflowx", wfName, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {
                        while (reader.Read())
                        {
                            string storage = reader["Storage"] != null && reader["Storage"].GetType() != typeof(DBNull)
                                ? reader["Storage"].ToString()
                                : "";

                            return storage;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return "";
        }

        /// <summary>
        /// Updates Storage for an existing workflow name; if no row has that name nothing is
        /// inserted and no error is raised.
        /// </summary>
        public void SetStoragePath(string workflowName, string storagePath)
        {
            string strCommand =
              "UPDATE Workflows SET Storage=@storagePath where Name = @workflowName";
            strCommand = Database.AdjustSqlCommandForOracle(strCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCommand = Statics.GetCommand(strCommand, DBConnection))
                {
                    DbParameter dbParam2 = Database.GetDbParameter("workflowName", workflowName, DBConnection.Connection);
                    sqlCommand.Parameters.Add(dbParam2);
                    dbParam2 = Database.GetDbParameter("storagePath", storagePath, DBConnection.Connection);
                    sqlCommand.Parameters.Add(dbParam2);

                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCommand);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Combines three parts: the storage of the workflow named "Workflow" plus wfName, the
        /// document's StorageLocation and the archive id.
        /// </summary>
        public string GetDocumentPath(string wfName, string archiveId)
        {
            string path = GetStoragePath("Workflow" + wfName);
            string p2 = GetArchivePath(archiveId);

            // Path.Combine skips empty parts, for example storage "\\srv\store", location "A1" and
            // id "123" give "\\srv\store\A1\123", while an empty location gives "\\srv\store\123".
            string returnValue = Path.Combine(path, p2, archiveId);
            return returnValue;
        }

        /// <summary>
        /// Records that a check ran now; when no row exists for the type, the update touches
        /// nothing and InsertHealthCheckType creates one, which also stamps LastCheckOn with the
        /// current time.
        /// </summary>
        public void SetHealthCheckDone(HealthCheckType checkType)
        {
            var sqlCommand = "UPDATE HealthChecks SET LastCheckOn=@datex where CheckType = @checktypex";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Check types are stored by enum name via ToString, so renaming an enum member
                    // detaches it from its existing row.
                    DbParameter dbParam = Database.GetDbParameter("checktypex", checkType.ToString(), DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("datex", DateTime.Now, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    int affectedRows = IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCmd);
                    if (affectedRows == 0)
                    {
                        InsertHealthCheckType(checkType);
                    }


                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Orders by LastCheckOn descending and takes the first row, so if several rows share a
        /// type the newest stamp wins; no rows gives DateTime.MinValue.
        /// </summary>
        public DateTime GetLastHealthCheckDone(HealthCheckType checkType)
        {
            var sqlCommand = "SELECT LastCheckOn FROM HealthChecks WHERE CheckType=@checktypex ORDER BY LastCheckOn DESC;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("checktypex", checkType.ToString(), DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {

                        while (reader.Read())
                        {
                            object dbLastCheckOn = reader["LastCheckOn"];
                            DateTime lastCheckOn = dbLastCheckOn != null && dbLastCheckOn.GetType() != typeof(DBNull)
                                ? DateTimeConverter.ToDateTime(dbLastCheckOn, DateTime.MinValue, false)
                                : DateTime.MinValue;

                            return lastCheckOn;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Stamps LastErrorReportedOn now; a missing row is first created with a NULL error stamp
        /// and then the method calls itself once more to set it.
        /// </summary>
        public void SetHealthErrorReportedOn(HealthCheckType checkType)
        {
            var sqlCommand = "UPDATE HealthChecks SET LastErrorReportedOn=@datex where CheckType = @checktypex";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("checktypex", checkType.ToString(), DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("datex", DateTime.Now, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    int affectedRows = IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCmd);
                    if (affectedRows == 0)
                    {
                        _log.WarnFormat("HealthCheckType: {0} for Update does not exist!", checkType);
                        // The recursive call runs only when the insert reports exactly one row,
                        // and that second update then finds the new row, so the recursion stops
                        // after one step.
                        if (InsertHealthCheckType(checkType) == 1)
                        {
                            SetHealthErrorReportedOn(checkType);
                        }
                    }

                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Inserts a row for the type with LastCheckOn set to now and LastErrorReportedOn left
        /// NULL, and returns the affected-row count that SetHealthErrorReportedOn checks.
        /// </summary>
        private int InsertHealthCheckType(HealthCheckType checkType)
        {
            var sqlCommand = "INSERT INTO HealthChecks(CheckType, LastCheckOn, LastErrorReportedOn)VALUES (@checktypex,@datex,NULL);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                _log.WarnFormat("Insert HealthCheckType: {0}", checkType);
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("checktypex", checkType.ToString(), DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    dbParam = Database.GetDbParameter("datex", DateTime.Now, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    return IDbCommandRetryHelper.ExecuteNonQueryWithRetry(sqlCmd);
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Returns LastErrorReportedOn from the first row for the type, or DateTime.MinValue when
        /// there is no row or the stamp is still NULL.
        /// </summary>
        public DateTime GetLastErrorReportForType(HealthCheckType healthCheckType)
        {
            var sqlCommand = "SELECT LastErrorReportedOn FROM HealthChecks WITH (NOLOCK) WHERE CheckType=@healthCheckTypex;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("healthCheckTypex", healthCheckType.ToString(), DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {

                        while (reader.Read())
                        {
                            object dbLastErrorOn = reader["LastErrorReportedOn"];
                            DateTime lastErrorOn = dbLastErrorOn != null && dbLastErrorOn.GetType() != typeof(DBNull)
                                ? DateTimeConverter.ToDateTime(dbLastErrorOn, DateTime.MinValue, false)
                                : DateTime.MinValue;

                            return lastErrorOn;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return DateTime.MinValue;
        }

        public List<HealthMonitorDocument> GetDocumentsYoungerThen(DateTime date, List<DocumentStatus> states, List<int> processingSteps, bool checkLock = false)
        {
            // Both the status list and the step list are checked for null or empty before the SQL is built.
            if (states == null || states.Count == 0 || processingSteps == null || processingSteps.Count == 0)
                return new List<HealthMonitorDocument>();
            // Unlike the other document queries, the filters below use bare column names such as
            // Status and NextStep.
            var sqlCommand =
                "Select Documents.Id as ArchiveId, Clients.ExternalNumber as ClientNumber, Clients.Name as ClientName, " +
                "Documents.Barcode, Documents.CreationTime, Documents.LastChangeOn, Documents.SenderNumber, v.Name as SenderName, " +
                "Documents.NextStep, Documents.Status " +
                "FROM Documents WITH (NOLOCK) LEFT JOIN Clients ON Documents.ClientId = Clients.Id  " +
                "LEFT JOIN V_AddressesSender AS v ON v.ClientId = Documents.ClientId " +
                "AND Documents.SenderNumber = v.ExternalNumber " +
                "WHERE ";
            int i = 0;

            foreach (DocumentStatus state in states)
            {
                if (i > 0)
                {
                    sqlCommand = sqlCommand + " OR Status=" + ((int)state).ToString();
                }
                else
                {
                    // The opening parenthesis is written with the first state, so states {2} and
                    // steps {3,4} build "(Status= 2) AND (NextStep= 3 OR NextStep=4)".
                    sqlCommand = sqlCommand + "(Status= " + ((int)state).ToString();
                }
                i++;
            }
            sqlCommand = sqlCommand + ")";
            i = 0;
            foreach (int step in processingSteps)
            {
                if (i > 0)
                {
                    sqlCommand = sqlCommand + " OR NextStep=" + step.ToString();
                }
                else
                {
                    sqlCommand = sqlCommand + " AND (NextStep= " + step.ToString();
                }
                i++;
            }
            // CreationTime must be strictly later than date, the mirror of the strict earlier-than
            // test in GetDocumentsOlderThen.
            sqlCommand = sqlCommand + ") AND CreationTime > @datex";
            if (checkLock)
            {
                sqlCommand = sqlCommand + " AND Lock > 0;";
            }
            else
            {
                sqlCommand += ";";
            }
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("datex", date, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    return HealthMonitorDocumentsFromReader(sqlCmd);

                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Runs the given command and maps each row to a HealthMonitorDocument; it owns and
        /// disposes the reader, so callers only build and parameterise the command.
        /// </summary>
        private List<HealthMonitorDocument> HealthMonitorDocumentsFromReader(IDbCommand cmd)
        {
            var returnValue = new List<HealthMonitorDocument>();
            using (var reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(cmd))
            {
                var rd = new valreza.Data.IDataReaderExtender(reader, true);
                while (rd.Read())
                {
                    string archiveId = rd["ArchiveId"].ToString();
                    var hmitem = new HealthMonitorDocument(archiveId);
                    // The ?. and ?? "" pair turns a null value into an empty string, and
                    // DBNull.ToString already gives an empty string.
                    hmitem.Barcode = rd["Barcode"]?.ToString() ?? "";
                    hmitem.CreationTime = DateTimeConverter.ToDateTime(rd["CreationTime"], DateTime.MinValue, true);
                    hmitem.LastChangeOn = DateTimeConverter.ToDateTime(rd["LastChangeOn"], DateTime.MinValue, true);
                    // A plain unboxing cast: the NextStep value must be a boxed int, so a NULL or
                    // a value of another numeric type throws InvalidCastException.
                    hmitem.NextStep = (int)rd["NextStep"];
                    DocumentStatus status;
                    // Enum.TryParse accepts the numeric text the column yields, for example "6"
                    // parses to the member with value 6; if parsing fails, Status keeps the
                    // default from the constructor.
                    if (Enum.TryParse(rd["Status"]?.ToString() ?? "", out status))
                    {
                        hmitem.Status = status;
                    }
                    hmitem.ClientNumber = rd["ClientNumber"]?.ToString() ?? "";
                    hmitem.ClientName = rd["ClientName"]?.ToString() ?? "";
                    hmitem.SenderNumber = rd["SenderNumber"]?.ToString() ?? "";
                    hmitem.SenderName = rd["SenderName"]?.ToString() ?? "";
                    returnValue.Add(hmitem);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns true only when the first row's Id, as text, is exactly equal to archiveId; no
        /// row gives false.
        /// </summary>
        public bool DocumentExists(string archiveId)
        {
            var sqlCommand = "SELECT Id FROM Documents WITH (NOLOCK) WHERE Id=@idx";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("idx", archiveId, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);

                    using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(sqlCmd))
                    {
                        while (reader.Read())
                        {
                            // The comparison is ordinal text equality, so if Id were numeric,
                            // passing "0042" could match row 42 yet return false because "42"
                            // differs from "0042".
                            string col = reader[0]?.ToString() ?? "";
                            return col == archiveId;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return false;
        }


        /// <summary>
        /// Ids of unlocked documents with NextStep 6 and status 1 or 7 whose CompletedOn is earlier
        /// than toCheck; rows with a NULL CompletedOn never satisfy the comparison.
        /// </summary>
        public List<string> GetDocumentsForAutomaticExportByCompletionTime(DateTime toCheck)
        {
            List<string> r = new List<string>();
            string sqlCommand = "SELECT id FROM documents WITH (NOLOCK) where NextStep = 6 and (status = 1 or status = 7) and Lock = 0 and @checkDate > CompletedOn";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter("checkDate", toCheck, DBConnection.Connection);
                    sqlCmd.Parameters.Add(dbParam);
                    // This reader is opened with ExecuteReader directly, not through
                    // IDbCommandRetryHelper.
                    using (IDataReader reader = sqlCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string archiveId = reader[0].ToString();
                            r.Add(archiveId);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return r;
        }

        /// <summary>
        /// Same candidate filter as the method above but with no CompletedOn test, so every
        /// unlocked document with NextStep 6 and status 1 or 7 is returned for the caller to check.
        /// </summary>
        public List<string> GetDocumentsForAutomaticExportByCompletionTimeBySla()
        {
            List<string> r = new List<string>();
            string sqlCommand = "SELECT id FROM documents WITH (NOLOCK) WHERE NextStep = 6 and (status = 1 or status = 7) and Lock = 0";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (IDbCommand sqlCmd = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (IDataReader reader = sqlCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string archiveId = reader[0].ToString();
                            r.Add(archiveId);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return r;
        }
    }
}
