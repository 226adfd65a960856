namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// The file status in archive.
    /// </summary>
    public enum FileStatusInArchive
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The ok.
        /// </summary>
        Ok,

        /// <summary>
        /// The defect.
        /// </summary>
        Defect,

        /// <summary>
        /// The deleted.
        /// </summary>
        Deleted,

        /// <summary>
        /// The temporary no access.
        /// </summary>
        TemporaryNoAccess,

        /// <summary>
        /// The files were fetched from the archive.
        /// </summary>

        /// <summary>
        /// The archive answered the request with an error.
        /// </summary>
        FailedRequest = 5,

        /// <summary>
        /// The files were fetched, but writing them failed.
        /// </summary>
        UnknownError = 6,

        /// <summary>
        /// All files were fetched (learning files, 028).
        /// </summary>

        /// <summary>
        /// Only the PDF was fetched (learning files, 028).
        /// </summary>
        OnlyPdfExists = 7,

        /// <summary>
        /// The files can't be fetched yet (learning files, 028).
        /// </summary>
    }
}
