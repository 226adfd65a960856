using valreza.CaptureThis.Common.Presentation;
namespace valreza.Workflow.Core
{
    public enum ExportImageFormat
    {
        None = 0,
        Original = 1,
        Tiff = 2,
        Pdf = 3,
        Jpeg = 4,
        Png = 5,
        Custom = 99
    }

    /// <summary>
    /// The values follow powers of two, 1, 2 and 4, rather than running in sequence.
    /// </summary>
    public enum AfterExportAction
    {
        None = 0,
        Delete = 1,
        DeleteAndBackup = 2,
        CleanUpBatchAndClose = 4,
        MoveToArchive = 8,
        // read by the export station (050) from the document: close the batch's documents with it, or delete it after the export
        ExportImmediately = 16,
        Complete = 32
    }
}
