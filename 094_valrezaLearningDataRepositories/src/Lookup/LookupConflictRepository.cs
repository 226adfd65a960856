/*
 * Reads LookupRuleConflict entities through the NHibernate Queryable from the base repository. It
 * finds conflicts that have at least one entry whose rule matches a given rule's Id or belongs to
 * a given table, optionally leaving out conflicts flagged Ignore.
 */
using System;
using System.Linq;
using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Repositories.Lookup
{
    public class LookupConflictRepository : NHRepositoryBase<LookupRuleConflict, int>, ILookupConflictRepository
    {
        public LookupConflictRepository(INHUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }


        /// <summary>
        /// Get all lookup conflicts for the table of a rule. The rule must have a valid id.
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="withIgnoredConflicts"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<LookupRuleConflict> GetByRule(LookupRule rule, bool withIgnoredConflicts)
        {
            if (rule == null)
                throw new ArgumentNullException(nameof(rule));

            // A rule that has no stored Id yet gets an empty list without querying.
            if (rule.Id < 1)
                return new System.Collections.Generic.List<LookupRuleConflict>();

            System.Linq.IQueryable<LookupRuleConflict> result = null;

            // With the flag set, ignored conflicts are included; otherwise only conflicts whose
            // Ignore is false are kept.
            if (withIgnoredConflicts)
                result = Queryable.Where(item => item.LookupRuleConflictEntries.Any(x => x.LookupRule.Id == rule.Id));

            else
                result = Queryable.Where(item => item.LookupRuleConflictEntries.Any(x => x.LookupRule.Id == rule.Id) && item.Ignore == false);

            // ToList executes the query here, so the caller gets a detached list instead of a
            // deferred query.
            return result.ToList();
        }


        public System.Collections.Generic.IList<LookupRuleConflict> GetByTable(LookupTable table, bool withIgnoredConflicts)
        {
            // Unlike GetByRule, there is no Id check; only a null table is rejected.
            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var conflicts = Queryable.Where(item => item.LookupRuleConflictEntries.Any(r => r.LookupRule.LookupTable == table));

            // The two branches differ only in the extra Ignore == false filter applied when
            // ignored conflicts are not wanted.
            if (withIgnoredConflicts)
                conflicts = Queryable.Where(item => item.LookupRuleConflictEntries.Any(r => r.LookupRule.LookupTable == table));

            else
                conflicts = Queryable.Where(item => item.LookupRuleConflictEntries.Any(r => r.LookupRule.LookupTable == table) && item.Ignore == false);

            return conflicts.ToList();
        }

    }
}
