/*
 * Reads the stored file name of one row in the Documents table, keyed by Id. It uses the
 * connection of the unit of work given to the constructor. The SQL text is passed through the
 * Oracle adjustment for that connection, and the id is bound as a parameter, not embedded in the
 * text.
 */
using System;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Logging;
using valreza.Data;
using System.Data.Common;

namespace valreza.Workflow.Supervisor
{
    public class DocumentsRepository : RepositoryBase
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(DocumentsRepository));
        public DocumentsRepository(IUnitOfWork unitOfWork)
                : base(unitOfWork)
        { }

        public string GetFileName(string archiveId)
        {
            try
            {
                string sql = "SELECT TOP 1 DocumentFileName FROM Documents WHERE Id=@archiveId;";
                sql = valreza.Data.Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (var cmd =
                    valreza.Data.Statics.GetCommand(sql, DBConnection.Connection))
                {

                    var idParam = valreza.Data.Statics.GetParameter(DBConnection.Connection);
                    idParam.ParameterName = "archiveId";
                    idParam.Value = archiveId;
                    cmd.Parameters.Add(idParam);

                    using (var r = cmd.ExecuteReaderWithRetry())
                    {
                        // Returns from inside the loop, so only the first row is read. A row whose
                        // column holds DBNull gives an empty string through ToString.
                        while (r.Read())
                        {
                            object obj = r["DocumentFileName"];

                            return obj.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown with its stack intact.
                _log.Error(ex);
                throw;
            }

            // Reached only when the query returns no row.
            return null;
        }
    }
}
