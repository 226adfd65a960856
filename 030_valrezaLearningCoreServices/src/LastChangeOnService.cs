/*
 * Reads change-tracking data through the last-change repository: the latest change time overall,
 * the latest change time for one named table, and a table's row count. Each call opens its own
 * fast read-only unit of work without a transaction, resolves the repository against it, reads one
 * value, commits, and disposes the unit of work before returning.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.AF.Core.Services;
    using valreza.AF.Data.UnitOfWork;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.IRepositories;

    using System;

    public class LastChangeOnService : Core.ServiceBase.ServiceBase, ILastChangeOnService
    {
        public DateTime GetLastChangeOn()
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var lastChangeOnRepository = this.RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                var dateTime = lastChangeOnRepository.GetLastChangeOn();
                // The commit comes after the read and before the return, so the unit of work is
                // finished within the same call; the using block still disposes it if the
                // repository throws.
                unitOfWork.Commit();
                return dateTime;
            }
        }

        public DateTime GetLastChangeOn(string tableName)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var lastChangeOnRepository = this.RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                var dateTime = lastChangeOnRepository.GetLastChangeOn(tableName);
                unitOfWork.Commit();
                return dateTime;
            }
        }

        public int GetRowCountOf(string tableName)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var lastChangeOnRepository = this.RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                var value = lastChangeOnRepository.GetRowCountOf(tableName);
                unitOfWork.Commit();
                return value;
            }
        }
    }
}
