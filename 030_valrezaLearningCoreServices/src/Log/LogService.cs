/*
 * Writes document log entries, reads them back and tracks each document's revision so that every
 * new entry is stamped with it. Every Insert overload ends in Insert(LogEntry), which fills in
 * defaults and checks whether the cached revision still holds. It then stamps the revision and
 * passes the entry to InsertCore, or to the application log when database logging is off. The
 * revision cache and the last station name are static, so every instance in the process shares
 * them, and they are guarded by one lock on the dictionary. SetNextRevision and
 * ClearLogByArchiveId update the same cache. On the read side, entries can be cut to the newest
 * revision per station, and ParseAndTranslateLogEntry turns a stored key and its parameters into
 * finished text before CreateDataTable lays the entries out as rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Translation.Service;
using Ninject;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;

namespace valreza.Learning.Core.Services.Log
{
    /// <summary>
    /// Writes the document log entries (LogEntries table) directly, one unit of work per entry,
    /// and reads them back per archive id or other info (barcode). Each entry carries the
    /// document's revision, which a station moves on with SetNextRevision.
    /// </summary>
    public class LogService : ServiceBase.ServiceBase, ILogService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogService));

        /// <summary>
        /// Separates the translation key from its parameters inside Message.
        /// ParseAndTranslateLogEntry splits on it with StringSplitOptions.None, so empty parameters
        /// keep their place.
        /// </summary>
        private const string MessageParameterSeparator = ";;-;;";

        /// <summary>
        /// Set from the profile (DISABLE_DB_LOGENTRIES): entries then only go to the application log.
        /// </summary>
        public static bool DisableLogEntriesByProfile = false;

        /// <summary>
        /// When an entry's station differs from the last one written, the document's revision is
        /// read again from the database, since another station may have moved it on. The support
        /// restore switches this off while it writes back entries that carry their own revision.
        /// </summary>
        public static bool DisableChangedStationCheck = false;

        /// <summary>
        /// Holds the station of the last entry handled by Insert, or the station SetNextRevision
        /// last moved on. It is static, so every instance shares it, and it is read and written
        /// under the _revisions lock.
        /// </summary>
        public static string LastLogEntryStationname = null;

        /// <summary>
        /// Current revision per archive id, shared by all instances of the process.
        /// </summary>
        private static readonly Dictionary<string, int> _revisions = new Dictionary<string, int>();

        private readonly IProfileService _profileService;

        [Inject]
        public LogService(IProfileService profileService)
        {
            _profileService = profileService;
        }

        public void Insert(string archiveId, string message, string otherInfo, string logEntryType, string username, string stationname)
        {
            // Passes an empty array rather than null, so MessageParameter is stored as an empty
            // string.
            Insert(archiveId, message, otherInfo, logEntryType, username, stationname, new string[0]);
        }

        public void Insert(string archiveId, string message, string otherInfo, string logEntryType, string username, string stationname, string[] messageParameter)
        {
            Insert(archiveId, message, otherInfo, logEntryType, username, stationname, messageParameter, null, null);
        }

        public void Insert(string archiveId, string message, string otherInfo, string logEntryType, string username, string stationname, string[] messageParameter, string documentIssue, string documentIssueResolveAction)
        {
            // Passes a null message prefix. A prefix is only put in front of the message when the
            // data table is built.
            Insert(archiveId, message, otherInfo, logEntryType, username, stationname, messageParameter, null, documentIssue, documentIssueResolveAction);
        }

        public void Insert(string archiveId, string message, string otherInfo, string logEntryType, string username, string stationname, string[] messageParameter, string messagePrefix, string documentIssue, string documentIssueResolveAction)
        {
            // The parameters are joined with a single ';'. ParseAndTranslateLogEntry splits on
            // that character again when the message holds no ';;-;;' part. A null array gives an
            // empty string.
            var logEntry = new LogEntry
            {
                ArchiveId = archiveId,
                Message = message,
                OtherInfo = otherInfo,
                LogType = logEntryType,
                Username = username,
                Stationname = stationname,
                MessageParameter = messageParameter != null ? String.Join(";", messageParameter) : "",
                MessagePrefix = messagePrefix,
                DocumentIssue = documentIssue,
                DocumentIssueResolveAction = documentIssueResolveAction
            };
            Insert(logEntry);
        }

        public void Insert(LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException("logEntry");

            // Only missing values are filled in. A time stamp, type or process id the caller
            // already set is kept, so entries written back with their own values stay unchanged.
            if (logEntry.TimeStamp == DateTime.MinValue)
            {
                logEntry.TimeStamp = DateTime.Now;
            }
            if (String.IsNullOrWhiteSpace(logEntry.LogType))
            {
                logEntry.LogType = LogEntryType.Info;
            }
            if (logEntry.ProcessId <= 0)
            {
                logEntry.ProcessId = Process.GetCurrentProcess().Id;
            }

            // The document's cached revision is dropped when the entry's station differs from the
            // last station written, so GetRevision below reads it again from the database. For
            // example, an entry from station A that follows one from station B re-reads the
            // revision. Entries without an archive id never touch the cache. The last station is
            // updated even when the check is switched off.
            lock (_revisions)
            {
                if (!DisableChangedStationCheck && LastLogEntryStationname != logEntry.Stationname && !String.IsNullOrEmpty(logEntry.ArchiveId))
                {
                    _revisions.Remove(logEntry.ArchiveId);
                }
                LastLogEntryStationname = logEntry.Stationname;
            }
            // A revision set by the caller wins, and only 0 or below is replaced by the current
            // one. This runs even when database logging is off, so GetRevision may still query the
            // database.
            if (logEntry.Revision <= 0)
            {
                logEntry.Revision = GetRevision(logEntry.ArchiveId);
            }

            // With database logging off, the entry is only written to the application log, at the
            // level mapped from its type, and is not stored.
            if (DisableLogEntriesByProfile)
            {
                _log.LogFormat(LogEntryType.ToLogLevel(logEntry.LogType), logEntry.ToString());
                return;
            }
            InsertCore(logEntry);
        }

        /// <summary>
        /// Writes the entry to the database at once.
        /// </summary>
        protected virtual void InsertCore(LogEntry logEntry)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                logRepository.Insert(logEntry);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// The document's current revision: the one this process last set, else the highest in
        /// the database, at least 1.
        /// </summary>
        private int GetRevision(string archiveId)
        {
            // Entries without an archive id always get revision 1, and nothing is cached for them.
            if (String.IsNullOrEmpty(archiveId)) return 1;
            lock (_revisions)
            {
                int revision;
                if (_revisions.TryGetValue(archiveId, out revision)) return revision;
            }
            // The lock is released during the database read, so two callers may both query for the
            // same document. Both then store a value, and the later one stays.
            int current = 0;
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
                {
                    var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                    // The query also matches entries whose other info equals the value, so the
                    // Where keeps only entries of this archive id. DefaultIfEmpty makes Max return
                    // 0 instead of throwing when there are none. For revisions 1, 2 and 2 the
                    // result is 2.
                    current = logRepository.GetLogEntriesByOtherInfoOrArchiveId(archiveId)
                        .Where(x => x.ArchiveId == archiveId)
                        .Select(x => x.Revision)
                        .DefaultIfEmpty()
                        .Max();
                    unitOfWork.Commit();
                }
            }
            catch (Exception exc)
            {
                // A failed read is only logged. current stays 0, becomes 1 below and is cached
                // like any other result.
                _log.Error(exc);
            }
            // The revision is at least 1, so a document with no entries starts at revision 1.
            current = Math.Max(current, 1);
            lock (_revisions)
            {
                _revisions[archiveId] = current;
            }
            return current;
        }

        public void SetNextRevision(string archiveId, string stationName)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                // The repository works out the next revision for this station. The cache is only
                // changed once the commit has succeeded.
                int revision = logRepository.GetNextRevisionForStation(archiveId, stationName);
                unitOfWork.Commit();
                lock (_revisions)
                {
                    _revisions[archiveId] = revision;
                    // Recording this station as the last one written keeps the next Insert from
                    // the same station from dropping the revision just set.
                    LastLogEntryStationname = stationName;
                }
            }
        }

        /// <summary>
        /// "Neuste Revision" keeps, per station, only the entries of that station's highest
        /// revision; any other value keeps all entries.
        /// </summary>
        public void FilterLogEntriesToReturnByRevision(List<LogEntry> logEntriesToReturn, string revisionFilterInfo)
        {
            if (logEntriesToReturn == null || revisionFilterInfo != LogServiceRevisionNames.Newest_Revision) return;

            // Entries without a station are grouped under an empty name. For example, station A
            // with revisions 1, 2 and 2 and station B with revision 1 keep A's two entries of
            // revision 2 and B's one entry. The list is changed in place.
            var maxRevisionPerStation = logEntriesToReturn
                .GroupBy(x => x.Stationname ?? "")
                .ToDictionary(g => g.Key, g => g.Max(x => x.Revision));
            logEntriesToReturn.RemoveAll(x => x.Revision != maxRevisionPerStation[x.Stationname ?? ""]);
        }

        public List<LogEntry> GetLogEntriesByOtherInfo(string otherInfo, string stationName, string revisionFilterInfo)
        {
            List<LogEntry> logEntries;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                // An empty station name reads entries from all stations; otherwise only that
                // station's entries are read.
                logEntries = String.IsNullOrEmpty(stationName)
                    ? logRepository.GetLogEntriesByOtherInfoOrArchiveId(otherInfo)
                    : logRepository.GetLogEntriesByOtherInfoOrArchiveId(otherInfo, stationName);
                unitOfWork.Commit();
            }
            // Filtering runs after the unit of work is closed, on the list already in memory.
            FilterLogEntriesToReturnByRevision(logEntries, revisionFilterInfo);
            return logEntries;
        }

        public List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                var logEntries = logRepository.GetLogEntriesByArchiveId(archiveId, stationName);
                unitOfWork.Commit();
                return logEntries;
            }
        }

        public DataTable GetLogEntriesAsDataTable(string otherInfo, string stationName, string revisionFilterInfo)
        {
            // Always translates, which also rewrites the Message of the entries in place.
            return CreateDataTable(GetLogEntriesByOtherInfo(otherInfo, stationName, revisionFilterInfo), true);
        }

        /// <summary>
        /// Issues of the document's current revision over all stations.
        /// </summary>
        public List<DocumentIssue> GetDocumentIssueByArchiveId(string archiveId)
        {
            return GetDocumentIssues(archiveId, LogServiceStationNames.GetAllStationNames().ToArray());
        }

        /// <summary>
        /// Issues of the document's current recognition revision, the ones training can resolve.
        /// </summary>
        public List<DocumentIssue> GetDocumentIssueByArchiveIdForTraining(string archiveId)
        {
            return GetDocumentIssues(archiveId, new[] { LogServiceStationNames.Recognition });
        }

        private List<DocumentIssue> GetDocumentIssues(string archiveId, string[] stationsToFilter)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                var documentIssues = logRepository.GetDocumentIssueByArchiveId(archiveId, stationsToFilter);
                unitOfWork.Commit();
                return documentIssues;
            }
        }

        public void ClearLogByArchiveId(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                logRepository.ClearLogByArchiveId(archiveId);
                unitOfWork.Commit();
            }
            lock (_revisions)
            {
                // Dropping the cached revision makes the next entry for this document read its
                // revision from the database again. The null check keeps Dictionary.Remove from
                // throwing on a null key.
                _revisions.Remove(archiveId ?? "");
            }
        }

        public void ClearLogByArchiveId(string archiveId, string stationName)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                logRepository.ClearLogByArchiveId(archiveId, stationName);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// The message holds a translation key, then its parameters separated by ";;-;;" (or, without
        /// them, the entry's MessageParameter separated by ";"). The key is translated and the
        /// parameters are filled into {0}, {1}, ...; the entry then holds the finished text.
        /// </summary>
        public void ParseAndTranslateLogEntry(LogEntry logEntry, bool translate = true)
        {
            // Null entries and empty messages are left unchanged.
            if (logEntry == null || String.IsNullOrEmpty(logEntry.Message)) return;

            // For example, "KEY;;-;;a;;-;;b" gives the key KEY and the parameters a and b. A
            // message without the separator takes its parameters from MessageParameter split on
            // ';', or has none if that field is blank.
            string[] parts = logEntry.Message.Split(new[] { MessageParameterSeparator }, StringSplitOptions.None);
            string key = parts[0];
            string[] parameters = parts.Length > 1
                ? parts.Skip(1).ToArray()
                : (String.IsNullOrWhiteSpace(logEntry.MessageParameter) ? new string[0] : logEntry.MessageParameter.Split(';'));

            string message = key;
            if (translate)
            {
                // If the translation service cannot be resolved or fails, the error is logged and
                // the untranslated key is kept as the text.
                try
                {
                    message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(key, key);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
            }
            if (parameters.Length > 0)
            {
                try
                {
                    // A text whose placeholders do not fit the parameters, such as {1} with only
                    // one parameter, throws FormatException. The parameters are then appended
                    // after a space instead.
                    message = String.Format(message, parameters);
                }
                catch (FormatException)
                {
                    message = message + " " + String.Join(" ", parameters);
                }
            }
            logEntry.Message = message;
            // Clearing MessageParameter means a second call on the same entry finds no parameters
            // to fill in again, since the entry now holds finished text.
            logEntry.MessageParameter = null;
        }

        /// <summary>
        /// One row an entry, with the columns the validation details form shows.
        /// </summary>
        public DataTable CreateDataTable(List<LogEntry> filteredData, bool translateLogEntries)
        {
            // The column order must match the order of the values in Rows.Add below. Revision is
            // an int column and the time stamp a DateTime column.
            var table = new DataTable("LogEntries");
            table.Columns.Add("ArchiveId", typeof(string));
            table.Columns.Add("Schlüssel", typeof(string));
            table.Columns.Add("Nachricht", typeof(string));
            table.Columns.Add("Hinweis", typeof(string));
            table.Columns.Add("Lösung", typeof(string));
            table.Columns.Add("Datum/Uhrzeit", typeof(DateTime));
            table.Columns.Add("Stufe", typeof(string));
            table.Columns.Add("Benutzer", typeof(string));
            table.Columns.Add("Station", typeof(string));
            table.Columns.Add("Revision", typeof(int));

            // A null list still yields the table with all its columns and no rows.
            if (filteredData == null) return table;
            foreach (LogEntry logEntry in filteredData)
            {
                // The entries passed in are changed here: their Message becomes the finished text,
                // translated or not.
                ParseAndTranslateLogEntry(logEntry, translateLogEntries);
                // A prefix that is not blank goes in front of the message, separated by one space.
                string message = String.IsNullOrWhiteSpace(logEntry.MessagePrefix) ? logEntry.Message : logEntry.MessagePrefix + " " + logEntry.Message;
                table.Rows.Add(logEntry.ArchiveId, logEntry.OtherInfo, message, logEntry.DocumentIssue, logEntry.DocumentIssueResolveAction,
                    logEntry.TimeStamp, logEntry.LogType, logEntry.Username, logEntry.Stationname, logEntry.Revision);
            }
            return table;
        }

        /// <summary>
        /// Entries are written at once, so there is nothing to wait for.
        /// </summary>
        public virtual void WaitForIdle(bool throwEx = false, int timeoutInMS = 15000)
        {
        }

        public string GetUserForLog()
        {
            return CurrentUserHelper.GetCurrentUserName(false);
        }

        public void UpdateLogType(LogEntry logEntry, string logType)
        {
            if (logEntry == null) throw new ArgumentNullException("logEntry");
            // The type is set on the object before the database write, so the object holds the new
            // type even if that write fails.
            logEntry.LogType = logType;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                logRepository.UpdateLogType(logEntry);
                unitOfWork.Commit();
            }
        }
    }
}
