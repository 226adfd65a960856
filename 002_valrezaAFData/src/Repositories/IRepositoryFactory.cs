/*
 * Resolves repositories bound to a unit of work; the argument's static type, plain or NHibernate,
 * picks the overload.
 */
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;

namespace valreza.AF.Data.Repositories
{
    public interface IRepositoryFactory
    {
        T Get<T>(IUnitOfWork unitOfWork) where T : class, IRepository;
        T Get<T>(INHUnitOfWork unitOfWork) where T : class, INHRepository;
    }
}
