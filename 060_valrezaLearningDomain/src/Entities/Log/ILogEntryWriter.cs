namespace valreza.Learning.Domain.Entities.Log
{
    /// <summary>
    /// This delegate has the same signature as ILogEntryWriter.WriteLog, so that method can be
    /// passed as it.
    /// </summary>
    public delegate void WriteLog(string message, string logEntryType = "Info");

    /// <summary>
    /// Implementers add the document and session context from these properties to every entry.
    /// </summary>
    public interface ILogEntryWriter
    {
        /// <summary>
        /// Archive Id of the Document currently processed.
        /// </summary>
        string ArchiveId { get; }

        /// <summary>
        /// Barcode of the document currently processed.
        /// </summary>
        string Barcode { get; }

        /// <summary>
        /// Name of the station the document is currently in.
        /// </summary>
        string Stationname { get; }

        /// <summary>
        /// Username of the currently logged in user.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Method to write a log entry or an event with StationName, UserName, ArchiveId in the log.
        /// </summary>
        /// <param name="message">Text to be written in the log.</param>
        /// <param name="logEntryType">Event type or logging level (e.g. Info, Warning, etc.)</param>
        void WriteLog(string message, string logEntryType = "Info");
    }
}
