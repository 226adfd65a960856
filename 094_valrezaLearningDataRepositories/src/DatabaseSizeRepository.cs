/*
 * Loads the result of the stored procedure Groesse_aller_Tabellen_einer_DB into a DataTable, using
 * the retrying reader on the unit of work's connection; any exception is logged and rethrown.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Data.UnitOfWork;
using System.Data;

namespace valreza.Learning.Data.Repositories
{
    public class DatabaseSizeRepository : RepositoryBase, IDatabaseSizeRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSizeRepository));

        public DatabaseSizeRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
        public DataTable GetContentOfTable()
        {
            try
            {
                using (IDbCommand cmd = Statics.GetCommand("Groesse_aller_Tabellen_einer_DB", DBConnection))
                {
                    // The command text is a procedure name, so CommandType has to be
                    // StoredProcedure before execution.
                    cmd.CommandType = CommandType.StoredProcedure;
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        DataTable dt = new DataTable();
                        // DataTable.Load reads the whole result before the reader is disposed, so
                        // the returned table does not depend on the open connection.
                        dt.Load(reader);
                        return dt;
                    }
                    
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
    }
}
