namespace valreza.AF.Common.Enums
{
    /// <summary>
    /// Log levels whose names are the log entry types written to the learning log ("Error",
    /// "Warning", "Info", "Debug").
    /// </summary>
    public enum LogType
    {
        Error,
        Warning,
        Info,
        Debug
    }
}
