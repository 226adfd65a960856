/*
 * Declares storage of CustomConditionType records. Create returns an int, and Update and both
 * Delete overloads, by entity or by id, report a bool. ListAvailable narrows the types to a
 * Profile, while SyncAvailableTypes takes no arguments.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ICustomConditionTypeService : IService
    {
        int Create(CustomConditionType customConditionType);

        CustomConditionType Read(int id);

        bool Update(CustomConditionType customConditionType);

        bool Delete(CustomConditionType customConditionType);

        bool Delete(int id);
        List<CustomConditionType> List();

        void SyncAvailableTypes();

        List<CustomConditionType> ListAvailable(Profile profile);
    }
}
