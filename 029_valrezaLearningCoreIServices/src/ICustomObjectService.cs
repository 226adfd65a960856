/*
 * Declares storage of custom objects: inserting, deleting and fetching, as a list, all objects
 * that share a name.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CustomObjects;

namespace valreza.Learning.Core.IServices
{
    public interface ICustomObjectService : IService
    {
        List<CustomObject> GetByName(string name);

        void Insert(CustomObject customObject);
        void Delete(CustomObject customObject);
    }
}
