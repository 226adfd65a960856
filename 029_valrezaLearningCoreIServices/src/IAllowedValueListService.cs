/*
 * Declares storage of allowed-value lists: insert, update and delete take the whole list object,
 * reads go by numeric id or by internal name, and GetInternalNames returns internal names as
 * strings.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.IServices
{
    public interface IAllowedValueListService : IService
    {
        void InsertAllowedValuesList(AllowedValuesList allowedValuesList);

        void DeleteAllowedValuesList(AllowedValuesList allowedValuesList);

        void UpdateAllowedValuesList(AllowedValuesList allowedValuesList);

        AllowedValuesList GetAllowedValuesList(int listId);

        AllowedValuesList GetAllowedValuesListByInternalName(string internalName);

        List<string> GetInternalNames();
    }
}
