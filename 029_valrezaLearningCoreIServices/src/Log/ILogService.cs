using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Log;
using System.Data;

namespace valreza.Learning.Core.IServices.Log
{
    /// <summary>
    /// Contains the basic log methods: insert a new log entry, returns a datatable for the gui for the log report,...
    /// </summary>
    public interface ILogService : IService
    {
        /// <summary>
        /// Inserts a log entry with the given informations into the database. Current timestamp and the username from the logged in user is added.
        /// </summary>
        /// <param name="archiveId">The ArchiveId for which the log entry should be written. Can be empty/null if the log entry is not related to a document.</param>
        /// <param name="message">The message for the log entry. The message contains a message key as first value, followed by parameters. Parameters are seperated by ";;-;;". The message is translated in the client.
        /// <param name="otherInfo">Additional information</param>
        /// <param name="logEntryType">For example: LogEntryType.ERR, LogEntryType.INF or LogEntryType.WRN</param>
        /// <param name="username">The username for whom the log entry is written. Can be null resp. Empty if it should not be filled in (i.e. if selecttion profile runs without login).</param>
        /// <param name="stationname">The name of the station that calls the method. Can be null resp. Empty if the station name is not needed.</param>
        void Insert(string archiveId, string message, string otherInfo, string logEntryType, string username, string stationname);

        /// <summary>
        /// Inserts a log entry with the given informations into the database. Current timestamp and the username from the logged in user is added.
        /// </summary>
        /// <param name="archiveId">The ArchiveId for which the log entry should be written. Can be empty/null if the log entry is not related to a document.</param>
        /// <param name="message">The message for the log entry. The message contains a message key as first value, followed by parameters. Parameters are seperated by ";;-;;". The message is translated in the client.
        /// <param name="otherInfo">Additional information</param>
        /// <param name="logEntryType">For example: LogEntryType.ERR, LogEntryType.INF or LogEntryType.WRN</param>
        /// <param name="username">The username for whom the log entry is written. Can be null resp. Empty if it should not be filled in (i.e. if selecttion profile runs without login).</param>
        /// <param name="stationname">The name of the station that calls the method. Can be null resp. Empty if the station name is not needed.</param>
        /// <param name="messageParameter">The message parameters that will be substitute in the message. {0}, {1}, {2},... in the message will be replaced with the message parameter array values.</param>
        void Insert(
            string archiveId,
            string message,
            string otherInfo,
            string logEntryType,
            string username,
            string stationname,
            string[] messageParameter);

        /// <summary>
        /// Inserts a log entry with the given informations into the database. Current timestamp and the username from the logged in user is added.
        /// </summary>
        /// <param name="archiveId">The ArchiveId for which the log entry should be written. Can be empty/null if the log entry is not related to a document.</param>
        /// <param name="message">The message for the log entry. The message contains a message key as first value, followed by parameters. Parameters are seperated by ";;-;;". The message is translated in the client.
        /// <param name="otherInfo">Additional information</param>
        /// <param name="logEntryType">For example: LogEntryType.ERR, LogEntryType.INF or LogEntryType.WRN</param>
        /// <param name="username">The username for whom the log entry is written. Can be null resp. Empty if it should not be filled in (i.e. if selecttion profile runs without login).</param>
        /// <param name="stationname">The name of the station that calls the method. Can be null resp. Empty if the station name is not needed.</param>
        /// <param name="messageParameter">The message parameters.</param>
        /// <param name="documentIssue">The document issue.</param>
        /// <param name="documentIssueResolveAction">The document issue resolve action.</param>
        void Insert(
            string archiveId,
            string message,
            string otherInfo,
            string logEntryType,
            string username,
            string stationname,
            string[] messageParameter,
            string documentIssue,
            string documentIssueResolveAction);

        /// <summary>
        /// Inserts a log entry with the given informations into the database. Current timestamp and the username from the logged in user is added.
        /// </summary>
        /// <param name="archiveId">The ArchiveId for which the log entry should be written. Can be empty/null if the log entry is not related to a document.</param>
        /// <param name="message">The message for the log entry. The message contains a message key as first value, followed by parameters. Parameters are seperated by ";;-;;". The message is translated in the client.
        /// <param name="otherInfo">Additional information</param>
        /// <param name="logEntryType">For example: LogEntryType.ERR, LogEntryType.INF or LogEntryType.WRN</param>
        /// <param name="username">The username for whom the log entry is written. Can be null resp. Empty if it should not be filled in (i.e. if selecttion profile runs without login).</param>
        /// <param name="stationname">The name of the station that calls the method. Can be null resp. Empty if the station name is not needed.</param>
        /// <param name="messageParameter">The message parameters.</param>
        /// <param name="messagePrefix">The message prefix.</param>
        /// <param name="documentIssue">The document issue.</param>
        /// <param name="documentIssueResolveAction">The document issue resolve action.</param>
        void Insert(
            string archiveId,
            string message,
            string otherInfo,
            string logEntryType,
            string username,
            string stationname,
            string[] messageParameter,
            string messagePrefix,
            string documentIssue,
            string documentIssueResolveAction);

