namespace valreza.CaptureThis.Common.Addresses.ImportExport
{
    /// <summary>
    /// The synchronization action.
    /// </summary>
    public enum SynchronizationAction
    {
        /// <summary>
        /// The do nothing.
        /// </summary>
        DoNothing,

        /// <summary>
        /// The use imported.
        /// </summary>
        UseImported,

        /// <summary>
        /// The use original.
        /// </summary>
        UseOriginal
    }
}
