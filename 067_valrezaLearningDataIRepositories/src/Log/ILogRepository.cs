/*
 * Defines storage of log entries keyed by archive id, station name and a free other-info text.
 * Entries are inserted, listed or cleared for one document, and document issues are filtered by a
 * list of stations. Bulk removals take either an age in days or a cutoff date, and most of them
 * return an int count. GetNextRevisionForStation yields a revision number per archive id and
 * station.
 */
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Log;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories.Log
{
    /// <summary>
    /// Contract of LogRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILogRepository : IRepository, IDisposable
    {
        void Insert(LogEntry logEntry);
        List<string> GetArchiveIdsByOtherInfo(string otherInfo);
        List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName);
        List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId, string stationName);
        List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId);
        List<DocumentIssue> GetDocumentIssueByArchiveId(string archiveId, string[] stationsToFilter);
        int ClearLogByArchiveId(string archiveId);
        int ClearLogByArchiveId(string archiveId, string stationName);
        int ClearLogByBarcode(string barcode);
        /// <summary>
        /// Debug, statistic and other entries each have their own expiry call, all taking a number
        /// of days.
        /// </summary>
        int RemoveDebugLogEntries(int daysUntilExpire);
        int RemoveLogEntries(int daysUntilExpire);
        int RemoveStatisticLogEntries(int daysUntilExpire);
        int CleanLogEntriesForNonExistingDocuments(DateTime deleteOlderThanDateTime);
        void DeleteOldLogEntries(DateTime deleteOlderThanDateTime);
        int CountAllLogEntries();
        IList<LogEntry> GetLogEntriesOlderThen(DateTime endDate);
        void UpdateLogType(LogEntry logEntry);
        int GetNextRevisionForStation(string archiveId, string stationName);
    }
}
