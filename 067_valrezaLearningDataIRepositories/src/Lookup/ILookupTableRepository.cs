using System;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of LookupTableRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILookupTableRepository : IRepository<LookupTable, int>, valreza.AF.Data.NHibernate.INHRepository
    {
        System.Collections.Generic.IList<LookupTable> GetAll();
        void Refresh(LookupTable item);

    }
}
