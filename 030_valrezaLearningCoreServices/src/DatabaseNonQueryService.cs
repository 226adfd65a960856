/*
 * Runs a single raw SQL statement through a repository and hands back either the scalar value or
 * the affected-row count. Each call opens its own unit of work, gets the repository bound to it,
 * runs the statement, commits, and disposes the unit of work when the using block ends.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services
{
    public class DatabaseNonQueryService : ServiceBase.ServiceBase, IDatabaseNonQueryService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReadDatabaseService));
        public object ExecuteScalarWithRetry(string sqlQuery)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var databaseNonQueryRepository = RepositoryFactory.Get<IDatabaseNonQueryRepository>(unitOfWork);
                var result = databaseNonQueryRepository.ExecuteScalarWithRetry(sqlQuery);
                // Commit runs before the result is returned, so a caller only gets a value once
                // the commit has succeeded; if the repository call throws, Commit is skipped.
                unitOfWork.Commit();
                return result;
            }
        }
        public int ExecuteNonQueryWithRetry(string sqlQuery)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var databaseNonQueryRepository = RepositoryFactory.Get<IDatabaseNonQueryRepository>(unitOfWork);
                var result = databaseNonQueryRepository.ExecuteNonQueryWithRetry(sqlQuery);
                unitOfWork.Commit();
                return result;
            }
        }
    }
}
