using System;

namespace valreza.Learning.Domain.Entities.Log
{
    public interface ILogEntry
    {
        /// <summary>
        /// Timestamp.
        /// </summary>
        DateTime TimeStamp { get; set; }

        /// <summary>
        /// Text for log entry.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Prefix for log entries, e.g. used by CT to make entries can be linked to document.
        /// </summary>
        string MessagePrefix { get; set; }

        /// <summary>
        /// Entry for custom parameter, probably used to reference single entries in valreza administration.
        /// </summary>
        string MessageParameter { get; set; }

        /// <summary>
        /// Description of the log entry, unsually the class which created the entry
        /// </summary>
        string LogType { get; set; }

    }
}
