/*
 * Saves, changes, deletes and loads LineItemFormatContainer records in the LineItemFormatData
 * table. Each public method builds its SQL and passes it through
 * Database.AdjustSqlCommandForOracle for the current connection. It then binds named parameters
 * built by Database.GetDbParameter and runs the command through IDbCommandRetryHelper. Reads turn
 * each row into an entity with CreateLineItemFormatContainerFromReader. The Data payload is
 * written with ToByteArray and read back with ToObject. An insert writes the new key back into the
 * entity, and update and delete need that key to be above zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain;
using valreza.Data;
using System.Data.Common;
using valreza.AF.Data;

namespace valreza.Learning.Data.Repositories.LineItems
{
    /// <summary>
    /// Repository with no state of its own beyond a shared logger; the constructor just hands the
    /// unit of work to RepositoryBase.
    /// </summary>
    public class LineItemFormatContainerRepository : RepositoryBase, ILineItemFormatContainerRepository
    {
        /// <summary>
        /// One logger is shared by every instance; the write methods log each failure here before
        /// rethrowing it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemFormatContainerRepository));

        public LineItemFormatContainerRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {}

        


        /// <summary>
        /// Reads every remaining row of the reader into a new list, so a reader with no rows gives
        /// an empty list, not null.
        /// </summary>
        private List<LineItemFormatContainer> GetLineItemFormatContainers(IDataReader reader)
        {
            List<LineItemFormatContainer> result = new List<LineItemFormatContainer>();
            while (reader.Read())
            {
                LineItemFormatContainer tmpTable = CreateLineItemFormatContainerFromReader(reader);
                result.Add(tmpTable);
            }
            return result;
        }

        /// <summary>
        /// Maps only the first row: the loop returns on its first pass, so it gives null when the
        /// reader is empty, and any later rows are never read.
        /// </summary>
        private LineItemFormatContainer GetLineItemFormatContainer(IDataReader reader)
        {
            while (reader.Read())
            {
                LineItemFormatContainer tmpTable = CreateLineItemFormatContainerFromReader(reader);
                return tmpTable;
            }
            return null;
        }

        /// <summary>
        ///     Creates the line item format container from a data reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private LineItemFormatContainer CreateLineItemFormatContainerFromReader(IDataReader reader)
        {
            // Each numeric column is turned into text and then parsed, so a DBNull value (which
            // turns into an empty string) makes int.Parse throw FormatException.
            LineItemFormatContainer tmpTable = new LineItemFormatContainer();
            tmpTable.Id = int.Parse(reader["Id"].ToString());
            tmpTable.FingerprintId = int.Parse(reader["FingerprintId"].ToString());
            tmpTable.TableId = int.Parse(reader["TableId"].ToString());
            // The stored column value is read back with ToObject and cast to FormatData, so
            // anything else stored there throws InvalidCastException.
            tmpTable.Data = (FormatData)reader["Data"].ToObject();
            return tmpTable;
        }


        #region ILineItemFormatContainerRepository Members

        public void InsertLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer)
        {
            if (lineItemFormatContainer == null)
                throw new ArgumentNullException("fingerprint");
            // Two statements run in one batch, and the trailing SELECT returns the identity
            // created by this insert.
            string sql = "INSERT INTO LineItemFormatData(TableId,FingerprintId,Data)" +
                         "VALUES (@tableidx,@fingerprintidx,@datax);" + "SELECT scope_identity();";
            sql = Database.AdjustSqlCommandForOracle(sql,DBConnection.Connection);
            try
            {
                DbParameter param = null;
                int ScopeIdentity = 0;
                using (IDbCommand tmpCmd = Statics.GetCommand(sql, DBConnection))
                {
                    // Data must not be null, because ToByteArray is called on it before any
                    // database work happens.
                    param = Database.GetDbParameter("datax", lineItemFormatContainer.Data.ToByteArray(), DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("tableidx", lineItemFormatContainer.TableId, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("fingerprintidx", lineItemFormatContainer.FingerprintId, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);

                    //Output parameter for Oracle
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    // When the Oracle helper returns an output parameter, the new key is read from
                    // that parameter after a non-query. Otherwise it comes from the scalar result
                    // of the SELECT scope_identity() batch.
                    if (param != null)
                    {
                        tmpCmd.Parameters.Add(param);
                        IDbCommandRetryHelper.ExecuteNonQueryWithRetry(tmpCmd);
                        ScopeIdentity = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        ScopeIdentity = Convert.ToInt32(IDbCommandRetryHelper.ExecuteScalarWithRetry(tmpCmd));
                    }

                    // The generated key is written back into the caller's object, which is what
                    // allows a later update or delete of the same instance.
                    lineItemFormatContainer.Id = ScopeIdentity;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A plain throw rethrows the same exception with its original stack trace after it
                // has been logged.
                throw;
            }
        }

        public void UpdateLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer)
        {
            if (lineItemFormatContainer == null)
                throw new ArgumentNullException("lineItemFormatContainer");
            // A key of zero or below means the entity was never inserted, so the update is refused
            // before any SQL runs.
            if (lineItemFormatContainer.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "UPDATE LineItemFormatData SET Data=@datax,TableId=@tableidx," +
                         "FingerprintId=@fingerprintidx WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql,DBConnection.Connection);
            try
            {
                DbParameter param = null;
                using (IDbCommand tmpCmd = Statics.GetCommand(sql, DBConnection))
                {

                    param = Database.GetDbParameter("id", lineItemFormatContainer.Id, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);

                    param = Database.GetDbParameter("datax", lineItemFormatContainer.Data.ToByteArray(), DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("tableidx", lineItemFormatContainer.TableId, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("fingerprintidx", lineItemFormatContainer.FingerprintId, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);


                    // The statement's effect is not checked, so an Id that matches no row raises
                    // no error.
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(tmpCmd);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        public void DeleteLineItemFormatContainer(LineItemFormatContainer lineItemFormatContainer)
        {
            if (lineItemFormatContainer == null)
                throw new ArgumentNullException("fingerprint");
            // As in the update, a key of zero or below is rejected before the command is built.
            if (lineItemFormatContainer.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "DELETE FROM LineItemFormatData WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql,DBConnection.Connection);
            try
            {
                using (IDbCommand tmpCmd = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("id", lineItemFormatContainer.Id, DBConnection.Connection);
                    tmpCmd.Parameters.Add(param);

                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(tmpCmd);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up by FingerprintId, not by Id. The query has no ORDER BY, so when several rows
        /// share a fingerprint, whichever row the reader returns first is the one mapped. If none
        /// match, the result is null.
        /// </summary>
        public LineItemFormatContainer GetFormatData(int fpId)
        {

            string sql = "SELECT * FROM LineItemFormatData WHERE FingerprintId=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql,DBConnection.Connection);
            using (IDbCommand tmpCmd = Statics.GetCommand(sql, DBConnection))
            {
                DbParameter param = Database.GetDbParameter("id", fpId, DBConnection.Connection);
                tmpCmd.Parameters.Add(param);
                // Unlike the write methods, this read has no catch block, so failures reach the
                // caller without being logged here.
                using (IDataReader reader = IDbCommandRetryHelper.ExecuteReaderWithRetry(tmpCmd))
                {
                    return GetLineItemFormatContainer(reader);
                }
            }
        }

        #endregion
    }
}
