/*
 * Declares the contract by which a service adopts a caller's existing unit of work.
 */
using valreza.AF.Data.UnitOfWork;

namespace valreza.AF.Core.Services
{
    public interface IService
    {
        IService ReuseUnitOfWork(IUnitOfWork unitOfWork);
    }
}
