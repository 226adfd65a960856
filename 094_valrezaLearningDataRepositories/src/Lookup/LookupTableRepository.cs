/*
 * Gives access to LookupTable entities keyed by int through the NHibernate-based base repository,
 * adding only a constructor.
 */
using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Repositories.Lookup
{
    public class LookupTableRepository : NHRepositoryBase<LookupTable, int>, ILookupTableRepository
    {
        public LookupTableRepository(INHUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
