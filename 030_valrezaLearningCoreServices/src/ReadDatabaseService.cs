/*
 * Gives read access to the database through the read database repository: listing table names,
 * returning a table's contents or running a given SQL query. Each call opens its own unit of work
 * and commits it after the read. Table names and query text are handed to the repository
 * unchanged, and failures reach the caller because nothing is caught.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Core.Services
{
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.IRepositories;

    using JetBrains.Annotations;

   
    public class ReadDatabaseService : ServiceBase , IReadDatabaseService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReadDatabaseService));

        [NotNull]
        public List<string> GetAllTableNames()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IReadDatabaseRepository>(unitOfWork);
                var result = repo.GetTablenames();
                unitOfWork.Commit();
                // Returning inside the using block still disposes the unit of work after the
                // result has been taken.
                return result;
            } 
        }
   
        [NotNull]
        public DataTable GetContentOfTable(string tableName)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IReadDatabaseRepository>(unitOfWork);
                var result = repo.GetContentOfTable(tableName);
                unitOfWork.Commit();
                return result;
            } 
        }

        [NotNull]
        public DataTable GetContentByQuery(string sqlQuery)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repo = this.RepositoryFactory.Get<IReadDatabaseRepository>(unitOfWork);
                var result = repo.GetContentByQuery(sqlQuery);
                unitOfWork.Commit();
                return result;
            }
        }
    }
}
