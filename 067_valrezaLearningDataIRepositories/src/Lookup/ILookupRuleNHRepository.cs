/*
 * Defines a repository of LookupRule entities with int keys that also extends INHRepository. It
 * adds queries by lookup table and by last change time, an equality check for a candidate rule,
 * conflict deletion by archive id and the set of all ids; Refresh takes a rule the caller already
 * holds.
 */
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of LookupRuleNHRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILookupRuleNHRepository : IRepository<LookupRule, int>, valreza.AF.Data.NHibernate.INHRepository
    {
        void Refresh(LookupRule item);

        List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable);
        void DeleteConflictsByArchiveId(string archiveId);
        bool EqualRuleExists(LookupRule lookupRule);
        List<LookupRule> GetLookupRules();
        List<LookupRule> GetLookupRulesForTable(LookupTable lookupTable, DateTime lastFill);
        List<LookupRule> GetLookupRulesByLastChangeOn(DateTime lastFill);
        ISet<int> GetAllIds();
    }
}
