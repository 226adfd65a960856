/*
 * Maintains rows in the Tracking table for documents being worked on at workstations. A row is
 * inserted with its start time and later stamped with an end time, and all rows of one document
 * can be deleted. Each public method builds a statement object from one of the nested SqlStmt
 * subclasses, turns it into a SqlCommand and runs it on the IDataBaseSource given to the
 * constructor. A private lock serialises the three methods, so one instance runs only one tracking
 * statement at a time.
 */
using System;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Data;

using valreza.AF.Common.Logging;
using System.Data.SqlClient;

namespace valreza.Workflow.Supervisor
{
    public class TrackingRepository : ITrackingRepository
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(TrackingRepository));
        readonly IDataBaseSource _dbsrv;

        /// <summary>
        /// The lock is per instance; two repository instances do not block each other.
        /// </summary>
        readonly object _thisLock = new object();

        public TrackingRepository(IDataBaseSource dbServerIn)
        {
            // The data source is required, since every method executes through it.
            if (dbServerIn == null) throw new ArgumentNullException("dbServerIn");
            _dbsrv = dbServerIn;

            if (_log.IsDebugEnabled)
                _log.DebugFormat("Using: {0}", dbServerIn.ConnectString);
        }

        public void CreateTrackingEntry(string newTrackingId, string docIdIn, string workstationIdIn,
            string curUserIn, DateTime creationTimeIn, string moduleIn)
        {
            lock (_thisLock)
            {
                var sqlStmtCreateTracking =
                    new CreateTrackingEntrySQL(newTrackingId, docIdIn, workstationIdIn, curUserIn, creationTimeIn);
                SqlCommand commandCreate = sqlStmtCreateTracking.BuildSqlCommand();
                _dbsrv.ExecuteCommand(commandCreate);
            }
        }

        /// <summary>
        /// Only EndTime is written, on the row whose Id equals existingTrackingId.
        /// </summary>
        public void UpdateTrackingEntry(string existingTrackingId, string docIdIn, string workstationIdIn,
            string curUserIn, DateTime currentTimeIn, string moduleIn)
        {
            lock (_thisLock)
            {
                var sqlStmtUpdateTracking =
                    new UpdateTrackingEntrySQL(existingTrackingId, docIdIn, workstationIdIn, curUserIn, currentTimeIn);
                SqlCommand commandUpdate = sqlStmtUpdateTracking.BuildSqlCommand();
                _dbsrv.ExecuteCommand(commandUpdate);
            }
        }

        public void DeleteAllTrackingEntries(string docIdIn, string moduleIn)
        {
            lock (_thisLock)
            {
                var sqlStmtDeleteTracking =
                    new DeleteAllTrackingEntriesSQL(docIdIn);
                SqlCommand commandDelete = sqlStmtDeleteTracking.BuildSqlCommand();
                _dbsrv.ExecuteCommand(commandDelete);
            }
        }

        public class CreateTrackingEntrySQL : SqlStmtINSERT
        {
            public CreateTrackingEntrySQL(string newTrackingIdIn, string newDocIdIn,
                string curStationIn, string curUserIn, DateTime curTimeStampIn)
            {
                _table_name = "Tracking";

                // _field_list and _value_list are parallel: value i fills column i, so both arrays
                // must keep the same order and length.
                _field_list = new string[]
                                  {
                                      "Id",
                                      "DocId",
                                      "StationId",
                                      "CurrentUser",
                                      "StartTime"
                                  };

                _value_list = new object[]
                                  {
                                      newTrackingIdIn,
                                      newDocIdIn,
                                      curStationIn,
                                      curUserIn,
                                      curTimeStampIn
                                  };
            }
        }

        public class UpdateTrackingEntrySQL : SqlStmtUPDATE
        {
            public UpdateTrackingEntrySQL(string curTrackingIdIn, string curDocIdIn,
                string curStationIn, string curUserIn, DateTime curTimeStampIn)
            {
                _table_name = "Tracking";

                // The update sets one column only; the row is chosen by the WHERE text below.
                _field_list = new string[]
                                  {
                                      "EndTime"
                                  };

                _value_list = new object[]
                                  {
                                      curTimeStampIn
                                  };

                // The id is put into the WHERE text with each single quote doubled, so it stays
                // one literal. Example: O'Brien becomes Id = 'O''Brien'. A null id becomes an
                // empty literal.
                _where_clause = string.Format(" Id = '{0}' ", (curTrackingIdIn ?? "").Replace("'", "''"));
            }
        }

        public class DeleteAllTrackingEntriesSQL : SqlStmtDELETE
        {
            public DeleteAllTrackingEntriesSQL(string docIdIn)
            {
                _table_name = "Tracking";

                // Uses the same quoting as the update. Every row with this DocId is deleted,
                // whatever its station or user.
                _where_clause = string.Format(" DocId = '{0}' ", (docIdIn ?? "").Replace("'", "''"));
            }
        }
    }
}
