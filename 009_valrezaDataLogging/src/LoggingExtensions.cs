namespace valreza.Data.Logging {
    using System.IO;

    /// <summary>
    /// Turns a file path into the name a batch is logged under and a logged batch back into its file path.
    /// </summary>
    public static class LoggingExtensions {
        /// <summary>
        /// The file name with its extension, without the folder: the folder is kept in the batch's FileDirectory.
        /// </summary>
        public static string GetDetailedBatchname(this string filePath) {
            return Path.GetFileName(filePath);
        }

        /// <summary>
        /// The path of the batch's file: its directory joined with its name (the name alone for the empty directory).
        /// </summary>
        public static string ExtractFilename(this Batch batch) {
            return Path.Combine(batch.FileDirectory.Path, batch.Batchname);
        }

        public static string ExtractFilename(this Testsetbatch testsetbatch) {
            return testsetbatch.Batch.ExtractFilename();
        }
    }
}
