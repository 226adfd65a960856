using System;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of LookupConflictRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILookupConflictRepository : IRepository<LookupRuleConflict, int>, valreza.AF.Data.NHibernate.INHRepository
    {
        System.Collections.Generic.IList<LookupRuleConflict> GetAll();

        System.Collections.Generic.IList<LookupRuleConflict> GetByRule(LookupRule rule, bool withIgnoredConflicts);
        System.Collections.Generic.IList<LookupRuleConflict> GetByTable(LookupTable table, bool withIgnoredConflicts);
    }
}
