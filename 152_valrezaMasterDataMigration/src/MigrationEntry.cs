namespace valreza.MasterDataMigration
{
    /// <summary>
    /// One mapping of an old master data key to its new key, optionally for one client.
    /// </summary>
    public class MigrationEntry
    {
        public string ExternalClientNumber { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }

        public string Displaytext => $"{ExternalClientNumber}: {OldValue} -> {NewValue}";
    }
}
