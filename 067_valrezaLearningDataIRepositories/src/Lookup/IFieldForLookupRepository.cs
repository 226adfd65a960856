using System;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of FieldForLookupRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IFieldForLookupRepository : IRepository<FieldForLookup, int>
    {
    }
}
