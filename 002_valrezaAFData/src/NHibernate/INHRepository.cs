/*
 * Repository marker that exposes a replaceable NHibernate unit of work.
 */
using valreza.AF.Data.Repositories;

namespace valreza.AF.Data.NHibernate
{
    public interface INHRepository : IRepository
    {
        INHUnitOfWork UnitOfWork { get; set; }
    }
}
