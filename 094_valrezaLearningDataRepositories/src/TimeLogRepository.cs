/*
 * Stores and reads time log entries in the TimeLogEntries table, using the connection of the unit
 * of work that is handed to the base class. Insert writes one entry and copies the generated key
 * back onto it. GetTimeLogEntries builds a filtered SELECT and turns each row into an entry
 * through CreateFromReader, and CleanTimeLogEntries deletes old rows. Each public method passes
 * its SQL through Database.AdjustSqlCommandForOracle, binds its values with
 * Database.GetDbParameter and runs the command with a retrying execute call. Errors are logged
 * through the shared static logger and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Data.IRepositories.TimeLog;

namespace valreza.Learning.Data.Repositories
{
    public class TimeLogRepository : RepositoryBase, ITimeLogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (TimeLogRepository));

        public TimeLogRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public void Insert(TimeLogEntry timeLogEntry)
        {
            // A null entry is rejected before anything is logged or sent to the database.
            if (timeLogEntry == null) throw new ArgumentNullException("timeLogEntry");

            _log.DebugFormat("TimeLogEntry: Type:{0} ArchiveId:{1} PIT:{2}", timeLogEntry.ActionType,
                timeLogEntry.ArchiveId, timeLogEntry.TimeStamp);

            try
            {
                const string sql =
                    "INSERT INTO TimeLogEntries(ArchiveId,ActionType,TimeStamp,UserId,Context,UserName) " +
                    "VALUES (@archiveidx,@actiontypex,@timestampx,@useridx,@contextx,@userName);" +
                    "SELECT scope_Identity();";
                using (var cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    object valueObj;

                    // A null or empty ArchiveId is stored as database NULL, not as an empty
                    // string. Context is handled the same way below, while a null UserName is
                    // stored as an empty string instead.
                    valueObj =
                        (!String.IsNullOrEmpty(timeLogEntry.ArchiveId)) ? (object) timeLogEntry.ArchiveId : Convert.DBNull;
                    var archiveidx = Database.GetDbParameter("archiveidx", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(archiveidx);

                    valueObj = timeLogEntry.ActionType;
                    var actiontype = Database.GetDbParameter("actiontypex", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(actiontype);

                    valueObj = timeLogEntry.TimeStamp;
                    var timestouch = Database.GetDbParameter("timestampx", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(timestouch);

                    valueObj = timeLogEntry.UserId;
                    var userid = Database.GetDbParameter("useridx", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(userid);

                    valueObj = timeLogEntry.UserName ?? "";
                    var userName = Database.GetDbParameter("userName", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(userName);

                    valueObj = !string.IsNullOrEmpty(timeLogEntry.Context) ? (object) timeLogEntry.Context : DBNull.Value;
                    var context = Database.GetDbParameter("contextx", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(context);

                    int newId = 0;
                    
                    // When GetOracleOutputParameter returns a parameter, the new key is read from
                    // that output parameter after ExecuteNonQueryWithRetry. When it returns null,
                    // the key comes from the trailing scope_Identity() SELECT through
                    // ExecuteScalarWithRetry.
                    var oraRetParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if(oraRetParam != null)
                    {
                        cmd.Parameters.Add(oraRetParam);
                        cmd.ExecuteNonQueryWithRetry();
                        newId = Convert.ToInt32(oraRetParam.Value);
                    }
                    else
                    {
                        newId = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    
                    // The key is written back so that the caller's object carries its database Id
                    // once Insert returns.
                    timeLogEntry.Id = newId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // still see the database error after it has been logged.
                throw;
            }
        }

        public List<TimeLogEntry> GetTimeLogEntries(DateTime from, DateTime to, List<TimeLogActionType> actionTypes)
        {
            if(actionTypes == null) throw new ArgumentNullException("actionTypes");

            try
            {
                // {0} is a slot for an optional action type filter. Both time bounds are
                // exclusive, so an entry stamped exactly at from or exactly at to is not returned.
                var sql = "Select Id,ArchiveId,ActionType,TimeStamp,UserId,Context from TimeLogEntries where TimeStamp > @fromx and TimeStamp < @tox {0};";

                // where clauses
                if(actionTypes.Count > 0)
                {
                    var whereClauses = "";
                    // Each placeholder is named from the action type plus its position in the
                    // list, so a type listed twice still gets two distinct names. For two types
                    // named A and B, whereClauses becomes " ActionType=@A0 OR ActionType=@B1", and
                    // the query then ends with "AND ( ActionType=@A0 OR ActionType=@B1);".
                    int i = 0;
                    foreach(var actionType in actionTypes)
                    {
                        if(!String.IsNullOrEmpty(whereClauses))
                            whereClauses += " OR";
                        whereClauses += " ActionType=@" + actionType.ToString() + i.ToString();
                        i++;
                    }
    
                    sql = String.Format(sql, "AND (" + whereClauses + ")");
                }
                else
                {
                    // An empty list fills the slot with nothing, so entries of every action type
                    // in the time range are returned.
                    sql = String.Format(sql, "");
                }

                using (var cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {

                    object valueObj;
                    valueObj = from;
                    var fromx = valreza.Data.Database.GetDbParameter("fromx", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(fromx);

                    valueObj = to;
                    var tox = valreza.Data.Database.GetDbParameter("tox", valueObj, DBConnection.Connection);
                    cmd.Parameters.Add(tox);

                    // Add parameters for where clause
                    {
                        // This loop must produce the same names in the same order as the loop that
                        // built the SQL text, or a placeholder would be left without a matching
                        // parameter.
                        int i = 0;
                        foreach(var actionType in actionTypes)
                        {
                            var param = valreza.Data.Database.GetDbParameter(actionType.ToString() + i.ToString(), actionType, DBConnection.Connection);
                            cmd.Parameters.Add(param);
                            i++;
                        }
                    }
        
                    // Execute query, process results
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // The reader is disposed by the using block only after the whole list has
                        // been filled.
                        return GetTimeLogEntries(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void CleanTimeLogEntries(DateTime deleteOlderThanDateTime)
        {
            try
            {
                // Only rows older than the given time whose ArchiveID is not among the IDs in
                // Documents are deleted. Entries belonging to documents that still exist are kept,
                // however old they are.
                const string sql = "DELETE FROM dbo.TimeLogEntries WHERE ArchiveID NOT IN(SELECT ID FROM dbo.Documents) AND TimeStamp < @deleteOlderThanDateTime;";
                using (var cmd = Statics.GetCommand(Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection), DBConnection))
                {
                    var deleteOlderThanDateTimeX = Database.GetDbParameter("deleteOlderThanDateTime", deleteOlderThanDateTime, DBConnection.Connection);
                    cmd.Parameters.Add(deleteOlderThanDateTimeX);

                    int noRowsDeleted = cmd.ExecuteNonQueryWithRetry();

                    // A run that deletes no rows writes no info log.
                    if(noRowsDeleted > 0) _log.InfoFormat("Deleted {0} Rows", noRowsDeleted);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private List<TimeLogEntry> GetTimeLogEntries(IDataReader reader)
        {
            var result = new List<TimeLogEntry>();
            while (reader.Read())
            {
                TimeLogEntry timeLogEntry = CreateFromReader(reader);
                result.Add(timeLogEntry);
            }
            return result;
        }

        /// <summary>
        /// Returns the first row as an entry, or null when the reader has no rows. Any further rows
        /// are left unread.
        /// </summary>
        private TimeLogEntry GetTimeLogEntry(IDataReader reader)
        {
            while (reader.Read())
            {
                return CreateFromReader(reader);
            }
            return null;
        }
        
        /// <summary>
        /// A column value that is null or DBNull falls back to a default: -1 for Id and UserId,
        /// null for ArchiveId and Context, CreatedDocument for ActionType, and DateTime.MinValue
        /// for TimeStamp.
        /// </summary>
        private TimeLogEntry CreateFromReader(IDataReader reader)
        {
            TimeLogEntry timeLogEntry = new TimeLogEntry();
            
            object value = reader["Id"];
            timeLogEntry.Id = (value != null && value != DBNull.Value) ? Convert.ToInt32(value) : -1;

            value = reader["ArchiveId"];
            // Trailing whitespace is trimmed from the text columns, ArchiveId here and Context
            // below.
            timeLogEntry.ArchiveId = (value != null && value != DBNull.Value) ? value.ToString().TrimEnd() : null;

            value = reader["ActionType"];
            // This is an unboxing cast to the enum, so the boxed column value must be of the
            // enum's underlying integral type or the cast throws.
            timeLogEntry.ActionType = (value != null && value != DBNull.Value) ? (TimeLogActionType)value : TimeLogActionType.CreatedDocument;

            value = reader["TimeStamp"];
            timeLogEntry.TimeStamp = (value != null && value != DBNull.Value) ? Convert.ToDateTime(value) : DateTime.MinValue;

            value = reader["UserId"];
            timeLogEntry.UserId = (value != null && value != DBNull.Value) ? Convert.ToInt32(value) : -1;

            value = reader["Context"];
            timeLogEntry.Context = (value != null && value != DBNull.Value) ? value.ToString().TrimEnd() : null;

            return timeLogEntry;
        }
    }
}
