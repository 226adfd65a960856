using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of LookupRuleRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILookupRuleRepository : IRepository, IDisposable
    {
        DateTime GetLastChangedOn();
        int DeleteRulesForLookupTable(int lookupTableId);
        void UpdatePriority(LookupRule rule);
        List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable);
    }
}
