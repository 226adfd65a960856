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
        TemporaryNoAccess
    }
}
