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
        Accessed = Ok,

        /// <summary>
        /// The archive answered the request with an error.
        /// </summary>
        FailedRequest = 5,

        /// <summary>
        /// The files were fetched, but writing them failed.
        /// </summary>
        UnknownError = 6
    }
}
