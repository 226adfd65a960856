using System;

namespace valreza.MasterDataMigration
{
    /// <summary>
    /// What a migration run reports at its end: its context and how long it took.
    /// </summary>
    public class MigrationReport
    {
        public string Context { get; set; }
        public TimeSpan Elapsed { get; set; }
    }
}
