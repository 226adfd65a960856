using System;
using System.Collections.Generic;
using valreza.Data;

namespace valreza.MasterDataMigration
{
    /// <summary>
    /// Base of every master data migration: holds the database connection that SetDBConnection hands in.
    /// </summary>
    public abstract class MigrationBase : IMasterDataMigration
    {
        protected IDBConnection DBConnection { get; private set; }

        public abstract MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress);

        public void SetDBConnection(IDBConnection idbConnection)
        {
            DBConnection = idbConnection;
        }
    }
}
