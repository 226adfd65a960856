/*
 * Loads every row of the ValueMappings table into ValueMappingEntry objects. GetAll builds the
 * query, runs it on the connection the unit of work supplies, and hands each row to
 * GetObjectFromReader. Any failure is logged and rethrown, so callers get either the full list or
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.ValueMapping;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories.ValueMapping
{
    public class ValueMappingRepository : RepositoryBase, IValueMappingRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueMappingRepository));

        public ValueMappingRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
        /// <summary>
        /// Id goes through Convert.ToInt32, so a row whose Id cannot be converted throws. The three
        /// text columns fall back to an empty string when the indexer returns null, so entries
        /// never carry null text.
        /// </summary>
        private ValueMappingEntry GetObjectFromReader(IDataReader readerIn)
        {
            var reader = new IDataReaderExtender(readerIn);
            // ID
            var obj = new ValueMappingEntry(Convert.ToInt32(reader["Id"]))
            {
                Context = (reader["Context"])?.ToString() ?? "",
                InputValue = (reader["InputValue"])?.ToString() ?? "",
                OutputValue = (reader["OutputValue"])?.ToString() ?? ""
            };
            return obj;
        }
        /// <summary>
        /// Get all ValueMappings
        /// This method is used to get all ValueMappings
        /// </summary>
        public List<ValueMappingEntry> GetAll()
        {
            List<ValueMappingEntry> myReturn = new List<ValueMappingEntry>();
            try
            {
                // There is no ORDER BY, so the list comes back in whatever order the database
                // returns the rows.
                string sql = "SELECT DISTINCT * FROM ValueMappings;";
                sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            ValueMappingEntry valueMapping = GetObjectFromReader(reader);
                            myReturn.Add(valueMapping);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Using throw; rather than throw ex; keeps the original stack trace after the
                // error has been logged.
                throw;
            }
            return myReturn;
        }
    }
}
