/*
 * Gives ILogRepository a web-side class that forwards log writes and log lookups to Proxy, with
 * the string keys (archive id, other info, station name) passed through unchanged. The using alias
 * pins LogEntry to the domain log entity, so it cannot be confused with a same-named type from the
 * logging namespace. The class derives from RepositoryBase for the unit of work and keeps no state
 * of its own. ClearLogByArchiveId and ClearLogByBarcode appear twice: as public void methods and
 * as explicit interface members returning int, and which one runs depends on the static type of
 * the reference used.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Log;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;

namespace valreza.Learning.Data.Repositories.Web
{
    public class LogRepositoryWeb : RepositoryBase, ILogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogRepositoryWeb));

        #region Implementation of ILogRepository

        /// <summary>
        /// Hands the unit of work to RepositoryBase; the log calls below do not touch it.
        /// </summary>
        public LogRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Writes one entry per call through the proxy's InsertLogEntry. Nothing is batched or
        /// buffered here, so each Insert is a separate proxy round.
        /// </summary>
        public void Insert(LogEntry logEntry)
        {
            Proxy.InsertLogEntry(logEntry);
        }

        public List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId, string stationName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the proxy's list of archive id strings for the given other-info value without
        /// any change.
        /// </summary>
        public List<string> GetArchiveIdsByOtherInfo(string otherInfo)
        {
            return Proxy.GetArchiveIdsByOtherInfo(otherInfo);
        }

        /// <summary>
        /// Both the archive id and the station name go to the proxy, so the same archive id can
        /// give different entries for different stations.
        /// </summary>
        public List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName)
        {
            return Proxy.GetLogEntriesByArchiveId(archiveId, stationName);
        }

        public void ClearLogByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void ClearLogByArchiveId(string archiveId, string stationName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The one string may hold either other info or an archive id. This method does not tell
        /// the two apart; it hands the string to the proxy as is.
        /// </summary>
        public List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId)
        {
            return Proxy.GetLogEntriesByOtherInfoOrArchiveId(otherInfoOrArchiveId);
        }

        public List<LogEntry> GetLogEntriesByOtherInfoAndArchiveId(string otherInfo, string archiveId)
        {
            throw new NotImplementedException();
        }

        public void ClearLogByBarcode(string barcode)
        {
            throw new NotImplementedException();
        }

        public void RemoveOldLogEntries(int daysUntilExpire)
        {
            throw new NotImplementedException();
        }

        public void CleanLogEntries(DateTime deleteOlderThanDateTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is an explicit interface member. Calls through an ILogRepository reference bind to
        /// these int-returning versions, and calls through a LogRepositoryWeb reference bind to the
        /// public void overloads of the same name.
        /// </summary>
        int ILogRepository.ClearLogByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        int ILogRepository.ClearLogByArchiveId(string archiveId, string stationName)
        {
            throw new NotImplementedException();
        }

        int ILogRepository.ClearLogByBarcode(string barcode)
        {
            throw new NotImplementedException();
        }

        #endregion

        public int CleanLogEntriesForNonExistingDocuments(DateTime deleteOlderThanDateTime)
        {
            throw new NotImplementedException();
        }

        public int CountAllLogEntries()
        {
            throw new NotImplementedException();
        }

        public void DeleteOldLogEntries(DateTime deleteOlderThanDateTime)
        {
            throw new NotImplementedException();
        }

        public List<DocumentIssue> GetDocumentIssueByArchiveId(string archiveId, string[] stationsToFilter)
        {
            throw new NotImplementedException();
        }

        public IList<LogEntry> GetLogEntriesOlderThen(DateTime endDate)
        {
            throw new NotImplementedException();
        }

        public int GetNextRevisionForStation(string archiveId, string stationName)
        {
            throw new NotImplementedException();
        }

        public int RemoveDebugLogEntries(int daysUntilExpire)
        {
            throw new NotImplementedException();
        }

        public int RemoveLogEntries(int daysUntilExpire)
        {
            throw new NotImplementedException();
        }

        public int RemoveStatisticLogEntries(int daysUntilExpire)
        {
            throw new NotImplementedException();
        }

        public void UpdateLogType(LogEntry logEntry)
        {
            throw new NotImplementedException();
        }
    }
}
