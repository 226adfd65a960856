using System;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Ein Log-Eintrag, den ein ILogFormatter formatiert.
    /// </summary>
    public class LogEntry
    {
        public DateTime TimeStamp { get; set; }
        public LogLevel Level { get; set; }
        public string Message { get; set; }
    }
}
