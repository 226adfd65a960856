using System.Collections.Generic;

namespace valreza.MasterDataMigration
{
    /// <summary>
    /// The migration entries read from one CSV file.
    /// </summary>
    public class MigrationContainer
    {
        public List<MigrationEntry> Data { get; } = new List<MigrationEntry>();
    }
}
