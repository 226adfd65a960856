namespace valreza.Learning.Core.IServices.Log
{
    /// <summary>
    /// The log entry types that are written with log entries.
    /// </summary>
    public static class LogStates
    {
        public const string Info = "Info";
        public const string Success = "Success";
        public const string Warning = "Warning";
        public const string Error = "Error";
    }
}
