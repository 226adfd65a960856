/*
 * Declares storage for version entries: listing, inserting, updating and deleting them, plus a
 * method named for an empty-database check. The interface is IDisposable.
 */
using valreza.Learning.Domain.Entities.Version;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories.Version
{
    public interface IVersionRepository : valreza.AF.Data.Repositories.IRepository, IDisposable
    {
        List<VersionEntry> GetVersions();

        void InsertVersion(VersionEntry versionEntry);
        void UpdateVersion(VersionEntry versionEntry);
        void DeleteVersion(VersionEntry versionEntry);
        void CheckForEmptyDatabase();
    }
}
