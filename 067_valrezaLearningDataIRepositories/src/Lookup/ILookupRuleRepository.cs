using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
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
