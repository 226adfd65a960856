/*
 * Gives ILookupRuleNHRepository a web-side class whose insert, update, delete and lookups for
 * lookup rules go to the Proxy of the statically imported WebConnection. It has no base class,
 * fields or constructor, and no unit of work, so every call it forwards relies on that shared
 * connection alone. Rules and ids are passed unchanged, and results come back exactly as the proxy
 * returns them.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.NHibernate;
using valreza.Learning.Data.IRepositories.Lookup;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Repositories.Web.Lookup
{
    public class LookupRuleNHRepositoryWeb : ILookupRuleNHRepository
    {
        #region Implementation of ILookupRuleNHRepository

        public List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Insert, Update and Delete map one-to-one onto the proxy's InsertLookupRule,
        /// UpdateLookupRule and DeleteLookupRule. The rule object goes through untouched, so any id
        /// or timestamp handling is up to the proxy.
        /// </summary>
        public void Insert(LookupRule rule)
        {
            Proxy.InsertLookupRule(rule);
        }

        public void Update(LookupRule rule)
        {
            Proxy.UpdateLookupRule(rule);
        }

        public void Delete(LookupRule rule)
        {
            Proxy.DeleteLookupRule(rule);
        }

        public void Refresh(LookupRule rule)
        {
            throw new NotImplementedException();
        }

        public void DeleteConflictsByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        public bool EqualRuleExists(LookupRule c)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps to the proxy's GetLookupRule overload that takes an id.
        /// </summary>
        public LookupRule GetById(int id)
        {
            return Proxy.GetLookupRule(id);
        }

        /// <summary>
        /// Calls the parameterless GetLookupRule overload, which returns a list, and hands that
        /// list back to the caller unchanged.
        /// </summary>
        public List<LookupRule> GetLookupRules()
        {
            return Proxy.GetLookupRule();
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

        public ISet<int> GetAllIds()
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> GetLookupRulesByLastChangeOn(DateTime lastFill)
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> GetLookupRulesForTable(LookupTable lookupTable, DateTime lastFill)
        {
            throw new NotImplementedException();
        }
    }
}
