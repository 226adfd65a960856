/*
 * Exposes FieldForLookup entities through the generic NHibernate repository base keyed by int,
 * adding no members of its own.
 */
using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories.Lookup
{
    public class FieldForLookupRepository :
       NHRepositoryBase<FieldForLookup, int>,
       IFieldForLookupRepository
    {
        public FieldForLookupRepository(INHUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
