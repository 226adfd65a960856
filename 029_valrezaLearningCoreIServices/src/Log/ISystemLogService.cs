using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Log;

namespace valreza.Learning.Core.IServices.Log
{
    /// <summary>
    /// Service to add SystemLogEntry
    /// </summary>
    public interface ISystemLogService : IService
    {
        /// <summary>
        /// Inserts a specific log entry into the database
        /// </summary>
        /// <param name="logEntry">A ganeric log entry. Prefer other methods to insert log entries like below</param>
        void Insert(SystemLogEntry logEntry);

        /// <summary>
        /// Inserts a log entry into the database
        /// </summary>
        /// <param name="message">The message, for instance "NO_PAPERS_FOUND" or "NO_FILE_TYPES_MATCH_PAPERS". Will be translated on client side.</param>
        /// <param name="logEntryType">Usually "Info", "Warning" or "Error", but may be other value</param>
        void Insert(string message, string logEntryType = "Info");

        /// <summary>
        /// Inserts a log entry into the database
        /// </summary>
        /// <param name="messagePrefix">The prefix for localization, for instance "AppointHandler_AppointHandlerHasProblem"</param>
        /// <param name="message">The message, for instance "NO_PAPERS_FOUND" or "NO_FILE_TYPES_MATCH_PAPERS". Will be transleted on client side.</param>
        /// <param name="logEntryType">Usually "Info", "Warning" or "Error", but may be other value</param>
        void Insert(string messagePrefix, string message, string logEntryType = "Info");

        /// <summary>
        /// Inserts a log entry into the database
        /// </summary>
        /// <param name="messagePrefix">The prefix for localization, for instance "AppointHandler_AppointHandlerHasProblem"</param>
        /// <param name="message">The message, for instance "NO_PAPERS_FOUND" or "NO_FILE_TYPES_MATCH_PAPERS". Will be transleted on client side.</param>
        /// <param name="logEntryType">Usually "Info", "Warning" or "Error", but may be other value</param>
        void Insert(string messagePrefix, string message, string[] messageParameter, string logEntryType = "Info");
    }
}
