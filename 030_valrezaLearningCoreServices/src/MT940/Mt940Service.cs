/*
 * Gives access to stored statement values through the repository. Each call opens its own cache
 * unit of work, gets the repository bound to it, delegates the search or insert, and disposes the
 * unit of work when the call ends.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.MT940;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.MT940;

namespace valreza.Learning.Core.Services.MT940
{
    public class Mt940Service : ServiceBase.ServiceBase, IMt940Service
    {
        public Mt940Service() : base()
        {

        }

        public string SearchValue(string intendedUse, string accountNumber, decimal amount)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Cache))
            {
                var mt940Repository = RepositoryFactory.Get<IMt940Repository>(unitOfWork);
                // The amount is passed as a decimal here, while AddValue takes it as a string.
                return mt940Repository.GetValue(intendedUse, accountNumber, amount);
            }
        }

        public void AddValue(string archiveId, string intendedUse, string accountNumber, string amount)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Cache))
            {
                var mt940Repository = RepositoryFactory.Get<IMt940Repository>(unitOfWork);
                mt940Repository.AddValue(archiveId, intendedUse, accountNumber, amount);
            }
        }
    }
}
