/*
 * Declares the contract for migrating a list of entries while reporting progress, and for setting
 * the database connection to use.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using System;
using System.Collections.Generic;

using Ninject;
namespace valreza.MasterDataMigration
{
    public interface IMasterDataMigration
    {
        MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress);

        void SetDBConnection(IDBConnection idbConnection);
    }
}
