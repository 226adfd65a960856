namespace valreza.MasterDataMigration
{
    /// <summary>
    /// One progress step of a migration: its context, a text and the percentage done.
    /// </summary>
    public class ProgressReport
    {
        public string Context { get; set; }
        public string Text { get; set; }
        public int PercentComplete { get; set; }
    }
}
