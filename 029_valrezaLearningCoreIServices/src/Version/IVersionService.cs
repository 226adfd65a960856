/*
 * Declares a service contract, extending IService, exposing a VersionEntry list and one current
 * entry, with per-entry insert, update and delete plus two parameterless operations.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Version;

namespace valreza.Learning.Core.IServices.Version
{
    public interface IVersionService : IService
    {
        List<VersionEntry> History { get; }
        
        VersionEntry ActualVersion { get; }

        void Insert(VersionEntry versionEntry);

        void Update(VersionEntry versionEntry);

        void Delete(VersionEntry versionEntry);

        void CheckForEmptyDatabase();

        void Reset();
    }
}
