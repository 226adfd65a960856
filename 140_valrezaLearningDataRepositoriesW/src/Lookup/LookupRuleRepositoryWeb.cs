/*
 * Gives ILookupRuleRepository a web-side class that sends rule priority changes, the admin view of
 * a table's rules and the last-change time to the Proxy of the statically imported WebConnection.
 * It has no base class, fields or unit of work, and it implements Dispose.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Data.IRepositories.Lookup;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Repositories.Web.Lookup
{
    public class LookupRuleRepositoryWeb : ILookupRuleRepository
    {
        #region Implementation of ILookupRuleRepository

        /// <summary>
        /// Routes to a proxy call separate from the general rule update, so a priority change goes
        /// out on its own call rather than as a full update.
        /// </summary>
        public void UpdatePriority(LookupRule rule)
        {
            Proxy.UpdateLookupRulePriority(rule);
        }

        /// <summary>
        /// Passes the whole LookupTable object rather than its id, and returns the admin-facing
        /// rule objects as the proxy built them.
        /// </summary>
        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable)
        {
            return Proxy.GetLookupRulesForAdmin(lookupTable);
        }

        /// <summary>
        /// Returns the proxy's last-change time for lookup rules; as a DateTime it can never be
        /// null here.
        /// </summary>
        public DateTime GetLastChangedOn()
        {
            return Proxy.GetLastChangeOnForLookupRule();
        }

        #endregion

        public int DeleteRulesForLookupTable(int lookupTableId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Holds no connection of its own: the calls go through the web connection.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