        /// <summary>
        /// Inserts a complete log entry object into the database. 
        /// </summary>
        /// <param name="logEntry"></param>
        void Insert(LogEntry logEntry);

        /// <summary>
        /// Filters the passed list by revision information. Nothing is returned, so the filtering
        /// acts on the supplied list.
        /// </summary>
        void FilterLogEntriesToReturnByRevision(List<LogEntry> logEntriesToReturn, string revisionFilterInfo);

        /// <summary>
        /// Gets the log entries where a given info is part of the otherInfo text in the logs.
        /// </summary>
        /// <param name="otherInfo">The other info (or parts of the info) to look for in the OtherInfo column</param>
        /// <param name="stationName">Name of the station, for instance "ImporterCP" or "FileTypeSelection".</param>
        /// <param name="revisionFilterInfo">Revision of work station</param>
        /// <returns>A list of log entries, empty/ null if no log entries are available for the arguments.</returns>
        List<LogEntry> GetLogEntriesByOtherInfo(string otherInfo, string stationName, string revisionFilterInfo);

        /// <summary>
        /// Gets the log entries for the given archiveId.
        /// </summary>
        /// <param name="archiveId">If an empty string is passed over, the log entry for an archiveId will not be used.</param>
        /// <param name="stationName">Name of the station, for instance "ImporterCP" or "FileTypeSelection".</param>
        /// <returns>A list of log entries, empty/ null if no log entries are available for the arguments.</returns>
        List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName);

        /// <summary>
        /// Converts the List based log entry list into a data table that is returned to the calling method.
        /// </summary>
        /// <param name="otherInfo">The other info (or parts of the info) to look for in the OtherInfo column. Needed as param, so that it can be forwarded to the GetLogEntriesByOtherInfo method.</param>
        /// <param name="stationName">Name of the station, for instance "ImporterCP" or "FileTypeSelection".</param>
        /// <param name="revisionFilterInfo">Revision of work station</param>
        /// <returns>The data table with the log entries as rows.</returns>
        DataTable GetLogEntriesAsDataTable(string otherInfo, string stationName, string revisionFilterInfo);

        /// <summary>
        /// Gets the first document issue for an archiveId.
        /// </summary>
        /// <param name="archiveId">The archive identifier.</param>
        /// <returns></returns>
        List<DocumentIssue> GetDocumentIssueByArchiveId(string archiveId);

        /// <summary>
        /// Gets the first document issue for an archiveId.
        /// </summary>
        /// <param name="archiveId">The archive identifier.</param>
        /// <returns></returns>
        List<DocumentIssue> GetDocumentIssueByArchiveIdForTraining(string archiveId);

        /// <summary>
        /// Clears the log for the given archiveId.
        /// </summary>
        /// <param name="archiveId">The archive identifier.</param>
        void ClearLogByArchiveId(string archiveId);

        /// <summary>
        /// Clears the log entries that the given station wrote for the given archiveId.
        /// </summary>
        void ClearLogByArchiveId(string archiveId, string stationName);

        /// <summary>
        /// Parses the and translate log entry.
        /// </summary>
        /// <param name="logEntry">The log entry.</param>
        void ParseAndTranslateLogEntry(LogEntry logEntry, bool translate = true);

        /// <summary>
        /// Sets next revision for given archiveId and station
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="stationName"></param>
        /// <returns></returns>
        void SetNextRevision(string archiveId, string stationName);

        /// <summary>
        /// Creates the data table from a list of log entries. List naming is misleading. getLogEntriesByArchiveId returns a List but the List must not contain more than one element
        /// </summary>
        /// <param name="filteredData"> mainly contains the result from previous function call GetLogEntriesByArchiveId() </param>
        /// <param name="translateLogEntries">Is this data tabel translated in current culture?</param>
        /// <returns> A formatted datatable for use in the grid </returns>
        DataTable CreateDataTable(List<LogEntry> filteredData, bool translateLogEntries);

        /// <summary>
        /// Wait until all scheduled log entities have been written into the database
        /// </summary>
        void WaitForIdle(bool throwEx = false, int timeoutInMS = 15000);

        /// <summary>
        /// Gets the user name for log entries.
        /// </summary>
        /// <returns>The user name for log entries.</returns>
        string GetUserForLog();

        /// <summary>
        /// Changes only the log type of an existing entry.
        /// </summary>
        void UpdateLogType(LogEntry logEntry, string logType);
    }
}
