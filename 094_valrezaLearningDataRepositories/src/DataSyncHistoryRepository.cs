/*
 * Records and reads per-client sync timestamps in a DataSyncHistory table, and treats a missing
 * table as nothing to do. Every public call first checks a table-existence flag that is cached
 * once per process. SetSuccessfulRun inserts a row and then prunes rows older than one month, so
 * the table keeps about a month of history. GetLastRun reads back the newest timestamp for a
 * client and data key, and falls back to DateTime.MinValue. Before each command is built on the
 * unit of work's connection, its SQL Server text goes through AdjustSqlCommandForOracle; errors
 * are logged and rethrown.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using System;
using System.Data;
using System.Data.Common;


namespace valreza.Learning.Data.Repositories
{
    public class DataSyncHistoryRepository : RepositoryBase, IDataSyncHistoryRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataSyncHistoryRepository));

        /// <summary>
        /// The field is static, so every instance shares the result of the first existence check.
        /// Once it holds true or false the database is not asked again for the life of the process,
        /// so a table created later is not seen.
        /// </summary>
        private static bool? _tableExists = null;
        private bool TableExits
        {
            get
            {
                // Null means the table has not been checked yet. The lookup uses the connection of
                // the unit of work that first reads this property.
                if (_tableExists == null)
                    _tableExists = Database.TableExists("DataSyncHistory", DBConnection.Connection);
                return _tableExists ?? false;
            }
        }
        public DataSyncHistoryRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// clientId must be positive; zero or a negative value throws before any SQL runs. When the
        /// table does not exist the call inserts nothing and prunes nothing.
        /// </summary>
        public void SetSuccessfulRun(int clientId, string dataToSync, DateTime lastSync)
        {
            if (clientId <= 0)
                throw new ArgumentNullException(nameof(clientId));

            if (TableExits)
            {
                int id = -1;

                // Insert entry int Table
                string sqlInsert =
                    @"INSERT INTO DataSyncHistory(ClientId,DataToSync,LastSync) VALUES (@clientId,@dataToSync,@lastSync);SELECT scope_Identity();";

                sqlInsert = Database.AdjustSqlCommandForOracle(sqlInsert, DBConnection.Connection);
                try
                {
                    using (IDbCommand sqlQuery = Statics.GetCommand(sqlInsert, DBConnection))
                    {
                        DbParameter dbParam = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        dbParam = Database.GetDbParameter("dataToSync", dataToSync, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        dbParam = Database.GetDbParameter("lastSync", lastSync, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        // If the helper returns an output parameter, the new identity is read from
                        // it after a non-query execution. Otherwise the trailing SELECT
                        // scope_Identity() returns the identity as the scalar result.
                        dbParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                        if (dbParam != null)
                        {
                            sqlQuery.Parameters.Add(dbParam);
                            sqlQuery.ExecuteNonQueryWithRetry();
                            id = System.Convert.ToInt32(dbParam.Value);
                        }
                        else
                        {
                            id = System.Convert.ToInt32(sqlQuery.ExecuteScalarWithRetry());
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }

                // cleanup
                DateTime oneMonthOld = DateTime.Now.AddMonths(-1);
                // The cutoff is local time minus one calendar month, and AddMonths clamps the day:
                // on the 31st, after a 30-day month, the cutoff is that month's 30th. Pruning runs
                // after every insert that did not throw.
                CleanupOldEntries(oneMonthOld);
            }
        }

        /// <summary>
        /// Returns the number of rows deleted, or -1 when the table does not exist.
        /// </summary>
        private int CleanupOldEntries(DateTime deleteOlderThan)
        {
            if (TableExits)
            {
                string sqlDelete = $"DELETE FROM DataSyncHistory WHERE LastSync < @deleteOlderThan;";
                sqlDelete = Database.AdjustSqlCommandForOracle(sqlDelete, DBConnection.Connection);

                try
                {
                    using (IDbCommand sqlQuery = Statics.GetCommand(sqlDelete, DBConnection))
                    {
                        DbParameter dbParam = Database.GetDbParameter("deleteOlderThan", deleteOlderThan, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        int rows = sqlQuery.ExecuteNonQueryWithRetry();
                        return rows;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }

            return -1;
        }

        /// <summary>
        /// Sorting by LastSync descending and reading only the first row gives the most recent run
        /// for this client and data key. If no row matches, or the table is missing, the result is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetLastRun(int clientId, string dataToSync)
        {
            if (clientId <= 0)
                throw new ArgumentNullException(nameof(clientId));

            if (TableExits)
            {
                string sqlSelect =
                    $"SELECT LastSync FROM DataSyncHistory WHERE ClientId=@clientId AND DataToSync=@dataToSync ORDER BY LastSync DESC;";

                sqlSelect = Database.AdjustSqlCommandForOracle(sqlSelect, DBConnection.Connection);

                try
                {
                    using (IDbCommand sqlQuery = Statics.GetCommand(sqlSelect, DBConnection))
                    {
                        DbParameter dbParam = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        dbParam = Database.GetDbParameter("dataToSync", dataToSync, DBConnection.Connection);
                        sqlQuery.Parameters.Add(dbParam);

                        using (IDataReader rdr = sqlQuery.ExecuteReaderWithRetry())
                        {
                            if (rdr.Read())
                            {
                                // The column value is turned into text and parsed back under the
                                // current culture. Empty text makes DateTime.Parse throw, and that
                                // exception is logged and rethrown like any query error.
                                DateTime lastRead = DateTime.Parse(rdr["LastSync"]?.ToString() ?? "");
                                return lastRead;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            return DateTime.MinValue;
        }
    }
}
