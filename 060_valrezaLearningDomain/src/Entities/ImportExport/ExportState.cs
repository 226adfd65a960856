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
        Wait,
        // names the export station (050) stores
        ReadyForNewExport = 5
    }

    public enum ImportState
    {
        Unknown = 0,
        InProgress,
        Successful,
        Failed,
        Queued,
        // names the BTE batch import (070) uses; ImportError is a failed file that has been reported by mail
        Imported = Successful,
        ImportFailed = Failed,
        ImportError = 5
    }
}
