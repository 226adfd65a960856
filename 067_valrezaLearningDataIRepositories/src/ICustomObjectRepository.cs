/*
 * Disposable contract for CustomObject: GetByName returns a list, so one name may yield several
 * objects, while Insert and Delete take whole objects.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CustomObjects;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface ICustomObjectRepository : IRepository, IDisposable {
        List<CustomObject> GetByName(string name);
        void Insert(CustomObject customObject);
        void Delete(CustomObject customObject);
    }
}
