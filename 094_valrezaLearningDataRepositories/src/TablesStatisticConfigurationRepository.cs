/*
 * Reads and maintains rows of the TablesStatisticConfiguration table, keyed by Id and looked up by
 * TableId with an optional SupplierId and DoctypeId. Each method builds SQL with @ placeholders
 * and passes it through Database.AdjustSqlCommandForOracle. It binds values from
 * Database.GetDbParameter on the unit of work's connection and runs the command with retry. Insert
 * and Update share the parameters from GetFieldInsertOrUpdateParameters, and InsertOrUpdate
 * chooses between them by Id. Every read maps rows through the static
 * GetTablesStatisticConfigurationFromReader. Failures while running commands are logged and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;

using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Statistic;

namespace valreza.Learning.Data.Repositories
{
    // -------------------------------------------------------------------------------------------
    public class TablesStatisticConfigurationRepository : RepositoryBase, ITablesStatisticConfigurationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TablesStatisticConfigurationRepository));

        // ---------------------------------------------------------------------------------------
        public TablesStatisticConfigurationRepository(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Returns every row with no filter or ordering. An empty table gives an empty list, not
        /// null.
        /// </summary>
        public List<TablesStatisticConfiguration> GetAll()
        {
            List<TablesStatisticConfiguration> res = new List<TablesStatisticConfiguration>();
            string sql = "SELECT * FROM TablesStatisticConfiguration";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            TablesStatisticConfiguration conf = GetTablesStatisticConfigurationFromReader(reader);
                            res.Add(conf);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return res;
        }
        /// <summary>
        /// Changes IgnoreForStatistic on every row with this TableId, whatever its SupplierId or
        /// DoctypeId. LastChangeOn is left unchanged.
        /// </summary>
        public void SetGlobalIgnoreForStatistic(int tableId, bool ignoreForStatistic)
        {
            if (tableId <= 0) throw new ArgumentNullException(nameof(tableId));

            string sql = "UPDATE TablesStatisticConfiguration SET IgnoreForStatistic=@ignoreForStatistic " +
                         " WHERE TableId=@tableId;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ignoreForStatistic", ignoreForStatistic, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Looks up the configuration for one exact combination of table, supplier and doctype,
        /// where a null id matches only rows whose column is NULL.
        /// </summary>
        public TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId, int? supplierId, int? doctypeId)
        {
            if (tableId <= 0) throw new ArgumentOutOfRangeException(nameof(tableId), tableId, "TableId should be greater 0");

            string sql = "SELECT * FROM TablesStatisticConfiguration WHERE TableId=@tableId AND ";
            // In SQL a comparison with NULL never matches, so a null id becomes an IS NULL test
            // instead of a placeholder. For example, tableId 5, supplierId null and doctypeId 3
            // produce "...WHERE TableId=@tableId AND SupplierId is NULL and
            // DoctypeId=@doctypeId;".
            if (supplierId != null)
                sql += "SupplierId=@supplierId and ";
            else
                sql += "SupplierId is NULL and ";
            if (doctypeId != null)
                sql += "DoctypeId=@doctypeId";
            else
                sql += "DoctypeId is NULL";
            sql += ";";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("tableId", tableId, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    // Parameters are added only for the ids that got a placeholder above, so the
                    // bound names always match the SQL text.
                    if (supplierId != null)
                    {
                        param = Database.GetDbParameter("supplierId", supplierId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    if (doctypeId != null)
                    {
                        param = Database.GetDbParameter("doctypeId", doctypeId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first matching row is read. If several rows share the
                        // combination, the rest are ignored. The method returns null when no row
                        // matches.
                        if (reader.Read())
                        {
                            TablesStatisticConfiguration conf = GetTablesStatisticConfigurationFromReader(reader);
                            return conf;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return null;
        }

        /// <summary>
        /// Builds the value set shared by Insert and Update. LastChangeOn is stamped with local
        /// DateTime.Now on every save, whatever conf.LastChangeOn holds.
        /// </summary>
        private IEnumerable<DbParameter> GetFieldInsertOrUpdateParameters(TablesStatisticConfiguration conf)
        {
            List<DbParameter> parameters = new List<DbParameter>();

            DbParameter param = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            parameters.Add(param);

            param = Database.GetDbParameter("TableId", conf.TableId, DBConnection.Connection);
            parameters.Add(param);

            // Null SupplierId and DoctypeId are stored as DBNull. For the two ReferenceSum ids, 0
            // means none and is also stored as DBNull, which the reader turns back into 0, so the
            // value round-trips.
            object value = ((conf.SupplierId == null) ? DBNull.Value : (object)conf.SupplierId);
            param = Database.GetDbParameter("SupplierId", value, DBConnection.Connection);
            parameters.Add(param);

            value = ((conf.ReferenceSumColumnId == 0) ? DBNull.Value : (object)conf.ReferenceSumColumnId);
            param = Database.GetDbParameter("ReferenceSumColumnId", value, DBConnection.Connection);
            parameters.Add(param);

            value = ((conf.ReferenceSumFieldId == 0) ? DBNull.Value : (object)conf.ReferenceSumFieldId);
            param = Database.GetDbParameter("ReferenceSumFieldId", value, DBConnection.Connection);
            parameters.Add(param);

            param = Database.GetDbParameter("IgnoreForStatistic", conf.IgnoreForStatistic, DBConnection.Connection);
            parameters.Add(param);

            value = ((conf.DoctypeId == null) ? DBNull.Value : (object)conf.DoctypeId);
            param = Database.GetDbParameter("doctypeId", value, DBConnection.Connection);
            parameters.Add(param);

            return parameters;
        }

        public void Insert(TablesStatisticConfiguration conf)
        {
            if (conf == null) throw new ArgumentNullException(nameof(conf));

            int id = -1;
            // The batch inserts the row and then selects scope_Identity() in the same command,
            // returning the new Id as a scalar.
            string sql = "INSERT INTO TablesStatisticConfiguration(TableId,SupplierId,ReferenceSumColumnId,ReferenceSumFieldId,LastChangeOn,IgnoreForStatistic,DoctypeId) " +
                         "VALUES (@TableId,@SupplierId,@ReferenceSumColumnId,@ReferenceSumFieldId,@lastChangeOn,@IgnoreForStatistic,@doctypeId);" +
                         "SELECT scope_Identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetFieldInsertOrUpdateParameters(conf);
                    foreach (DbParameter param in parameters)
                    {
                        cmd.Parameters.Add(param);
                    }
                    // If GetOracleOutputParameter returns a parameter for this connection, the new
                    // id is read from its Value after ExecuteNonQuery. Otherwise it comes from
                    // ExecuteScalar of the batch.
                    DbParameter outputParameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outputParameter != null)
                    {
                        cmd.Parameters.Add(outputParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outputParameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // The caller's object now carries the stored Id, so a later InsertOrUpdate on
                    // it goes to Update.
                    conf.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites every column of the row with this Id from conf, including TableId, and needs
        /// an Id above 0.
        /// </summary>
        public void Update(TablesStatisticConfiguration conf)
        {
            if (conf == null) throw new ArgumentNullException(nameof(conf));
            if (conf.Id <= 0) throw new ArgumentNullException("id");

            string sql = "UPDATE TablesStatisticConfiguration SET TableId=@TableId,SupplierId=@SupplierId,ReferenceSumColumnId=@ReferenceSumColumnId,ReferenceSumFieldId=@ReferenceSumFieldId,LastChangeOn=@lastChangeOn,DoctypeId=@doctypeId,IgnoreForStatistic=@IgnoreForStatistic " +
                         " WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    IEnumerable<DbParameter> parameters = GetFieldInsertOrUpdateParameters(conf);
                    foreach (DbParameter param in parameters)
                    {
                        cmd.Parameters.Add(param);
                    }

                    DbParameter parameter = Database.GetDbParameter("id", conf.Id, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes by Id alone, ignoring the other fields. The affected row count is discarded, so
        /// deleting a row that is already gone raises no error.
        /// </summary>
        public void Delete(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            if (tablesStatisticConfiguration == null) throw new ArgumentNullException(nameof(tablesStatisticConfiguration));
            if (tablesStatisticConfiguration.Id <= 0) throw new ArgumentNullException("id");

            try
            {
                string sql = "DELETE FROM TablesStatisticConfiguration WHERE Id=@id;";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", tablesStatisticConfiguration.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Picks the operation by Id: 0 or less means not yet stored. For example, a new object
        /// with Id 0 is inserted and receives its generated Id, so a second call on it updates that
        /// row.
        /// </summary>
        public void InsertOrUpdate(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            if (tablesStatisticConfiguration.Id <= 0)
            {
                Insert(tablesStatisticConfiguration);
            }
            else
            {
                Update(tablesStatisticConfiguration);
            }
        }

        /// <summary>
        /// Reads from the reader's current position to its end. The reader is neither closed nor
        /// disposed here; that stays with the caller.
        /// </summary>
        public List<TablesStatisticConfiguration> GetTablesStatisticConfigurationsFromReader(IDataReader reader)
        {
            List<TablesStatisticConfiguration> result = new List<TablesStatisticConfiguration>();

            while (reader.Read())
            {
                TablesStatisticConfiguration conf = GetTablesStatisticConfigurationFromReader(reader);
                result.Add(conf);
            }
            return result;
        }

        /// <summary>
        /// Maps the current row to an entity. Id is converted without a null check, so the column
        /// must hold a value. The other columns are checked for null and DBNull first.
        /// </summary>
        public static TablesStatisticConfiguration GetTablesStatisticConfigurationFromReader(IDataReader readerIn)
        {
            IDataReaderExtender reader = new IDataReaderExtender(readerIn, true);

            TablesStatisticConfiguration conf = null;
            conf = new TablesStatisticConfiguration(Convert.ToInt32(reader["Id"]));

            // DateTime.MinValue is passed to DateTimeConverter as the default value for
            // LastChangeOn.
            conf.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);

            object value = reader["TableId"];
            // Values are converted through their string form. A missing value becomes 0 for
            // TableId and both ReferenceSum ids, null for SupplierId and DoctypeId, and false for
            // IgnoreForStatistic.
            conf.TableId = ((value != null) && (value != DBNull.Value)) ? Convert.ToInt32(value.ToString()) : 0;

            value = reader["SupplierId"];
            conf.SupplierId = ((value != null) && (value != DBNull.Value)) ? Convert.ToInt32(value.ToString()) : (int?)null;

            value = reader["ReferenceSumColumnId"];
            conf.ReferenceSumColumnId = ((value != null) && (value != DBNull.Value)) ? Convert.ToInt32(value.ToString()) : 0;

            value = reader["ReferenceSumFieldId"];
            conf.ReferenceSumFieldId = ((value != null) && (value != DBNull.Value)) ? Convert.ToInt32(value.ToString()) : 0;

            value = reader["IgnoreForStatistic"];
            conf.IgnoreForStatistic = ((value != null) && (value != DBNull.Value)) ? Convert.ToBoolean(value.ToString()) : false;

            value = reader["DoctypeId"];
            conf.DoctypeId = ((value != null) && (value != DBNull.Value)) ? Convert.ToInt32(value.ToString()) : (int?)null;

            return conf;
        }
    }
}
