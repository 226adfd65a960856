/*
 * Sorts lookup tables by priority and updates them where required. The list overload takes the
 * ILookupTableService to use and can reset the current priority; the other overload takes a single
 * bool.
 */
using valreza.Learning.Domain.Entities.Lookup;
using valreza.AF.Core.Services;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupTablePriorizer
    {
        void SortByPrioAndUpdateIfRequired(bool lookupTableService);
        List<LookupTable> SortByPrioAndUpdateIfRequired(ILookupTableService lookupTableService, IList<LookupTable> tables, bool resetCurrentPrio = false);
    }
}
