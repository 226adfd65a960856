using valreza.Learning.Domain.Entities.Lookup;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Lookup
{
    /// <summary>
    /// Contract of CustomConditionTypeRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ICustomConditionTypeRepository : IRepository, IDisposable
    {
        int Create(CustomConditionType customConditionType);
        CustomConditionType Read(int id);
        CustomConditionType Read(string name, string typeName);
        bool Update(CustomConditionType customConditionType);
        bool Delete(int id);
        List<CustomConditionType> List();
    }
}
