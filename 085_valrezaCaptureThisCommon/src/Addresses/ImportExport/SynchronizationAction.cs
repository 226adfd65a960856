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
        UseOriginal,

        /// <summary>
        /// The imported address is new or changed: store it with its mapping.
        /// </summary>
        Insert,

        /// <summary>
        /// The imported address is the stored one: nothing to do.
        /// </summary>
        Ignore,

        /// <summary>
        /// The address is stored, only its mapping to the client is new.
        /// </summary>
        UpdateMapping
    }
}
