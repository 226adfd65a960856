/*
 * Declares a disposable repository contract whose only member returns all ValueMappingEntry
 * records as a list.
 */
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.ValueMapping;

namespace valreza.Learning.Data.IRepositories
{
    public interface IValueMappingRepository : IRepository, System.IDisposable
    {
        List<ValueMappingEntry> GetAll();
    }
}
