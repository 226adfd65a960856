using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Data.Repositories.Lookup
{
    /// <summary>
    /// NHibernate repository for LookupRule; every query is built on the base Queryable and run by
    /// ToList.
    /// </summary>
    public class LookupRuleNHRepository : NHRepositoryBase<LookupRule, int>, ILookupRuleNHRepository
    {
        public LookupRuleNHRepository(INHUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Get all lookup rules for specified lookup table
        /// </summary>
        /// <param name="lookupTable">Table of which lookup rules will be returned</param>
        /// <returns>List of all lookup rules to which the lookup table will be returned</returns>
        public List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable)
        {
            // Compares only table ids, so a detached LookupTable with the right Id works; a null
            // lookupTable throws.
            var query = Queryable.Where(item => item.LookupTable.Id == lookupTable.Id);
            return query.ToList();
        }

        public void DeleteConflictsByArchiveId(string archiveId)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Returns true if an equal rule exists in the table of the specified rule
        /// </summary>
        /// <param name="lookupRule"></param>
        /// <returns></returns>
        public bool EqualRuleExists(LookupRule lookupRule)
        {
            // Loads every rule of the table and compares them in memory with CompareTo, so cost
            // grows with table size.
            var query = Queryable.Where(item => item.LookupTable.Id == lookupRule.LookupTable.Id);
            var rulesInLookupTable = query.ToList();
            // The flag arguments pick which parts CompareTo checks; the rule passed in is matched
            // against itself too if it is already stored.
            return rulesInLookupTable.Any(x => x.CompareTo(lookupRule, false, true, true, true));
        }

        public List<LookupRule> GetLookupRules()
        {
            return Queryable.Select(item => item).ToList();
        }

        public List<LookupRule> GetLookupRulesForTable(LookupTable lookupTable, DateTime lastFill)
        {
            var query = Queryable.Where(item => item.LookupTable.Id == lookupTable.Id 
                               && item.LastChangeOn > lastFill);
            var list = query.ToList();
            return list;
        }

        public List<LookupRule> GetLookupRulesByLastChangeOn(DateTime lastFill)
        {
            // Uses >= so a rule changed exactly at lastFill is returned again.
            var query = Queryable.Where(item => item.LastChangeOn >= lastFill);
            var list = query.ToList();
            return list;
        }

        public ISet<int> GetAllIds()
        {
            var ids = Queryable.Select(item => item.Id);
            // Only the Id column is selected, so no rule entities are loaded.
            return ids.ToHashSet();
        }
    }
}
