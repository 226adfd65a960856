using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The database size service.
    /// </summary>
    public class DatabaseSizeService : ServiceBase.ServiceBase, IDatabaseSizeService
    {
        /// <summary>
        /// The _log.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSizeService));

        /// <summary>
        /// Gets the content of a table.
        /// </summary>
        /// <returns>the <see cref="DataTable"/>.</returns>
        public DataTable GetContentOfTable()
        {
            // The read runs inside its own unit of work, which is disposed when the table is
            // returned.
            using (var unitOfWork = CreateUnitOfWork())
            {
                var databaseSizeRepository = RepositoryFactory.Get<IDatabaseSizeRepository>(unitOfWork);
                var table = databaseSizeRepository.GetContentOfTable();
                // The unit of work is committed even though it only reads, so the repository call
                // completes through the normal commit path before disposal.
                unitOfWork.Commit();

                return table;
            }
        }
    }
}
