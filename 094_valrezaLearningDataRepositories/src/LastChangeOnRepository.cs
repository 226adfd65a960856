/*
 * Reads the most recent LastChangeOn timestamp from the database, either as one maximum over a
 * fixed set of configuration tables or for a single named table, and also counts rows per table.
 * Every query runs on the inherited DBConnection, which each method opens and closes again in a
 * finally block. Results are kept in static fields shared by all instances: a 60-second window for
 * the combined timestamp and per-table dictionaries that hold the last successful value, which is
 * what a caller gets back when a query fails. The HasDeletedColumn flag makes the per-table
 * queries skip rows whose Deleted column is 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.AF.Common.Converter;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Repository for all type of data; e.g. 
    /// 1)all records changed or inserted after a specific date
    /// 2)all records of a table sorted by LastChangeOn Descending
    /// </summary>

    public class LastChangeOnRepository : RepositoryBase, ILastChangeOnRepository
    {
        /// <summary>
        /// Shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (LastChangeOnRepository));
        /// <summary>
        /// Static running maximum over the configuration tables. It is only raised, never lowered,
        /// so a later query that finds older values leaves it unchanged.
        /// </summary>
        private static DateTime _valbeNoronfigLastChangeOnResult = DateTime.MinValue;
        /// <summary>
        /// Time of the last query attempt or failure. GetLastChangeOn() compares it with
        /// DateTime.Now to decide whether its 60-second window still applies.
        /// </summary>
        private static DateTime _lastValbeNoronfigLastChangeOnCheck = DateTime.MinValue;

        /// <summary>
        /// Last successful MAX(LastChangeOn) per table name. Every read and write locks the
        /// dictionary itself, because the cache is static and shared across instances and threads.
        /// </summary>
        private static readonly Dictionary<string, DateTime> _lastChangeOnPerTable = new Dictionary<string, DateTime>();

        /// <summary>
        /// Last successful row count per table name, guarded the same way. A missing entry shows up
        /// as -1 to callers.
        /// </summary>
        private static readonly Dictionary<string, int> _rowCountPerTable = new Dictionary<string, int>();

        /// <summary>
        /// Only letters, digits, underscore, dot and square brackets are accepted, so
        /// "dbo.[Orders]" passes while a name containing spaces, quotes or semicolons is rejected
        /// before it reaches the SQL text.
        /// </summary>
        private static readonly Regex _tableNamePattern = new Regex(@"^[A-Za-z0-9_\.\[\]]+$");

        /// <summary>
        /// Backs HasDeletedColumn. It is per instance, unlike the caches, and is read each time a
        /// per-table query is built.
        /// </summary>
        private bool _hasDeletedColumn;


        /// <summary>
        /// The unit of work goes to RepositoryBase, which supplies the DBConnection that every
        /// method here opens and closes.
        /// </summary>
        public LastChangeOnRepository(IUnitOfWork unitOfWork) 
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Grabs the last change on for each table and returns the highest datetime, 
        /// so as to conclude the most recent operation on db.
        /// A caching window of @secondsBetweenChecks is used to avoid frequent db requests and thus slow application.
        /// Returns DateTime.MinValue if "LastChangeOn" column cannot be retrieved from any of these views; which
        /// indicates a changed/damaged DatabaseStructure.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastChangeOn()
        {
            // The cache applies only if the last check was under 60 seconds ago and a real value
            // was found. With a check at 10:00:00, a call at 10:00:45 returns the cached value,
            // while one at 10:01:05 queries again. A cached DateTime.MinValue always triggers a
            // new query.
            if (_lastValbeNoronfigLastChangeOnCheck.AddSeconds(60) > DateTime.Now)
            {
                if (_valbeNoronfigLastChangeOnResult > DateTime.MinValue)
                {
                    // Retrieved already less than @secondsBetweenChecks ago: return timestamp from db
                    return _valbeNoronfigLastChangeOnResult;
                }
            }


            // Stamped before the query, and stamped again after it succeeds or fails, so the
            // window counts from the end of the most recent attempt.
            _lastValbeNoronfigLastChangeOnCheck = DateTime.Now;

            DBConnection.Open();

            // I don't know the reason for it, but this has helped a lot
            // Maybe the next for loop needs too long to fire the Open 
            // event. But I'm always speculating. I've just done what was possible from my side.
            WaitForOpenConnection(100, 1000);

            // The query yields one MAX row per table. UNION merges identical maxima, so fewer rows
            // than tables may come back.
            string commandText = GetCommandTextForValbeNoronfigLastChangeOn();

            try
            {
                using (IDbCommand cmd = commandText.GetCommand(DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Taken once the reader is open. It serves as the upper limit for every
                        // row below.
                        var systemTimeFromDb = DateTime.Now;

                        while (reader.Read())
                        {
                            object lastChangeOnAsObject = reader["LastChangeOn"];

                            var lastChangeOnDate = lastChangeOnAsObject.ToDateTime();

                            // A timestamp in the future is logged and clamped. If the database
                            // says 12:05 while the local clock reads 12:00, 12:00 is used, so the
                            // cached value can never be ahead of local time.
                            if (lastChangeOnDate > systemTimeFromDb)
                            {
                                _log.WarnFormat(
                                    String.Format("LastChangeOn {0} from DB is newer than current SystemTime {1}!",
                                        lastChangeOnDate, systemTimeFromDb));
                                lastChangeOnDate = systemTimeFromDb;
                            }

                            if (_valbeNoronfigLastChangeOnResult < lastChangeOnDate)
                            {
                                _valbeNoronfigLastChangeOnResult = lastChangeOnDate;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                _log.Error(exp);
                // Restamping after a failure makes calls during the next 60 seconds return the
                // cached value without querying again, as long as one exists.
                _lastValbeNoronfigLastChangeOnCheck = DateTime.Now;
                if (_valbeNoronfigLastChangeOnResult > DateTime.MinValue)
                {
                    // Exception occured: Do not retry less than @secondCheck with timestamp from db, 
                    // if _valbeNoronfigLastChangeOnResult already has been set to minimum date by one of those other queries.
                    return _valbeNoronfigLastChangeOnResult;
                }
                else
                {
                    // With no earlier value to fall back on, the original exception goes to the
                    // caller with its stack trace intact.
                    throw;
                }
            }
            finally
            {
                DBConnection.Close();
            }

            _lastValbeNoronfigLastChangeOnCheck = DateTime.Now;

            return _valbeNoronfigLastChangeOnResult;
        }


        /// <summary>
        /// Polls the connection state for at most timeToWaitInMilliseconds. With (100, 1000) that
        /// is 1000 / 100 = 10 checks, so the wait is at most about one second. It returns as soon
        /// as the state is Open and simply returns, without raising anything, if the connection
        /// never opens.
        /// </summary>
        private void WaitForOpenConnection(int millisecondsTCheckInterval, int timeToWaitInMilliseconds)
        {
            // It is safe (dividing without rest) in this context
            for (int i = 0; i < timeToWaitInMilliseconds / millisecondsTCheckInterval; i++)
            {
                if (DBConnection.Connection.State == ConnectionState.Open)
                {
                    return;
                }

                Thread.Sleep(millisecondsTCheckInterval);
            }
        }


        private string GetCommandTextForValbeNoronfigLastChangeOn()
        {
            // Covers eleven configuration tables. WITH (NOLOCK) lets the read go ahead without
            // waiting for locks held by other transactions.
            string commandText =
            "SELECT MAX(LastChangeOn) as LastChangeOn FROM Profiles WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Fields WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Tables WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Clients WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Doctypes WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM DoctypeFields WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM DoctypeTables WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Columns WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM CompletionFieldBehaviourSettings WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM LineItemTypes WITH (NOLOCK) " +
            "UNION SELECT MAX(LastChangeOn) FROM Scripts WITH (NOLOCK) " +
            "";

            // The text is passed, together with the live connection, to
            // Database.AdjustSqlCommandForOracle, and whatever that returns is what runs.
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);

            return commandText;
        }

        private static bool IsValidTableName(string tableName)
        {
            // Used by both per-table methods before a name is put into SQL.
            return _tableNamePattern.IsMatch(tableName);
        }

        /// <summary>
        /// Grabs LastChangeOn column value for the given table and stores the timestamp for subsequent checks.
        /// </summary>
        /// <param name="tableName">Name of the table</param>
        /// <returns>Max() value of [LastChangeOn] column. IF column content is empty DateTime.MinValue is returned.</returns>
        public DateTime GetLastChangeOn(string tableName)
        {
            DateTime result;
            // The cached value for the table is the starting result and the fallback. It is
            // DateTime.MinValue for a null name or a table not seen before.
            lock (_lastChangeOnPerTable)
            {
                if (tableName == null || !_lastChangeOnPerTable.TryGetValue(tableName, out result))
                {
                    result = DateTime.MinValue;
                }
            }

            // Null, empty or whitespace names never reach the database.
            if (string.IsNullOrWhiteSpace(tableName)) return result;

            if (!IsValidTableName(tableName))
            {
                _log.Error("Invalid table name.");
                return result;
            }

            // The name has already passed the pattern check. Any semicolons are removed before it
            // is put into the SELECT text.
            string selectCommand = string.Format("SELECT MAX(LastChangeOn) as LastChangeOn FROM {0} WITH (NOLOCK)",
                tableName.Replace(";", ""));

            if (HasDeletedColumn)
            {
                selectCommand += " WHERE Deleted <> 1";
            }

            try
            {
                DBConnection.Open();
                using (IDbCommand cmd = selectCommand.GetCommand(DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object lastChangeOnAsObject = reader["LastChangeOn"];

                            var lastChangeOnDate = lastChangeOnAsObject.ToDateTime();

                            // The result is the larger of the cached value and the database value.
                            // A newer database value replaces it, and an older one leaves the
                            // cached value as it is.
                            if (result < lastChangeOnDate)
                            {
                                result = lastChangeOnDate;
                            }
                        }
                    }
                }

                lock (_lastChangeOnPerTable)
                {
                    // Written only after the reader finishes without error, so a failed query
                    // leaves the cache untouched.
                    _lastChangeOnPerTable[tableName] = result;
                }
            }
            catch (SqlException exc)
            {
                // SqlException logs only its message, while any other exception is logged in full.
                // Either way the caller gets the fallback result instead of an exception.
                _log.Error(exc.Message);
                return result;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                return result;
            }
            finally
            {
                DBConnection.Close();
            }

            return result;
        }

        public int GetRowCountOf(string tableName)
        {
            // -1 means no count has ever been stored for this table. It is returned for null or
            // blank names and for any query that fails before a count is read.
            int result;
            lock (_rowCountPerTable)
            {
                if (tableName == null || !_rowCountPerTable.TryGetValue(tableName, out result))
                {
                    result = -1;
                }
            }

            if (string.IsNullOrWhiteSpace(tableName)) return result;

            if (!IsValidTableName(tableName))
            {
                _log.Error("Invalid table name.");
                return result;
            }

            // The name is safe to concatenate here only because it passed IsValidTableName above.
            string selectCommand = "SELECT Count(*) as ValueCount FROM " + tableName + " WITH (NOLOCK)";

            if (HasDeletedColumn)
            {
                selectCommand += " WHERE Deleted <> 1";
            }

            try
            {
                DBConnection.Open();
                using (IDbCommand cmd = selectCommand.GetCommand(DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object lastChangeOnAsObject = reader["ValueCount"];

                            // ToInt32 gives a nullable value here. If the conversion yields null,
                            // the earlier cached count or -1 is kept.
                            var lastChangeOnDate = lastChangeOnAsObject.ToInt32();

                            if (lastChangeOnDate != null)
                            {
                                // Unlike the timestamp methods, this takes the latest count even
                                // if it is smaller than the cached one.
                                result = lastChangeOnDate.Value;
                            }
                        }
                    }
                }

                lock (_rowCountPerTable)
                {
                    // The cache is updated only after a successful read, so later failures fall
                    // back to this count.
                    _rowCountPerTable[tableName] = result;
                }
            }
            catch (SqlException exc)
            {
                _log.Error(exc.Message);
                return result;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                return result;
            }
            finally
            {
                DBConnection.Close();
            }

            return result;
        }


        /// <summary>
        /// When true, both per-table queries add "WHERE Deleted &lt;&gt; 1", so rows marked deleted
        /// are not counted or used for the maximum. The combined configuration query ignores this
        /// flag.
        /// </summary>
        public bool HasDeletedColumn
        {
            get { return _hasDeletedColumn; }
            set { _hasDeletedColumn = value; }
        }
    }
}
