/*
 * Runs a delete script from the project's resources against one archive id, on the connection the
 * unit of work supplies. The id is written into the script text as a quoted literal, and the
 * method reports whether any rows were affected.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Converter;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    public class CleanupRepository : RepositoryBase, ICleanupRepository
    {
        #region private members

        private static readonly ILog _log = LogManager.GetLogger(typeof(CleanupRepository));
        #endregion

        #region public methods
        public CleanupRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        public bool Cleanup(string archiveid)
        {
            // Empty or whitespace-only ids are rejected too, all with ArgumentNullException.
            if (String.IsNullOrWhiteSpace(archiveid))
            {
                throw new ArgumentNullException("archiveid");
            }

            string sqlCommand;

            sqlCommand = Properties.Resources.Delete_ArchiveId;
            _log.Info("Delete " + archiveid + " vom all Database Tables");
            // Doubling single quotes keeps the id one string literal, so a'b becomes 'a''b'.
            sqlCommand = sqlCommand.Replace("{archiveid}", "'" + archiveid.Replace("'", "''") + "'");

            using (IDbCommand command = Statics.GetCommand(sqlCommand, this.DBConnection))
            {
                // Timeout is in seconds, so five minutes.
                command.CommandTimeout = 300; //Give the command some time to finish!

                int rowcount = command.ExecuteNonQueryWithRetry();
                // Zero affected rows returns false.
                return rowcount > 0;
            }
        }
        #endregion
    }
}
