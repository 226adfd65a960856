/*
 * Gives ILookupConflictRepository a web-side class for lookup rule conflicts. It has no base
 * class, constructor or fields, and it takes no unit of work at construction. Only the rule-based
 * query returns a result without involving any connection: it reports no conflicts for any rule.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Repositories.Web.Lookup
{
    public class LookupConflictRepositoryWeb : ILookupConflictRepository
    {
        #region Implementation of ICrudRepository<LookupRuleConflict>

        /// <summary>
        /// Ignores both the rule and the withIgnoredConflicts flag and builds a new empty list on
        /// each call. Callers therefore always see zero conflicts here, can loop over the result
        /// safely, and may add to it without affecting any other caller.
        /// </summary>
        public IList<LookupRuleConflict> GetByRule(LookupRule rule, bool withIgnoredConflicts)
        {
            return new List<LookupRuleConflict>();
        }

        public IList<LookupRuleConflict> GetAll()
        {
            throw new NotImplementedException();
        }

        public IList<LookupRuleConflict> GetByTable(LookupTable table, bool withIgnoredConflicts)
        {
            throw new NotImplementedException();
        }
        public LookupRuleConflict GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(LookupRuleConflict conflict)
        {
            throw new NotImplementedException();
        }

        public void Update(LookupRuleConflict conflict)
        {
            throw new NotImplementedException();
        }

        public void Delete(LookupRuleConflict conflict)
        {
            throw new NotImplementedException();
        }

        public void Refresh(LookupRuleConflict conflict)
        {
            throw new NotImplementedException();
        }

        public INHUnitOfWork UnitOfWork
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
