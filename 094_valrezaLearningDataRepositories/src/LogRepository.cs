/*
 * Writes log rows to the LogEntries table, reads them back, deletes them, and keeps a per-document
 * revision counter in LogEntryRevisionForDocuments, all through the DBConnection inherited from
 * RepositoryBase. Insert cleans an entry before writing it: it fills in the barcode, trims the
 * text, splits or truncates long text, and turns empty ids into NULL. Most reads append a WHERE
 * clause to _selectQuery and map each row with CreateFromReader, or with GetDocumentIssue for
 * document issues. Bulk deletes first collect the matching Id values and then run DELETE
 * statements in blocks through ExecuteSqlBlockWise. GetNextRevisionForStation reads the counter,
 * falls back to the highest Revision in LogEntries, and writes the incremented value back.
 */
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Every command runs on the shared DBConnection from the unit of work, and most SQL passes
    /// through Database.AdjustSqlCommandForOracle before it runs. Failures are logged and rethrown,
    /// except for the barcode lookup, which falls back to the machine name.
    /// </summary>
    public class LogRepository : RepositoryBase, ILogRepository
    {
        /// <summary>
        /// One static logger shared by all instances; it is used for errors, timings and block-wise
        /// progress.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (LogRepository));
        /// <summary>
        /// Column name used to read the row key in CreateFromReader and GetDocumentIssue; the
        /// block-delete template hard-codes Id separately.
        /// </summary>
        private const string PrimaryKeyColumnName = "Id";

        public LogRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Asks INFORMATION_SCHEMA for the primary key column of LogEntries and returns true with
        /// the name in the out parameter when one is found. For a composite key, ExecuteScalar
        /// returns only the first column of the first row.
        /// </summary>
        bool TableHasPrimaryKeyColumn(out string primaryKeyColumnName)
        {
            //Get primary key column in LogEntries table 
            //(should be 'Id')
            //BUT MAY BE ANY OTHER COLUMN NAME

            using (
                var cmd = Statics.GetCommand("SELECT Col.Column_Name from  \n" +
                                                          "    INFORMATION_SCHEMA.TABLE_CONSTRAINTS Tab,  \n" +
                                                          "    INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE Col  \n" +
                                                          " WHERE  \n" +
                                                          " Col.Constraint_Name = Tab.Constraint_Name  \n" +
                                                          " AND Col.Table_Name = Tab.Table_Name \n" +
                                                          " AND Tab.Constraint_Type = 'PRIMARY KEY' \n" +
                                                          " AND Col.Table_Name = 'LogEntries'", DBConnection))
            {
                // ExecuteScalar yields null when no constraint row exists, and the as-cast also
                // yields null for a non-string value, so both cases fall through to the warning
                // and return false.
                primaryKeyColumnName = cmd.ExecuteScalar() as string;

                if (!string.IsNullOrWhiteSpace(primaryKeyColumnName))
                {
                    _log.Info("Found " + primaryKeyColumnName + " as PrimaryKeyColumnName for LogEntries");
                    return true;
                }

                _log.Warn("PrimaryKeyColumnName is not set for LogEntries");
                return false;
            }
        }

        #region method implementations

        /// <summary>
        /// AppendFormat fills {0} with one Id per statement in ExecuteSqlBlockWise, so each block
        /// becomes a batch of single-row deletes.
        /// </summary>
        private const string BlockWiseDeleteByIdStatementTemplate = "DELETE FROM dbo.LogEntries WHERE Id = {0};";
        /// <summary>
        /// Sets the block size in ExecuteSqlBlockWise and also the truncation length for LogType,
        /// Stationname and Username in Insert and UpdateLogType, so changing it changes both.
        /// </summary>
        private const int BlockSize = 100;

        /// <summary>
        /// Writes one row. It may change the caller's entry along the way: Barcode is filled in,
        /// Message is replaced per piece when a long message is split, and
        /// DocumentIssueResolveAction may be set to "-".
        /// </summary>
        public virtual void Insert(LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));
            // Null, empty or whitespace-only messages are dropped without any database call or
            // log.
            if (string.IsNullOrWhiteSpace(logEntry.Message)) return;

            // Runs before the insert so Barcode is resolved from the cache or the Documents table
            // first. Barcode itself is not among the inserted columns.
            UpdateBarcodeByArchiveIdIfEmpty(logEntry);

            try
            {
                // Leading and trailing spaces, CR, LF and tabs are removed before the length
                // check, so the 2000 limit applies to the trimmed text.
                var msg = logEntry.Message.Trim(' ', '\r', '\n', '\t');
                string insertLogEntryCommand;

                // Text over 2000 characters is always logged at the level that
                // LogEntryType.GetLogLevelForLogType derives from the entry. After that it is
                // either split into several rows or truncated.
                if (msg.Length > 2000)
                {

                    LogLevel level = LogEntryType.GetLogLevelForLogType(logEntry);

                    _log.LogFormat(level, "LogMessage is to long: '{0}'", msg);
                  
                    // Splitting happens only on the machine that DebugTools.IsCurrentPc matches
                    // for Wi2020 and only when MessageParameter is blank. Every other case
                    // truncates to 2000 characters.
                    if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Wi2020))
                    {
                        if (string.IsNullOrWhiteSpace(logEntry.MessageParameter))//only split Message not MessageParameter (Workflow-HistoryDetail.aspx does not know)
                        {
                            //write more than on entry
                            var textBlocks = msg.SplitStringInBlocks(2000);

                            // Each piece is trimmed again, stored in logEntry.Message and passed
                            // back into Insert. Pieces of 2000 characters or fewer skip this
                            // branch, so the recursion stops after one level.
                            foreach (var p in textBlocks)
                            {
                                msg = p.Trim(' ', '\r', '\n', '\t');

                                logEntry.Message = msg;
                                Insert(logEntry);
                            }

                            // The pieces were already written by the recursive calls, so the
                            // original long text must not be inserted as well.
                            return;
                        }

                        
                    }

                    //truncate error
                    msg = msg.Truncate4Datebase(2000, _log);
                }

                // The 13 columns are bound by the named parameters below. Each parameter name must
                // match a placeholder here, and the order of the Parameters.Add calls does not
                // have to follow the column order.
                insertLogEntryCommand = "INSERT INTO LogEntries(ArchiveId,Message,TimeStamp,OtherInfo,LogType,Stationname,Username,MessageParameter,MessagePrefix, DocumentIssue, DocumentIssueResolveAction,Revision,ProcessId) " +
                                                     "VALUES (" +
                                                     "@archiveidx," +
                                                     "@messagex," +
                                                     "@timestampx," +
                                                     "@otherinfox," +
                                                     "@logType," +
                                                     "@stationnamex," +
                                                     "@usernamex," +
                                                     "@messageparameterx," +
                                                     "@messageprefixx," +
                                                     "@documentissuex," +
                                                     "@documentissueresolveactionx," +
                                                     "@revisionx," +
                                                     "@processidx" +
                                                     ");";
               



                // Applied before the command is created, so any rewriting happens before
                // parameters are bound.
                insertLogEntryCommand = Database.AdjustSqlCommandForOracle(insertLogEntryCommand, DBConnection.Connection);

                using (var insertLogEntryDbCommand =
                    Statics.GetCommand(insertLogEntryCommand, DBConnection))
                {
                    // An empty ArchiveId is stored as NULL, not as an empty string.
                    // CreateFromReader turns NULL back into "".
                    object t = !string.IsNullOrEmpty(logEntry.ArchiveId) ? logEntry.ArchiveId : Convert.DBNull;

                    var param = Database.GetDbParameter("archiveidx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    param = Database.GetDbParameter("messagex", msg, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    // OtherInfo is truncated to 50 characters without the logger argument that the
                    // 512- and 2000-character truncations pass.
                    t = logEntry.OtherInfo.Truncate4Datebase(50);
                    param = Database.GetDbParameter("otherinfox", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.TimeStamp;
                    param = Database.GetDbParameter("timestampx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    // BlockSize (100) is used here as the truncation length for LogType,
                    // Stationname and Username.
                    t = logEntry.LogType.Truncate4Datebase(BlockSize);
                    param = Database.GetDbParameter("logType", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.Stationname.Truncate4Datebase(BlockSize);
                    param = Database.GetDbParameter("stationnamex", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.Username.Truncate4Datebase(BlockSize);
                    param = Database.GetDbParameter("usernamex", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    var p = logEntry.MessageParameter;

                    t = p.Truncate4Datebase(512, _log);
                    param = Database.GetDbParameter("messageparameterx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.MessagePrefix.Truncate4Datebase(512, _log);
                    param = Database.GetDbParameter("messageprefixx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.DocumentIssue.Truncate4Datebase(8, _log);
                    param = Database.GetDbParameter("documentissuex", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                   

                    // The fallback applies only when a DocumentIssue is set, its resolve action is
                    // blank and LogType is exactly "Error", which is a case-sensitive match. Other
                    // log types keep the blank resolve action.
                    if (!string.IsNullOrWhiteSpace(logEntry.DocumentIssue))
                    {
                        if (string.IsNullOrWhiteSpace(logEntry.DocumentIssueResolveAction))
                        {
                            if(logEntry.LogType == "Error")
                            {
                                var errorMsg = "DocumentIssueResolveAction for '" + logEntry.DocumentIssue + "' is empty";

                                errorMsg.BreakIfDebuggerIsAttachedOnlyOnce();
                                
                                _log.Error(errorMsg);

                                // Sets "-" on the caller's entry before the parameter is read on
                                // the next lines, so the row stores "-" instead of an empty value.
                                logEntry.DocumentIssueResolveAction = "-";
                            }
                           
                        }
                    }

                  

                    t = logEntry.DocumentIssueResolveAction.Truncate4Datebase(512, _log);
                    param = Database.GetDbParameter("documentissueresolveactionx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    // Revision and ProcessId at or below 0 are stored as NULL. For example,
                    // Revision 0 is written as NULL and later read back by CreateFromReader as -1.
                    t = logEntry.Revision > 0 ? logEntry.Revision : Convert.DBNull;
                    param = Database.GetDbParameter("revisionx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    t = logEntry.ProcessId > 0 ? logEntry.ProcessId : Convert.DBNull;
                    param = Database.GetDbParameter("processidx", t, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    // Up to 3 retries within a 30-second overall timeout for the insert.
                    var retryOptions = new RetryOptions();
                    retryOptions.MaxRetries = 3;
                    retryOptions.MaxTimeoutInMS = 1000 * 30;
                    retryOptions.RetryMinCooldownInMs = 500;
                    retryOptions.RetryMinCooldownInMs = 1000;

                    var stopWatch = new Stopwatch();
                    stopWatch.Start();
                    insertLogEntryDbCommand.ExecuteNonQueryWithRetry(retryOptions);
                    stopWatch.Stop();
                    // The timing is only logged for writes slower than 50 ms, and only on the
                    // machine checked by IsValrezaPC.
                    if (stopWatch.ElapsedMilliseconds > 50 && DebugTools.IsValrezaPC())
                    {
                        stopWatch.WriteToLogger(_log, $"Write to LogEntries in {stopWatch.ElapsedMilliseconds}ms");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown unchanged, so callers still see the original exception.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves logEntry.Barcode in three cases. With no ArchiveId, a blank barcode becomes the
        /// machine name. With an ArchiveId and a real barcode, that barcode is cached. With an
        /// ArchiveId and a blank or machine-name barcode, the value is looked up in the cache and
        /// then in the Documents table, and the machine name is the final fallback.
        /// </summary>
        private void UpdateBarcodeByArchiveIdIfEmpty(LogEntry logEntry)
        {
            // Without an ArchiveId there is nothing to look up, so the machine name is the only
            // fallback. An existing barcode stays as it is.
            if (string.IsNullOrWhiteSpace(logEntry.ArchiveId))
            {
                if (string.IsNullOrWhiteSpace(logEntry.Barcode))
                {
                    "Update LogEntry with MachineName - ArchiveId and Barcode are Empty".WriteLine4Debug(true);
                    logEntry.Barcode = EnvironmentTools.MachineName;
                }
            }
            else
            {
                // A barcode equal to the machine name counts as unresolved, so an entry filled in
                // earlier by the machine-name fallback is looked up again.
                if (string.IsNullOrWhiteSpace(logEntry.Barcode) || logEntry.Barcode == EnvironmentTools.MachineName)
                {
                    try
                    {
                        // EntityCache.BarcodeByArchiveId is shared across calls and saves a query
                        // per insert for known documents.
                        if (EntityCache.BarcodeByArchiveId.ContainsKey(logEntry.ArchiveId))
                        {
                            var barcodeByArchive = EntityCache.BarcodeByArchiveId[logEntry.ArchiveId];
                            logEntry.Barcode = barcodeByArchive;

                            // A cached value that is blank does not end the lookup. The method
                            // goes on to query Documents again.
                            if (!string.IsNullOrWhiteSpace(logEntry.Barcode))
                            {
                                return;
                            }
                        }

                      


                        if (DebugTools.IsDeveloperPC())
                        {
                            _log.Warn($"Set Barcode for LogEntry by ArchiveId: {logEntry}");
                        }
                        // Documents.Id is matched against the entry's ArchiveId. Only the first
                        // returned row is used.
                        var cmdText =
                            "SELECT Distinct Barcode FROM Documents WITH (NOLOCK) WHERE Id=@ArchiveId ";

                        cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                        using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                        {
                            var param = Database.GetDbParameter("ArchiveId", logEntry.ArchiveId,
                                DBConnection.Connection);
                            cmd.Parameters.Add(param);

                            using (var reader = cmd.ExecuteReaderWithRetry())
                            {
                                // The loop breaks after the first row. A NULL Barcode becomes ""
                                // because DBNull.ToString returns an empty string.
                                while (reader.Read())
                                {
                                    var archiveId = reader["Barcode"]?.ToString() ?? "";
                                    logEntry.Barcode = archiveId;
                                    // The result is cached even when it is empty. A later call
                                    // then finds the key, sees the blank value and queries again.
                                    EntityCache.BarcodeByArchiveId[logEntry.ArchiveId] = archiveId;
                                    break;
                                }
                            }
                        }

                        // Covers both a document with no row and a row with an empty Barcode.
                        if (string.IsNullOrWhiteSpace(logEntry.Barcode))
                        {
                            logEntry.Barcode = EnvironmentTools.MachineName;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in the lookup still leaves a barcode on the entry. The
                        // exception is only logged as a warning, so Insert continues.
                        logEntry.Barcode = EnvironmentTools.MachineName;
                        _log.Warn(e);
                    }
                }
                else
                {
                    // A real barcode supplied by the caller overwrites any cached value for that
                    // ArchiveId.
                    EntityCache.BarcodeByArchiveId[logEntry.ArchiveId] = logEntry.Barcode;
                }
            }
        }

        /// <summary>
        /// Returns the distinct ArchiveId values of rows whose OtherInfo matches exactly. A null or
        /// empty argument throws before any query runs.
        /// </summary>
        public List<string> GetArchiveIdsByOtherInfo(string otherInfo)
        {
            if (string.IsNullOrEmpty(otherInfo)) throw new ArgumentNullException(nameof(otherInfo));

            try
            {
                var cmdText =
                    "SELECT Distinct ArchiveId FROM LogEntries WITH (NOLOCK) WHERE OtherInfo=@otherInfox ";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("otherInfox", otherInfo, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        List<string> logentries = new List<string>();
                        while (reader.Read())
                        {
                            // A NULL ArchiveId comes back as "", so the list can contain an empty
                            // string.
                            var archiveId = reader["ArchiveId"]?.ToString() ?? "";
                            logentries.Add(archiveId);
                        }

                        // The SQL already uses DISTINCT. The in-memory Distinct keeps the result
                        // unique after NULLs have become "".
                        return logentries.Distinct().ToList();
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
        /// Returns the entries for one document in TimeStamp order, optionally limited to one
        /// station.
        /// </summary>
        public List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            try
            {
                //IF you add columns to _selectQuery please change CreateFromReader
                var cmdText = _selectQuery + "WHERE ArchiveId=@archiveId ";

                // A blank station name, or one whose lowercase form contains "alle", turns off the
                // station filter.
                if (!string.IsNullOrWhiteSpace(stationName) && !stationName.ToLower().Contains("alle"))
                {
                    cmdText += "AND Stationname=@stationnamex";
                }

                // The leading space separates ORDER BY from the station condition, which ends
                // without a space.
                cmdText += " ORDER BY TimeStamp;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Repeats the test from above, so the parameter is added only when the SQL
                    // contains @stationnamex.
                    if (!string.IsNullOrWhiteSpace(stationName) && !stationName.ToLower().Contains("alle"))
                    {
                        param = Database.GetDbParameter("stationnamex", stationName, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetLogEntries(reader);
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
        /// Matches only the OtherInfo column, with the same optional station filter and "alle" rule
        /// as GetLogEntriesByArchiveId. The ArchiveId check exists only in the single-argument
        /// overload.
        /// </summary>
        public List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId, string stationName)
        {
            if (string.IsNullOrEmpty(otherInfoOrArchiveId))
                throw new ArgumentNullException(nameof(otherInfoOrArchiveId));
            try
            {
                //IF you add columns to _selectQuery please change CreateFromReader
                var cmdText = _selectQuery + "WHERE OtherInfo=@otherInfox ";

                if (!string.IsNullOrWhiteSpace(stationName) && !stationName.ToLower().Contains("alle"))
                {
                    cmdText += "AND Stationname=@stationnamex";
                }

                cmdText += " ORDER BY TimeStamp;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("otherInfox", otherInfoOrArchiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    if (!string.IsNullOrWhiteSpace(stationName) && !stationName.ToLower().Contains("alle"))
                    {
                        param = Database.GetDbParameter("stationnamex", stationName, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetLogEntries(reader);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId)
        {
            if (string.IsNullOrEmpty(otherInfoOrArchiveId))
                throw new ArgumentNullException(nameof(otherInfoOrArchiveId));
            try
            {
                var cmdText = string.Empty;
                // Only a 36-character string that Guid.TryParse accepts counts as an ArchiveId.
                // For example, "3f2504e0-4f89-11d3-9a0c-0305e82c3301" searches ArchiveId, while
                // the same value written as 32 digits without hyphens searches OtherInfo.
                var isArchiveId = otherInfoOrArchiveId.Length == 36 && Guid.TryParse(otherInfoOrArchiveId, out var _);
                if (isArchiveId)
                {
                    cmdText = _selectQuery + "WHERE ArchiveId=@searchText ";
                }
                else
                {
                    cmdText = _selectQuery + "WHERE OtherInfo=@searchText ";
                }

                cmdText += "ORDER BY TimeStamp;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    cmd.CommandTimeout = 300;

                    if (isArchiveId)
                    {
                        var param = Database.GetDbParameter("searchText", otherInfoOrArchiveId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        var param = Database.GetDbParameter("searchText", otherInfoOrArchiveId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetLogEntries(reader);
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
        /// Returns rows matching either value, because the two conditions are joined with OR. There
        /// is no argument check, so null values go straight into GetDbParameter.
        /// </summary>
        public List<LogEntry> GetLogEntriesByOtherInfoAndArchiveId(string otherInfo, string archiveId)
        {
            try
            {
                //IF you add columns to _selectQuery please change CreateFromReader
                var cmdText = _selectQuery + "WHERE OtherInfo=@otherInfox OR ArchiveId=@archiveId ORDER BY TimeStamp;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("otherInfox", otherInfo, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetLogEntries(reader);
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
        /// Issues of LogType "Error" for the latest revision. That revision is computed with the
        /// same station filter, so it is the highest Revision among the given stations.
        /// </summary>
        public List<DocumentIssue> GetDocumentIssueByArchiveId(string archiveId, string[] stationsToFilter)
        {
            var revision = GetCurrentRevisionForDocument(archiveId, stationsToFilter);
            return GetDocumentIssueByArchiveId(archiveId, stationsToFilter, revision, "Error");
        }

        /// <summary>
        /// Passing string.Empty makes logEntryTypes [""], which GetLogEntryTypeFilterIN skips. As a
        /// result, issues of every LogType in the latest revision are returned.
        /// </summary>
        public List<DocumentIssue> GetAllDocumentIssuesByArchiveId(string archiveId, string[] stationsToFilter)
        {
            var revision = GetCurrentRevisionForDocument(archiveId, stationsToFilter);
            return GetDocumentIssueByArchiveId(archiveId, stationsToFilter, revision, string.Empty);
        }

        /// <summary>
        /// With no types given, the params array is empty, so no LogType filter is applied.
        /// </summary>
        public List<DocumentIssue> GetDocumentIssuesByArchiveIdAndLogEntryType(string archiveId, string[] stationsToFilter, params string[] logEntryTypes)
        {
            var revision = GetCurrentRevisionForDocument(archiveId, stationsToFilter);
            return GetDocumentIssueByArchiveId(archiveId, stationsToFilter, revision, logEntryTypes);
        }

        /// <summary>
        /// currentRevision -1 disables the revision filter. The wrappers pass 0 when a document has
        /// no revisions, and that selects the rows stored without a revision.
        /// </summary>
        public List<DocumentIssue> GetDocumentIssueByArchiveId(
            string archiveId,
            string[] stationsToFilter,
            int currentRevision = -1,
            params string[] logEntryTypes)
        {
            //IF you add columns to _selectQuery please change CreateFromReader
            try
            {
                // Produces either "" or " AND LogType IN (...) " from the non-blank types.
                var logEntryRevisionFilter = GetLogEntryTypeFilterIN(logEntryTypes);
                var stationFilter = GetStationFilter(stationsToFilter);
                // For example, currentRevision 3 gives "AND Revision=3 ", 0 gives "AND Revision IS
                // NULL ", and -1 gives an empty string. The number is concatenated into the SQL
                // rather than bound as a parameter.
                var revisionFilter = currentRevision > 0 ? "AND Revision=" + currentRevision + " " : currentRevision == 0 ? "AND Revision IS NULL " : "";
                // DocumentIssue!='' also excludes NULL under SQL comparison rules, so
                // GetDocumentIssue always sees a value. ORDER BY Id lets the earliest row win in
                // the duplicate check.
                var cmdText =
                    _selectQuery +
                    "WHERE ArchiveId=@archiveIdx AND (DocumentIssue!='') " + logEntryRevisionFilter + stationFilter + revisionFilter +
                    "ORDER BY Id;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // Allows 60 seconds for this query.
                    cmd.CommandTimeout = 60;
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var docIssues = GetDocumentIssues(reader);
                        return docIssues;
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
        /// Builds one LogType='x' condition per non-blank type and joins them with AND inside
        /// parentheses. For example, ["Error"] gives " AND (LogType='Error' ) ". Quotes in the
        /// values are doubled.
        /// </summary>
        private static string GetLogEntryTypeFilterAND(string[] logEntryTypes)
        {
            var logEntryRevisionFilter = "";

            if (logEntryTypes.Length > 0)
            {
                foreach (var lt in logEntryTypes)
                {

                    if (!string.IsNullOrWhiteSpace(lt))
                    {
                        if (!string.IsNullOrWhiteSpace(logEntryRevisionFilter))
                        {
                            logEntryRevisionFilter += " AND ";
                        }

                        // Doubling single quotes keeps a value such as O'Neil inside the string
                        // literal, because the type is written into the SQL text and not bound as
                        // a parameter.
                        logEntryRevisionFilter += "LogType='" + lt.Replace("'", "''") + "' ";
                    }
                }

                if (!string.IsNullOrWhiteSpace(logEntryRevisionFilter))
                {
                    // If every entry was blank, the filter stays "" and no condition is added.
                    logEntryRevisionFilter = " AND (" + logEntryRevisionFilter + ") ";
                }
            }

            return logEntryRevisionFilter;
        }

        /// <summary>
        /// Builds a single IN list. For example, ["Error", "", "Warn"] gives " AND LogType IN
        /// ('Error','Warn') ", and an empty or all-blank array gives "".
        /// </summary>
        private static string GetLogEntryTypeFilterIN(string[] logEntryTypes)
        {
            var logEntryRevisionFilter = "";

            if (logEntryTypes.Length > 0)
            {
                foreach (var lt in logEntryTypes)
                {

                    if (!string.IsNullOrWhiteSpace(lt))
                    {
                 

                        // Each value is quoted, has its quotes doubled and is followed by a comma.
                        // The trailing comma is removed below.
                        logEntryRevisionFilter += "'" + lt.Replace("'", "''") + "',";
                    }
                }

                if (!string.IsNullOrWhiteSpace(logEntryRevisionFilter))
                {
                    // Trimming removes only the trailing comma, because every item starts with a
                    // quote.
                    logEntryRevisionFilter = logEntryRevisionFilter.Trim(',');
                    logEntryRevisionFilter = " AND LogType IN (" + logEntryRevisionFilter + ") ";
                }
            }

            return logEntryRevisionFilter;
        }


        /// <summary>
        /// Turns issue rows into DocumentIssue objects and drops irrelevant or repeated ones. The
        /// rows arrive ordered by Id.
        /// </summary>
        private List<DocumentIssue> GetDocumentIssues(IDataReader reader)
        {
            List<DocumentIssue> retList = new List<DocumentIssue>();

            while (reader.Read())
            {
                var docIssue = GetDocumentIssue(reader);

                // Rows with neither a MessageParameter nor a resolve action are treated as not
                // relevant and only logged at debug level.
                if (!string.IsNullOrWhiteSpace(docIssue.MessageParameter) ||
                    !string.IsNullOrWhiteSpace(docIssue.DocumentIssueResolveAction))
                {
                    // A repeat is an earlier kept issue with the same DocumentIssueClass and the
                    // same resolve action.
                    var duplicates = retList.Where(x =>
                        x.DocumentIssueClass.Equals(docIssue.DocumentIssueClass) &&
                        x.DocumentIssueResolveAction.Equals(docIssue.DocumentIssueResolveAction)).ToList();

                    // On a developer PC, a repeat must also match Message and MessageParameter, so
                    // more issues survive there than elsewhere.
                    if(DebugTools.IsDeveloperPC() && duplicates.Any())
                    {
                        duplicates = duplicates.Where(x => x.Message.Equals(docIssue.Message) && x.MessageParameter.Equals(docIssue.MessageParameter)).ToList();
                    }

                    // Only the first issue of each group is kept. Later ones are logged at debug
                    // level and skipped.
                    if (!duplicates.Any())
                    {
                        retList.Add(docIssue);
                    }
                    else
                    {
                        _log.Debug($"Filter duplicate Issue {docIssue}");
                    }
                }
                else
                {
                    _log.Debug($"Filter non relevant Issue {docIssue}");
                }
            }

            return retList;
        }

        /// <summary>
        /// Builds the issue from the trailing-trimmed DocumentIssue text through
        /// DocumentIssueMapper, then copies the other columns, with NULL becoming "". It returns
        /// null for a NULL DocumentIssue.
        /// </summary>
        private DocumentIssue GetDocumentIssue(IDataReader reader)
        {
            DocumentIssue docIssue = null;

            var t = reader["DocumentIssue"];
            // A missing column would make the indexer throw rather than return null, so the DBNull
            // test below is the check that matters.
            if (t != null)
            {
                if (t != DBNull.Value)
                {
                    var issueClass = t.ToString().TrimEnd();
                    docIssue = DocumentIssueMapper.GetDocumentIssue(issueClass);

                    t = reader["DocumentIssueResolveAction"];
                    var documentIssueResolveAction = t != null && t != DBNull.Value ? t.ToString().TrimEnd() : "";
                    docIssue.DocumentIssueResolveAction = documentIssueResolveAction;

                    t = reader["MessageParameter"];
                    docIssue.MessageParameter = t != null && t != DBNull.Value ? t.ToString() : "";

                    t = reader["MessagePrefix"];
                    docIssue.MessagePrefix = t != null && t != DBNull.Value ? t.ToString() : "";

                    t = reader["Message"];
                    docIssue.Message = t != null && t != DBNull.Value ? t.ToString() : "";

                    t = reader["LogType"];
                    docIssue.LogType = t != null && t != DBNull.Value ? t.ToString() : "";

                    // The unboxing cast requires the key column to come back as a 64-bit integer.
                    // Any other type throws InvalidCastException.
                    docIssue.Id = (long) reader[PrimaryKeyColumnName];
                }
            }

            return docIssue;
        }

        private List<LogEntry> GetLogEntries(IDataReader reader)
        {
            var retList = new List<LogEntry>();

            while (reader.Read())
            {
                var logEntry = CreateFromReader(reader);

                retList.Add(logEntry);
            }

            return retList;
        }

        /// <summary>
        /// Maps one row of _selectQuery to a LogEntry. NULL text becomes "", a NULL TimeStamp
        /// becomes DateTime.MinValue, and NULL ProcessId, Revision and Id become -1.
        /// </summary>
        private LogEntry CreateFromReader(IDataReader reader)
        {
            var ret = new LogEntry();

            var t = reader["ArchiveId"];
            ret.ArchiveId = t != null && t != DBNull.Value ? t.ToString().TrimEnd() : "";

            t = reader["Message"];
            ret.Message = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["OtherInfo"];
            ret.OtherInfo = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["TimeStamp"];
            // Convert.ToDateTime accepts any convertible value, unlike the direct casts used
            // further down.
            ret.TimeStamp = t != null && t != DBNull.Value ? Convert.ToDateTime(t) : DateTime.MinValue;

            t = reader["LogType"];
            ret.LogType = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["Stationname"];
            ret.Stationname = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["Username"];
            ret.Username = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["MessageParameter"];
            ret.MessageParameter = t != null && t != DBNull.Value ? t.ToString() : "";


            t = reader["MessagePrefix"];
            ret.MessagePrefix = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["DocumentIssue"];
            ret.DocumentIssue = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["DocumentIssueResolveAction"];
            ret.DocumentIssueResolveAction = t != null && t != DBNull.Value ? t.ToString() : "";

            t = reader["ProcessId"];
            // Unboxing with (int) requires ProcessId and Revision to come back as 32-bit integers.
            // Any other column type throws here.
            ret.ProcessId = t != null && t != DBNull.Value ? (int)t : -1;

            t = reader["Revision"];
            ret.Revision = t != null && t != DBNull.Value ? (int)t : -1;

            t = reader[PrimaryKeyColumnName];
            // Unlike GetDocumentIssue, a NULL key gives -1 instead of throwing.
            ret.Id = t != null && t != DBNull.Value ? (long)t : -1;

            return ret;
        }

        public int ClearLogByArchiveId(string archiveId)
        {
            return ClearLogByArchiveId(archiveId, null);
        }

        /// <summary>
        /// Removes a document's revision counter row and then its log entries, either for all
        /// stations or for one station, and returns the number of Ids selected for deletion.
        /// </summary>
        public int ClearLogByArchiveId(string archiveId, string stationName)
        {
            if (string.IsNullOrEmpty(archiveId))
            {
                throw new ArgumentNullException(nameof(archiveId));
            }

            try
            {
                //Frist remove the logEntyRevisionDocuments
                DeleteLogEntryRevisionForDocuments(archiveId);

                // The counter row is already gone, so GetNextRevisionForStation falls back to
                // Max(Revision) over whatever rows remain. After a full clear, that restarts
                // numbering at 1.
                return ClearLogByArchiveIdBlockWise(archiveId, stationName);

               
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes the stored revision counter for one ArchiveId. It deletes nothing if no counter
        /// row exists.
        /// </summary>
        private void DeleteLogEntryRevisionForDocuments(string archiveId)
        {
            var command = "DELETE FROM LogEntryRevisionForDocuments WHERE ArchiveId=@archIdx";

            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

            using (var dbCommand = Statics.GetCommand(command, DBConnection))
            {
                var dbParam = Database.GetDbParameter("archIdx", archiveId, DBConnection.Connection);
                dbCommand.Parameters.Add(dbParam);

                dbCommand.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Deletes the entries whose OtherInfo equals the given barcode and returns the number of
        /// Ids found. A null or empty value throws first.
        /// </summary>
        public int ClearLogByBarcode(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                throw new ArgumentNullException(nameof(barcode));
            }

            try
            {
               

               return ClearLogByBarcodeBlockWise(barcode);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The cutoff is now minus the given number of days. For example, 30 deletes Debug rows
        /// older than 30 days, and a negative value moves the cutoff into the future.
        /// </summary>
        public int RemoveDebugLogEntries(int daysUntilExpire)
        {
            DateTime expireDate = DateTime.Now.AddDays(-daysUntilExpire);

            _log.InfoFormat(
                $"Ältere LogEntries werden nach dem {expireDate.ToStringByDefaultFormat()} gelöscht ({daysUntilExpire} Tage)");

            return RemoveDebugLogEntries(expireDate);
        }
        /// <summary>
        /// Same cutoff rule, but rows of every LogType and station are deleted.
        /// </summary>
        public int RemoveLogEntries(int daysUntilExpire)
        {
            DateTime expireDate = DateTime.Now.AddDays(-daysUntilExpire);

            return RemoveLogEntries(expireDate);
        }

        /// <summary>
        /// Same cutoff rule, limited to rows whose StationName is 'Statistik'.
        /// </summary>
        public int RemoveStatisticLogEntries(int daysUntilExpire)
        {
            DateTime expireDate = DateTime.Now.AddDays(-daysUntilExpire);

            return RemoveStatisticLogEntries(expireDate);
        }

        /// <summary>
        /// A future cutoff returns 0 without touching the database.
        /// </summary>
        public int CleanLogEntriesForNonExistingDocuments(DateTime deleteOlderThanDateTime)
        {
            if (deleteOlderThanDateTime > DateTime.Now)
            {
                return 0;
            }

            try
            {
                // A cutoff earlier than the value DateTimeMinMaxHelper.GetSmalldatetime returns is
                // raised to that value before it is bound.
                DateTime minDate = DateTimeMinMaxHelper.GetSmalldatetime();
                if (deleteOlderThanDateTime < minDate)
                {
                    deleteOlderThanDateTime = minDate;
                }

                return CleanLogEntriesForNonExistingDocumentsBlockWise(deleteOlderThanDateTime);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes in one statement rather than in blocks, and it includes rows whose TimeStamp
        /// equals the cutoff. A future cutoff returns without any database call.
        /// </summary>
        public void DeleteOldLogEntries(DateTime deleteOlderThanDateTime)
        {
            if (deleteOlderThanDateTime > DateTime.Now)
            {
                return;
            }

            try
            {
                // Uses <= here, while the block-wise removals use a strict comparison that leaves
                // rows exactly at the cutoff.
                string command = "DELETE FROM LogEntries WHERE TimeStamp <= @deleteOlderThanDateTime";

                command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(command, DBConnection))
                {
                    cmd.CommandTimeout = 1800; // 30 minutes
                    DbParameter param = Database.GetDbParameter("deleteOlderThanDateTime", deleteOlderThanDateTime,
                        DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the next revision number for a document and stores it as the new counter value.
        /// The stationName argument is only validated and used in the debug message.
        /// </summary>
        public int GetNextRevisionForStation(string archiveId, string stationName)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (string.IsNullOrEmpty(stationName)) throw new ArgumentNullException(nameof(stationName));

            int revision;

            try
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();

                // Reads the stored counter. A missing row comes back as 0.
                revision = GetCurrentRevisionForDocumentFromLogEntryRevisionForDocuments(archiveId);

                bool update = false;

                // Without a counter, the highest Revision already written to LogEntries is the
                // base, and a new counter row is inserted. For example, a Max(Revision) of 2
                // returns 3 and inserts the value 3.
                if (revision <= 0)
                {
                    update = true;
                    revision = GetCurrentRevisionForDocument(archiveId);
                }

                // The counter holds the last revision handed out, so the returned value is always
                // one above the base, which makes 1 the first revision of a new document.
                revision += 1;

                if (update)
                {
                    InsertRevision(archiveId, revision);
                }
                else
                {
                    // If the counter row disappeared after it was read, the update changes 0 rows,
                    // and the value is inserted instead.
                    var result = UpdateRevision(archiveId, revision);

                    if (!result)
                    {
                        InsertRevision(archiveId, revision);
                    }

                }

                stopWatch.Stop();
                TimeSpan ts = stopWatch.Elapsed;
                // Format and display the TimeSpan value.
                string elapsedTime = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(ts);

                $"GetNextRevisionForStation for {archiveId} of {stationName} in {elapsedTime}".WriteLine4Debug(true);

            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return revision;
        }

        /// <summary>
        /// Adds a counter row for a document. A blank ArchiveId or a revision of 0 or below is
        /// rejected before any SQL runs.
        /// </summary>
        public virtual void InsertRevision(string archiveId, int revision)
        {
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (revision <= 0) throw new ArgumentOutOfRangeException(nameof(revision));

            try
            {

                var insertLogEntryCommand =
                    "INSERT INTO LogEntryRevisionForDocuments (ArchiveId,Revision) " +
                    "VALUES (" +
                    "@archiveidx," +
                    "@revisionx" +
                    ");";

                insertLogEntryCommand = Database.AdjustSqlCommandForOracle(insertLogEntryCommand, DBConnection.Connection);

                using (var insertLogEntryDbCommand =
                    Statics.GetCommand(insertLogEntryCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveidx", archiveId, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    param = Database.GetDbParameter("revisionx", revision, DBConnection.Connection);
                    insertLogEntryDbCommand.Parameters.Add(param);

                    insertLogEntryDbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                //Normaly we will try to insert at the very first revision AND second revision time again
                //If the first try failed due to a concurrency issue, the second/third try should work. 
                //If we need to log the first error as warn, we could never be shure that we tried to insert at the second time. 
                //So we do not write a warning log here. An error will be occure on the second insert. 
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Update revision; if revision was updated return true
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="revision"></param>
        /// <returns></returns>
        public virtual bool UpdateRevision(string archiveId, int revision)
        {
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            if (revision <= 0) throw new ArgumentOutOfRangeException(nameof(revision));

            try
            {

                var updateLogEntryRevisionCommand =
                    "UPDATE LogEntryRevisionForDocuments SET Revision=@revisionx WHERE ArchiveId=@archiveidx;";

                updateLogEntryRevisionCommand = Database.AdjustSqlCommandForOracle(updateLogEntryRevisionCommand, DBConnection.Connection);

                using (var updateLogEntryDbCommand =
                    Statics.GetCommand(updateLogEntryRevisionCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveidx", archiveId, DBConnection.Connection);
                    updateLogEntryDbCommand.Parameters.Add(param);

                    param = Database.GetDbParameter("revisionx", revision, DBConnection.Connection);
                    updateLogEntryDbCommand.Parameters.Add(param);

                    // ExecuteNonQueryWithRetry returns the number of affected rows. Zero means no
                    // counter row exists for this ArchiveId.
                    var updateCount = updateLogEntryDbCommand.ExecuteNonQueryWithRetry();


                    // More than one matching counter row still counts as success, and all of them
                    // receive the same value.
                    return updateCount >= 1;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the stored counter for a document, or 0 when no row exists.
        /// </summary>
        public int GetCurrentRevisionForDocumentFromLogEntryRevisionForDocuments(string archiveId)
        {
            var revision = 0;
            var cmdText = "SELECT Revision FROM LogEntryRevisionForDocuments WITH (NOLOCK) WHERE ArchiveId=@archIdx;";

            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

            var cmd = Statics.GetCommand(cmdText, DBConnection);
            try
            {
                using (cmd)
                {
                    cmd.CommandTimeout = 120;
                    var param = Database.GetDbParameter("archIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    var x = cmd.ExecuteScalarWithRetry();

                    // Only a boxed int is accepted. Null, DBNull or any other numeric type leaves
                    // the result at 0.
                    if (x is int)
                    {
                        revision = (int)x;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Error at " + cmd.GetCommandTextWithParameters());
                _log.Error(e);
                throw;
            }

            return revision;
        }

        public int GetCurrentRevisionForDocument(string archiveId, string[] stationsToFilter = null)
        {
            var revision = 0;
            // A null or empty station array adds no filter, so the maximum is taken over all
            // stations.
            var stationFilter = stationsToFilter != null &&
                                stationsToFilter.Length > 0
                ? GetStationFilter(stationsToFilter)
                : "";
            var logEntryTypeFilter = string.Empty;
            var cmdText = "SELECT Max(Revision) FROM LogEntries WITH (NOLOCK) WHERE ArchiveId=@archIdx " + stationFilter + logEntryTypeFilter + ";";

            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

            var cmd = Statics.GetCommand(cmdText, DBConnection);
            try
            {
                using (cmd)
                {
                    cmd.CommandTimeout = 120;
                    var param = Database.GetDbParameter("archIdx", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    var x = cmd.ExecuteScalarWithRetry();

                    // Max over no rows returns DBNull, which is not an int, so a document without
                    // revisions gives 0. The caller turns 0 into "Revision IS NULL".
                    if (x is int)
                    {
                        revision = (int)x;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Error at " + cmd.GetCommandTextWithParameters());
                _log.Error(e);
                throw;
            }

            return revision;
        }

        /// <summary>
        /// Counts every row in LogEntries, converting the scalar result with Convert.ToInt32. The
        /// command timeout is 60 seconds.
        /// </summary>
        public int CountAllLogEntries()
        {
            var cmdText = "SELECT COUNT(*) FROM LogEntries WITH (NOLOCK);";

            cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    cmd.CommandTimeout = 60;
                    return Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Loads every entry with a TimeStamp at or before endDate, ordered by time, into memory at
        /// once.
        /// </summary>
        public IList<LogEntry> GetLogEntriesOlderThen(DateTime endDate)
        {
            try
            {
                //IF you add columns to _selectQuery please change CreateFromReader
                string cmdText = _selectQuery +
                                 "WHERE TimeStamp <= @endDate " +
                                 "ORDER BY TimeStamp;";

                cmdText = Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(cmdText, DBConnection))
                {
                    var param = Database.GetDbParameter("endDate", endDate, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetLogEntries(reader);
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
        /// Changes LogType on every row that matches the entry's ArchiveId, Message and Revision.
        /// Several rows may be updated.
        /// </summary>
        public void UpdateLogType(LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));
            if (string.IsNullOrEmpty(logEntry.ArchiveId)) throw new ArgumentNullException(nameof(logEntry.ArchiveId));
            if (string.IsNullOrEmpty(logEntry.Message)) throw new ArgumentNullException(nameof(logEntry.Message));
            // A negative Revision is rejected, while 0 is allowed and matches rows whose Revision
            // is NULL.
            if (logEntry.Revision < 0) throw new ArgumentNullException(nameof(logEntry.Revision));
            if (logEntry.LogType == null) throw new ArgumentNullException(nameof(logEntry.LogType));


            try
            {
                // Revision 0 uses IS NULL because Insert stores 0 as NULL, and an equality test
                // would never match NULL.
                var cmdText =
                    "UPDATE LogEntries SET LogType=@logTypex WHERE ArchiveId=@archiveidx AND Message=@messagex AND " +
                    (logEntry.Revision > 0 ? "Revision=@revisionx" : "Revision IS NULL");


                using (var cmd =
                    Statics.GetCommand(cmdText, DBConnection))
                {
                    object t = logEntry.LogType.Truncate4Datebase(BlockSize);
                    var param = Database.GetDbParameter("logTypex", t, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("archiveidx", logEntry.ArchiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The message is trimmed and truncated the same way Insert does it, so it
                    // equals the stored text. Split messages are not matched this way.
                    t = logEntry.Message.Trim(' ', '\r', '\n', '\t').Truncate4Datebase(2000, _log);
                    param = Database.GetDbParameter("messagex", t, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // The parameter is added even when the SQL uses IS NULL and does not reference
                    // it.
                    t = logEntry.Revision > 0 ? logEntry.Revision : Convert.DBNull;
                    param = Database.GetDbParameter("revisionx", t, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion method implementations

        #region helpers

        /// <summary>
        /// Builds "AND Stationname IN (...) " from the array. For example, ["OCR"] gives "AND
        /// Stationname IN ('OCR') ". An empty array gives "", and a null array throws in foreach.
        /// </summary>
        private string GetStationFilter(string[] stationsToFilter)
        {
            var filterStation = "";

            foreach (var s in stationsToFilter)
            {
                // A null element becomes '' because the null-conditional Replace yields null,
                // which concatenates as empty.
                filterStation += "'" + s?.Replace("'", "''") + "',";
            }

            filterStation = filterStation.Trim(',');

            // The trailing space lets the next filter or ORDER BY be appended directly.
            var stationFilter = filterStation.Length > 0 ? "AND Stationname IN (" + filterStation + ") " : "";
            return stationFilter;
        }

        /// <summary>
        /// Ends with a space so a WHERE clause can be appended. The selected columns must all be
        /// read by CreateFromReader and GetDocumentIssue.
        /// </summary>
        private const string _selectQuery =
            "SELECT Id, ArchiveId, Message, TimeStamp, OtherInfo, LogType, Stationname, Username, MessageParameter, MessagePrefix, DocumentIssue, DocumentIssueResolveAction, ProcessId, Revision FROM LogEntries WITH (NOLOCK) ";

        /// <summary>
        /// Picks the Id query with or without the station condition and returns the number of Ids
        /// it deleted by statement.
        /// </summary>
        private int ClearLogByArchiveIdBlockWise(string archiveId, string stationname)
        {
            int retVal;

            // A null or blank station deletes the document's rows for all stations. Values are
            // bound in order as @para0 and @para1.
            if (string.IsNullOrWhiteSpace(stationname))
            {
                
                ExecuteSqlBlockWise(
              "SELECT Id FROM dbo.LogEntries WITH (NOLOCK) WHERE ArchiveId=@para0;",
              BlockWiseDeleteByIdStatementTemplate, "ClearLogByArchiveIdBlockWise", out var count, archiveId);

                retVal = count;

            }
            else
            {
    
 

                ExecuteSqlBlockWise(
              "SELECT Id FROM dbo.LogEntries WITH (NOLOCK) WHERE ArchiveId=@para0 AND Stationname=@para1;",
              BlockWiseDeleteByIdStatementTemplate, "ClearLogByArchiveIdBlockWise", out var count,archiveId, stationname);

                retVal = count;
            }

            return retVal;

        }

        /// <summary>
        /// Public and without its own argument check; ClearLogByBarcode adds the null or empty
        /// guard.
        /// </summary>
        public int ClearLogByBarcodeBlockWise(string barcode)
        {
            ExecuteSqlBlockWise(
                "SELECT Id FROM dbo.LogEntries WITH (NOLOCK) WHERE OtherInfo=@para0;",
                BlockWiseDeleteByIdStatementTemplate, "ClearLogByBarcodeBlockWise", out var count,barcode);

            return count;
        }

        /// <summary>
        /// Strict comparison: a row stamped exactly at the cutoff is kept.
        /// </summary>
        private int RemoveDebugLogEntries(DateTime expireDate)
        {
            ExecuteSqlBlockWise(
                "SELECT Id FROM dbo.LogEntries WHERE @para0 > TimeStamp AND LogType = 'Debug';",
                BlockWiseDeleteByIdStatementTemplate, "RemoveDebugLogEntries", out var count, expireDate);

            return count;
        }

        private int RemoveLogEntries(DateTime expireDate)
        {
            ExecuteSqlBlockWise(
                "SELECT Id FROM dbo.LogEntries WHERE @para0 > TimeStamp;",
                BlockWiseDeleteByIdStatementTemplate, "RemoveDebugLogEntries", out var count, expireDate);

            return count;
        }

        private int RemoveStatisticLogEntries(DateTime expireDate)
        {
            ExecuteSqlBlockWise(
                "SELECT Id FROM dbo.LogEntries WHERE @para0 > TimeStamp AND StationName = 'Statistik';",
                BlockWiseDeleteByIdStatementTemplate, "RemoveDebugLogEntries", out var count, expireDate);

            return count;
        }

        /// <summary>
        /// Selects rows that are Debug, Info or on station Statistik, that belong to one of the
        /// listed stations, that are older than the cutoff and whose ArchiveId has no document.
        /// Under SQL NOT IN rules, a NULL ArchiveId is not selected while Documents has rows.
        /// </summary>
        private int CleanLogEntriesForNonExistingDocumentsBlockWise(DateTime deleteOlderThanDateTime)
        {
            ExecuteSqlBlockWise(
                "SELECT Id FROM dbo.LogEntries " +
                " WHERE (LogType IN ('Debug','Info') OR StationName = 'Statistik' ) " +
                " AND StationName IN ('Erkennung','Statistik', 'OCR', 'Erfassung', 'Nacherfassung', 'Global') " +
                " AND TimeStamp < @para0 " +
                " AND ArchiveId NOT IN (SELECT Id FROM dbo.Documents WITH (NOLOCK));"
                , BlockWiseDeleteByIdStatementTemplate, "CleanLogEntriesForNonExistingDocumentsBlockWise", out var count,
                deleteOlderThanDateTime);

            return count;
        }

        /// <summary>
        /// Collects every matching Id first, then deletes them in batches of statements run through
        /// RunSqlCommand with a 300-second timeout. processedStatements counts the statements
        /// built, which can differ from the number of rows actually deleted.
        /// </summary>
        private void ExecuteSqlBlockWise(string selectPkValuesCommand, string blockCommandTemplate, string logingName, out int processedStatements,
            params object[] selectPkValuesCommandParameter)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            processedStatements = 0;
            int block = 0;
            try
            {
                _log.Info(logingName + " - start blockwise operation");

                var sw = Stopwatch.StartNew();
                _log.Debug(logingName + " - collecting pk values ...");
                // All Ids are loaded into memory before any delete runs, so rows that match after
                // this point are not included.
                Queue<long> pkValues = GetPkValuesToProcessByStatement(selectPkValuesCommand, selectPkValuesCommandParameter);
                sw.Stop();
                _log.Debug($"{logingName} - ... pk values count '{pkValues.Count}'");
                _log.InfoFormatOrConsole($"{logingName} - collecting pk values took {sw.ElapsedMilliseconds} ms");

                var sb = new StringBuilder();
                var count = 0;
                // Integer truncation of the division. For example, 250 Ids gives 2, and this
                // number appears only in the progress messages.
                var blockCount = pkValues.Count > 0 ? (int)(((decimal)pkValues.Count) / BlockSize) : 0;

                while (pkValues.Any())
                {
                    block++;
                    sw.Restart();

                    var msg = $"{logingName} - building block {block}/{blockCount} ... ";
                    _log.Debug(msg);
                    msg.WriteLine4Debug(true);

                    // count starts at 0 and the loop runs while it is 100 or less, so a full block
                    // holds 101 statements. With 250 Ids, the blocks hold 101, 101 and 48
                    // statements.
                    while (pkValues.Any() && count <= BlockSize)
                    {
                        var pkValue = pkValues.Dequeue();
                        sb.AppendFormat(blockCommandTemplate, pkValue);
                        sb.AppendLine();
                        count++;
                        processedStatements++;
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{logingName} - building block {block} with {count - 1} statements took {sw.ElapsedMilliseconds} ms");
                    }
                    sw.Restart();
                    _log.Debug($"{logingName} - executing block {block} ...");


                    var command = sb.ToString();

                    if (DebugTools.IsDeveloperPC())
                    {
                        command.WriteLine4Debug(true);
                    }


                    // Each block is sent as one batch of DELETE statements separated by new lines.
                    // An exception stops the loop and leaves the remaining Ids undeleted.
                    RunSqlCommand(command,300);
                    sw.Stop();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{logingName} - executing block {block} took {sw.ElapsedMilliseconds} ms");
                    }
                    // The counter and the builder are reset so the next block starts empty.
                    count = 0;
                    sb.Clear();
                }
            }
            finally
            {
                // Runs in finally, so the summary is logged even when a block fails. The exception
                // still propagates to the caller.
                stopwatch.Stop();
                _log.InfoFormatOrConsole($"{logingName} - blockwise operation with {processedStatements} statements in {block} blocks " +
                                     $"took '{stopwatch.ElapsedMilliseconds}' ms");
            }

        }

        /// <summary>
        /// Runs the Id query and returns the values of its first column in read order. The command
        /// timeout is 300 seconds.
        /// </summary>
        Queue<long> GetPkValuesToProcessByStatement(string selectPkValuesCommand, params object[] selectPkValuesCommandParameter)
        {
            Queue<long> retQueue = new Queue<long>();
            try
            {
                using (var cmd =
                    Statics.GetCommand(selectPkValuesCommand, DBConnection))
                {
                    cmd.CommandTimeout = 300;

                    for (int i = 0; i < selectPkValuesCommandParameter.Length; i++)
                    {
                        // Parameters are named by position: the first value becomes @para0 and the
                        // second @para1, matching the placeholders in the callers' queries.
                        var param = Database.GetDbParameter("para" + i, selectPkValuesCommandParameter[i], DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt64 requires the first column to be a 64-bit integer. Any other
                            // type throws.
                            retQueue.Enqueue(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return retQueue;
        }

        #endregion helpers
    }
}
