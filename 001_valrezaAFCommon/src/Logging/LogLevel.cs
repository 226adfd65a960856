namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Mögliche Log- Level
    /// </summary>
    public enum LogLevel
    {
        //Reihenfolge ist wichtig.
        Fatal = 5,
        /// <summary>
        /// Higher values are more severe, so a level filter can keep entries whose value is at
        /// least the configured threshold.
        /// </summary>
        Error = 4,
        Warn = 3,
        Info = 2,
        Debug = 1,
        Trace = 0
    }
}
