/*
 * Inserts one exported document's bytes into the DocumentExports table, together with a barcode,
 * an archive identifier and the current local time. The SQL text goes through
 * Database.AdjustSqlCommandForOracle, and a command is built on the unit of work's connection. Its
 * four named parameters are added, and it runs through a retry helper. Any failure is logged and
 * then rethrown.
 */
using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    public class DocumentExportRepository : RepositoryBase, IDocumentExportRepository
    {
        public DocumentExportRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentExportRepository));

        /// <summary>
        /// Only file is checked for null, and identifier and barcode are bound as given.
        /// </summary>
        public void Export(string identifier, string barcode, byte[] file)
        {
            if (file == null) throw new ArgumentNullException("assembly");
            try
            {

                string sql = Database.AdjustSqlCommandForOracle(
                    "INSERT INTO DocumentExports (Barcode,ArchiveId,ExportDate,Data) VALUES (@barcode,@archiveId,@exportDate,@datax);",
                    DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    DbParameter parameter;

                    parameter = Database.GetDbParameter("barcode", barcode, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("archiveId", identifier, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // ExportDate comes from the local clock at call time, not from the caller.
                    parameter = Database.GetDbParameter("exportDate", DateTime.Now, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("datax", file, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // The cast picks the RetryOptions overload without supplying any options.
                    IDbCommandRetryHelper.ExecuteNonQueryWithRetry(command, (RetryOptions)null);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
