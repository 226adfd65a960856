namespace valreza.ElectronicDataInterchange.Validation
{
    /// <summary>
    /// Repräsentiert den Schweregrad eines ValidationResultItems.
    /// </summary>
    public enum ValidationResultItemSeverity
    {
        /// <summary>
        /// Warnung.
        /// </summary>
        Warning = 0,

        /// <summary>
        /// Fehler.
        /// </summary>
        Error = 1
    }
}
