namespace valreza.Learning.Domain.Entities.ImportExport
{
    public enum ExportState
    {
        /// <summary>
        /// Unknown is 0, so a state that was never set reads as Unknown.
        /// </summary>
        Unknown = 0,
        InProgress,
        Successful,
        Failed,
        Wait
    }

    public enum ImportState
    {
        Unknown = 0,
        InProgress,
        Successful,
        Failed,
        Queued,
        // names the BTE batch import (070) uses: a file left over after the import, and one already reported
        Imported = Successful,
        ImportFailed = Failed,
        ImportError = 5
    }
}
