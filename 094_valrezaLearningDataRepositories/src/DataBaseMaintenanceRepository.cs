/*
 * Reads index fragmentation for the current SQL Server database and runs maintenance commands on
 * the connection from the unit of work. These commands reorganise or rebuild a table's indexes,
 * shrink the database and refresh statistics. Both fragmentation readers share one query, one
 * returning typed IndexFragmentation objects and one a raw DataTable. RefreshIndex takes an
 * IndexFragmentation entry, such as one from that list, to build its command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.Repositories
{
    public class DataBaseMaintenanceRepository : RepositoryBase, IDataBaseMaintenanceRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataBaseMaintenanceRepository));

        public DataBaseMaintenanceRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns only named indexes with fragmentation above zero, largest page count first. A
        /// null or DBNull fragmentation or page count becomes -1, and null names become empty
        /// strings.
        /// </summary>
        public IList<IndexFragmentation> GetIndexFragmentation()
        {
            var ret = new List<IndexFragmentation>();

            string sqlCommand = GetIndexFragmentationQuery();

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                // The query reads physical index statistics for the whole current database, and it
                // gets a 600-second timeout.
                cmd.CommandTimeout = 600;
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                while (reader.Read())
                {
                    IndexFragmentation fragmentation = new IndexFragmentation();
                    fragmentation.Schema = reader["Schema"]?.ToString() ?? "";
                    fragmentation.Table = reader["Table"]?.ToString() ?? "";
                    fragmentation.Index = reader["Index"]?.ToString() ?? "";
                    object fragmentationInPercent = reader["avg_fragmentation_in_percent"];
                    fragmentation.FragmentationInPercent = fragmentationInPercent != null && fragmentationInPercent != DBNull.Value ? System.Convert.ToDecimal(fragmentationInPercent) : decimal.MinusOne;
                    object pageCout = reader["page_count"];
                    fragmentation.PageCount = pageCout != null && pageCout != DBNull.Value ? System.Convert.ToInt32(pageCout) : -1;
                    ret.Add(fragmentation);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same query as GetIndexFragmentation, returned untyped with the raw column names and
        /// DBNull values kept.
        /// </summary>
        public DataTable GetIndexFragmentationAsDataTable()
        {
            string sqlCommand = GetIndexFragmentationQuery();

            using (IDbCommand cmd = Statics.GetCommand(sqlCommand, DBConnection))
            {
                cmd.CommandTimeout = 600;
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    DataTable dt = new DataTable();
                    dt.Load(reader);
                    return dt;
                }
            }
        }

        /// <summary>
        /// DB_ID() limits both the function call and the WHERE clause to the connection's current
        /// database; heaps have no index name and are dropped by the name filter.
        /// </summary>
        private static string GetIndexFragmentationQuery()
        {
            string sqlCommand =
                @"SELECT S.name as 'Schema',
                T.name as 'Table',
                I.name as 'Index',
                DDIPS.avg_fragmentation_in_percent,
                DDIPS.page_count
                FROM sys.dm_db_index_physical_stats (DB_ID(), NULL, NULL, NULL, NULL) AS DDIPS
                INNER JOIN sys.tables T on T.object_id = DDIPS.object_id
                INNER JOIN sys.schemas S on T.schema_id = S.schema_id
                INNER JOIN sys.indexes I ON I.object_id = DDIPS.object_id
                AND DDIPS.index_id = I.index_id
                WHERE DDIPS.database_id = DB_ID()
                and I.name is not null
                AND DDIPS.avg_fragmentation_in_percent > 0
                ORDER BY DDIPS.page_count desc";
            return sqlCommand;
        }

        /// <summary>
        /// Chooses REORGANIZE below 30 percent fragmentation and REBUILD from 30 upward, for all
        /// indexes of the entry's table. For example 12.5 reorganises, while 30 or 45 rebuilds; the
        /// -1 used for an unreadable value reorganises.
        /// </summary>
        public void RefreshIndex(IndexFragmentation indexFragmentation, int timeoutInSeconds)
        {
            Stopwatch swatch = new Stopwatch();
            swatch.Start();

            // Schema and table names are bracket-quoted with ']' doubled so each name stays one
            // identifier; with no schema only the table is quoted.
            string quotedTable = (string.IsNullOrEmpty(indexFragmentation.Schema) ? "" : "[" + indexFragmentation.Schema.Replace("]", "]]") + "].") + "[" + (indexFragmentation.Table ?? "").Replace("]", "]]") + "]";

            string sql;
            if (indexFragmentation.FragmentationInPercent < 30)
            {
                sql = @"ALTER INDEX ALL ON " + quotedTable + @" REORGANIZE";
            }
            else
            {
                sql = @"ALTER INDEX ALL ON " + quotedTable + @" REBUILD";
            }

            _log.Info("Start: " + sql);

            using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
            {
                // The timeout comes from the caller, since a rebuild of a large table can run
                // long.
                cmd.CommandTimeout = timeoutInSeconds;
                cmd.ExecuteNonQuery();
            }

            swatch.Stop();
            _log.Info(String.Format("Finish: {0} in {1}ms", sql, swatch.ElapsedMilliseconds));
        }

        public void ShrinkDatabase()
        {
            // The catalog name is quoted as a string literal with single quotes doubled; 5 is the
            // percentage of free space DBCC SHRINKDATABASE leaves.
            string cmd = @"DBCC SHRINKDATABASE('" + (DBConnection.Catalog ?? "").Replace("'", "''") + @"',5)";
            RunSqlCommand(cmd, 900);
        }

        public void UpdateDatabaseStatistics()
        {
            string cmd = "EXEC sp_updatestats;";
            RunSqlCommand(cmd, 900);
        }
    }
}
