/*
 * Deletes aged documents, orphaned storage folders, stale processing data, caches, temp files,
 * trash entries and old log rows for a document storage and its database. Cleanup is the main
 * entry point. It runs these steps in a fixed order and collects the archive ids it removed into
 * one list. Steps that look up the storage root pass the WorkflowName constant to the health
 * monitor service. Most steps open their own unit of work and commit it, so one step's deletions
 * persist even when a later step fails. Per-item and per-step failures are written to the static
 * log rather than rethrown, except where noted below.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Data.IRepositories.TimeLog;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Support;
using Ninject;
using File = valreza.Learning.Domain.Entities.Files.File;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Services and repositories come from ServiceFactory, RepositoryFactory and, in two places,
    /// the IoC kernel, each bound to a unit of work created inside the calling method.
    /// </summary>
    public class CleanupService : ServiceBase.ServiceBase, ICleanupService
    {
        /// <summary>
        /// Key passed to GetStoragePath wherever the storage root is needed, so every storage walk
        /// and path lookup here resolves against the same root.
        /// </summary>
        private const string WorkflowName = "Workflow1";
        /// <summary>
        /// Static so that the static directory helpers further down can log through it too.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CleanupService));
        /// <summary>
        /// Writes per-document log entries through WriteLog when CleanupInDB removes an archive;
        /// resolved once per instance.
        /// </summary>
        private readonly ILogService _logService;

        public CleanupService()
        {
            _logService = ServiceFactory.Get<ILogService>();
        }

        /// <summary>
        /// Removes the whole per-process file cache directory, whatever its age. It returns false
        /// only when an exception was caught and logged, and true when the folder was deleted or
        /// did not exist.
        /// </summary>
        public bool ClearFileCache()
        {
            try
            {
                var folder = CaptureThisPathHelper.GetFileCacheDirectoryForProcess();
                if (Directory.Exists(folder))
                {
                    FileSystem.DeleteDirectory(folder);
                }

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Same contract as ClearFileCache(), applied to the temp directory: true on success or on
        /// a missing folder, false after a logged exception.
        /// </summary>
        public bool ClearTempDirectory()
        {
            try
            {
                var folder = CaptureThisPathHelper.GetTempDir();
                if (Directory.Exists(folder))
                {
                    FileSystem.DeleteDirectory(folder);
                }

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike the public overload, this keeps recent content: only direct subfolders of the
        /// temp "FileCache" folder older than the cutoff are removed.
        /// </summary>
        private void ClearFileCache(DateTime keepNewerThan)
        {
            var subPath = "FileCache";
            ClearSubDirectoriesByDate(keepNewerThan, subPath);
        }

        private void ClearCompletionCache(DateTime keepNewerThan)
        {
            var subPath = "Completion";
            ClearSubDirectoriesByDate(keepNewerThan, subPath);
        }

        private void ClearDocumentMonitorCache(DateTime keepNewerThan)
        {
            var subPath = "DocumentMonitorCache";
            ClearSubDirectoriesByDate(keepNewerThan, subPath);
        }

        /// <summary>
        /// The three caches are pruned in this order with the same cutoff; an exception in one is
        /// not caught here, so the caches after it are left untouched.
        /// </summary>
        public void ClearLocalCaches(DateTime keepNewerThanDate)
        {
            ClearFileCache(keepNewerThanDate);
            ClearCompletionCache(keepNewerThanDate);
            ClearDocumentMonitorCache(keepNewerThanDate);
        }

        /// <summary>
        /// Runs an extra SQL script whose path comes from the default profile. A blank path setting
        /// does nothing, and a blank script file only logs a warning. A failure reading the file or
        /// running the script propagates to the caller.
        /// </summary>
        public void RunCustomCleanup()
        {
            var profileService = ServiceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var scriptFile = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_ADDITIONAL_SQL_SCRIPT_PATH,
            "");

            if (!string.IsNullOrWhiteSpace(scriptFile))
            {
                var query = System.IO.File.ReadAllText(scriptFile);
                if (!string.IsNullOrWhiteSpace(query))
                {
                    // The default is 3600, which the log line reports as seconds, giving one hour
                    // per run.
                    var timeOut = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_ADDITIONAL_SQL_SCRIPT_TIMEOUT,
                    3600);

                    _log.Info($"Run {scriptFile} with Timeout: {timeOut} Seconds (CLEANUP_ADDITIONAL_SQL_SCRIPT_TIMEOUT)");
                    // The script runs in its own unit of work and is committed only after
                    // RunSqlCommand returns, so a timeout or SQL error leaves nothing to commit.
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                    {
                        var cln = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);

                        var sw = new Stopwatch();
                        sw.Start();
                        cln.RunSqlCommand(query, timeOut);
                        sw.Stop();
                        _log.Info("Finished " + scriptFile + " after " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));

                        unitOfWork.Commit();
                    }
                }
                else
                {
                    _log.Warn($"Script {scriptFile} is empty!");
                }


            }
        }

        /// <summary>
        /// Only direct children of the folder are checked, against the child folder's own
        /// LastWriteTime. A child written exactly at the cutoff is kept because the test is strict.
        /// Deletion is recursive, and any IO exception ends the loop and reaches the caller.
        /// </summary>
        private static void ClearSubDirectoriesByDate(DateTime keepNewerThan, string subPath)
        {
            var folder = CaptureThisPathHelper.GetFullTempDirPath(subPath);

            if (Directory.Exists(folder))
            {
                var dirs = Directory.GetDirectories(folder);

                foreach (var dir in dirs)
                {
                    var di = new DirectoryInfo(dir);
                    if (di.LastWriteTime < keepNewerThan)
                    {
                        Directory.Delete(dir, true);
                    }
                }
            }
        }

        public void CleanupOldRecognitionResults()
        {

            var profileService = ServiceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var recognitionResultRepository = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);

                unitOfWork.Commit();
            }

        }

        public void CleanupOldTrainingMonitorStatistics()
        {

            var profileService = ServiceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var documentMonitorRepository = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);
                unitOfWork.Commit();
            }

        }

        public void CleanupOldAttachedFormats()
        {

            var profileService = ServiceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var attachedFormatRepository = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);
                unitOfWork.Commit();
            }

        }

        /// <summary>
        /// The out list is filled by three steps: age-based deletion, removal of storage folders
        /// unknown to the database, and trash cleanup. Callers get every id whose folder or rows
        /// this run removed.
        /// </summary>
        public void Cleanup(DateTime deleteOlderThanDateTime, out List<string> deletedArchiveIds)
        {
            deletedArchiveIds = new List<string>();

            var profileService = ServiceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            // Runs before any deletion decision. Its own failure is only logged, so the age-based
            // cleanup still runs.
            CorrectTrainedInDocumentsTable();

            // This call, the orphan-folder pass and the station-data pass are not wrapped in a try
            // here. An exception escaping them ends Cleanup before any of the guarded steps below
            // run.
            CleanupByDate(deleteOlderThanDateTime, deletedArchiveIds);
            // With the non-short-circuit | the profile setting is read even on a developer PC.
            // Either source being true makes the orphan-folder pass ignore the 7-day age limit.
            var ignoreLastChangeDates = DebugTools.IsDeveloperPC() |
                                        profile.GetCustomSettingValue(
                                            ProfileCustomSettingConstants.CLEANUP_ENABLE_FILE_DELETION_NO_AGE_CHECK,
                                            false);
            var deletedDocumentIds = DeleteDocumentFoldersWhereNotInDatabase(ignoreLastChangeDates);
            deletedArchiveIds.AddRange(deletedDocumentIds);

            // The age check of the station-data pass is bypassed only on the machine that
            // DebugTools.IsCurrentPc matches here; elsewhere only document folders idle for over 7
            // days are pruned.
            var clearDataFromStationsAndTempFolder = DebugTools.IsCurrentPc(DebugTools.CompanyPc.Blenheim);
            DeletePreviousStationStepDataAndTempData(clearDataFromStationsAndTempFolder);

            // These five calls share one try, so an exception from CleanUpFileCache or from
            // listing the script cache folder skips the remaining calls, trash cleanup included.
            try
            {

                ClearFileCache();
                CaptureThisPathHelper.CleanUpFileCache();
                ClearTempDirectory();
                CleanupScriptPath();

                CleanupTrash(deletedArchiveIds, profile);

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }


            // Each of the following steps has its own try, so a failing log, time log, login log
            // or system log cleanup does not stop the ones after it.
            try
            {
                ClearLogTable(deleteOlderThanDateTime, profile);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            try
            {
                // Time log rows are pruned with the same cutoff the caller gave for documents, not
                // with a profile setting.
                ClearTimeLogArchive(deleteOlderThanDateTime);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            try
            {
                // Resolved straight from the IoC kernel rather than through ServiceFactory; how
                // old an entry must be is decided inside DeleteOldEntries.
                var loginLogService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILoginLogService>();
                loginLogService.DeleteOldEntries();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            try
            {
                // System log pruning is opt-in: it runs only when SYSTEM_LOGENTRIES_ENABLED is
                // true in the default profile.
                if (profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.SYSTEM_LOGENTRIES_ENABLED,
                    false))
                {
                    ClearSystemLogEntries(profile);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Säubern des Log Ordners [logs] nach 3 Monaten [-93 Tage]

            try
            {
                // LogHelper's log folder is pruned with DeleteFileByDateHelper, which takes the
                // age in days as an integer.
                var deleteFilesByDateHelper = new DeleteFileByDateHelper();

                var logPath = LogHelper.GetLogDirectory();

                // 93 Tage  = 3 x 31 Tage (3 Monate)

                deleteFilesByDateHelper.DeleteFilesByDate(logPath, 93);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Wraps the document service call so that its failure is logged and never prevents the
        /// deletion steps in Cleanup.
        /// </summary>
        private void CorrectTrainedInDocumentsTable()
        {
            try
            {
                var documentService = ServiceFactory.Get<IDocumentService>();
                documentService.CorrectTrainedInDocumentsTable();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// A cached script folder is removed if either its last write or its last access lies more
        /// than three days back, so it survives only when both are recent. Failures are caught per
        /// folder, so one locked folder does not stop the rest.
        /// </summary>
        private void CleanupScriptPath()
        {
            var scriptService = ServiceFactory.Get<IScriptService>();

            var mainPath = scriptService.GetMainCacheScriptsPath();
            if (Directory.Exists(mainPath))
            {
                var dirs = Directory.GetDirectories(mainPath);
                var keepNewerThan = DateTime.Now.AddDays(-3);
                foreach (var dir in dirs)
                {
                    try
                    {
                        var di = new DirectoryInfo(dir);
                        if (di.LastWriteTime < keepNewerThan || di.LastAccessTime < keepNewerThan)
                        {
                            di.Delete(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// The trash retention comes from the default profile and defaults to 186 days. A value of
        /// zero or below turns automatic trash deletion off entirely.
        /// </summary>
        private void CleanupTrash(List<string> deletedArchiveIds, Profile profile)
        {
            try
            {
                // Delete Old Trash Files
                var intervalOfDays = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DELETE_FILES_IN_TRASH_OLDER_THAN_x_DAYS, 186);
                if (intervalOfDays > 0)
                {
                    _log.InfoFormat($"Dateien älter als {intervalOfDays} Tage werden aus dem Papierkorb permanent gelöscht");
                    CleanupOldBinFiles(intervalOfDays, deletedArchiveIds);
                    _log.InfoFormat($"Dateien älter als {intervalOfDays} Tage wurden aus dem Papierkorb permanent gelöscht");
                }
                else
                {
                    _log.InfoFormat("Dateien werden nicht automatisch aus dem Papierkorb entfernt");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// The time log rows are deleted through their own unit of work, which is committed only
        /// after CleanTimeLogEntries returns.
        /// </summary>
        private void ClearTimeLogArchive(DateTime deleteOlderThanDateTime)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var timeLogRepository = RepositoryFactory.Get<ITimeLogRepository>(unitOfWork);
                    timeLogRepository.CleanTimeLogEntries(deleteOlderThanDateTime);
                    _log.InfoFormat("TimeLogEntries cleaned up!");
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// All log tables are handled through one unit of work opened with the connection string
        /// from LOGENTRIES_CONNECTION_STRING. Everything below commits together at the end, and an
        /// exception anywhere drops that commit and is only logged.
        /// </summary>
        private void ClearLogTable(DateTime deleteOlderThanDateTime, Profile profile)
        {
            try
            {
                // Clean Log Entries
                var logDbConnectionString =
                    profile.GetCustomSettingValue(ProfileCustomSettingConstants.LOGENTRIES_CONNECTION_STRING,
                        string.Empty);
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(logDbConnectionString))
                {
                    var logRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);

                    // On a developer PC the default is 90 days; elsewhere it is 0, and because of
                    // the > 0 check general log entries are then never removed unless the profile
                    // sets a positive value.
                    var removeLogEntriesAfterXDays = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.CleanUp_LogEntriesAfterXDays,
                        DebugTools.IsDeveloperPC() ? 90 : 0);
                    if (removeLogEntriesAfterXDays > 0)
                    {
                        _log.InfoFormatOrConsole($"LogEntries nach {removeLogEntriesAfterXDays} Tagen werden gelöscht");
                        logRepository.RemoveLogEntries(removeLogEntriesAfterXDays);
                        _log.InfoFormatOrConsole($"LogEntries nach {removeLogEntriesAfterXDays} Tagen wurden gelöscht");
                    }

                    // Debug entries default to 7 days and statistic/training entries to 14;
                    // setting either to 0 or below skips that category.
                    var debugLogEntriesAfterXDays = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.CleanUp_DebugLogEntriesAfterXDays, 7);
                    if (debugLogEntriesAfterXDays > 0)
                    {
                        _log.InfoFormatOrConsole($"LogEntries für DEBUG nach {debugLogEntriesAfterXDays} Tagen werden gelöscht");
                        logRepository.RemoveDebugLogEntries(debugLogEntriesAfterXDays);
                        _log.InfoFormatOrConsole($"LogEntries für DEBUG nach {debugLogEntriesAfterXDays} Tagen wurden gelöscht");
                    }

                    var statisticLogEntriesAfterXDays =
                        profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.CleanUp_StatisticLogEntriesAfterXDays, 14);
                    if (statisticLogEntriesAfterXDays > 0)
                    {
                        _log.InfoFormatOrConsole($"LogEntries für Statistic/Training nach {statisticLogEntriesAfterXDays} Tagen werden gelöscht");
                        logRepository.RemoveStatisticLogEntries(statisticLogEntriesAfterXDays);
                        _log.InfoFormatOrConsole($"LogEntries für Statistic/Training nach {statisticLogEntriesAfterXDays} Tagen wurden gelöscht");
                    }

                    _log.InfoFormatOrConsole($"LogEntries ohne Dokumente nach {deleteOlderThanDateTime} werden gelöscht");
                    // Unlike the day-count settings above, this step uses the document cutoff date
                    // that Cleanup received.
                    logRepository.CleanLogEntriesForNonExistingDocuments(deleteOlderThanDateTime);
                    _log.InfoFormatOrConsole($"LogEntries ohne Dokumente nach {deleteOlderThanDateTime} wurden gelöscht");

                    var cln = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);

                    // einige LogEntryRevisionForDocuments einträge sind Orphaned
                    // Vermutlich liegt es daran das ein document in die Trash verschoben wird und damit auch die log einträge verschwinden. Purge weil es viele sind

                    _log.Info("Clear LogEntryRevisionForDocuments");

                    // 900 seconds allowed for the orphan purge; the index reorganize below gets
                    // 3600, and only that reorganize is timed by the stopwatch.
                    cln.RunSqlCommand(
                        "DELETE FROM [dbo].[LogEntryRevisionForDocuments] WHERE ArchiveId NOT IN (SELECT Id FROM Documents)", 900);

                    var sw = new Stopwatch();
                    sw.Start();
                    _log.Info("REORGANIZE LogEntries");
                    var timeOut = 3600;
                    cln.RunSqlCommand(
                        "ALTER INDEX ALL ON LogEntries REORGANIZE", timeOut);
                    sw.Stop();
                    _log.Info("Finished REORGANIZE for LogEntries after " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Called only when SYSTEM_LOGENTRIES_ENABLED is set. The cutoff is now minus the
        /// configured days, 30 by default; a setting of 0 puts the cutoff at the current moment.
        /// </summary>
        private void ClearSystemLogEntries(Profile profile)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                ISystemLogRepository systemLogRepository = null;
                systemLogRepository = RepositoryFactory.Get<ISystemLogRepository>(unitOfWork);

                var removeLogEntriesAfterXDays = profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.CleanUp_SystemLogEntriesAfterXDays,
                    30);
                DateTime olderThanDate = DateTime.Now.AddDays(-removeLogEntriesAfterXDays);
                int deletedEntries = systemLogRepository.DeleteOlderThan(olderThanDate);
                // A summary row is inserted in the same unit of work only when something was
                // deleted. That row is newer than the cutoff and survives this run.
                if (deletedEntries > 0)
                {
                    systemLogRepository.Insert(
                        new SystemLogEntry($"Deleted {deletedEntries} Rows from SystemLogEntries by Cleanup", "Debug"));
                }

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Löscht alle Archive, die vor dem Stichtag angelegt wurden
        /// </summary>
        /// <param name="startDate">Enthält den zu löschenden Bereich der älter als diese Datum ist</param>
        /// <param name="deletedArchiveIds"></param>
        private void CleanupByDate(DateTime startDate, List<string> deletedArchiveIds)
        {
            // The outer unit of work only serves the lookups. DeleteFolder and CleanupInDB each
            // open and commit their own unit of work, so every deleted archive is persisted right
            // away. A failure on one id is logged and the loop moves on to the next.
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var resultService = ServiceFactory.Get<IResultService>(unitOfWork);
                var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);
                var documentService2 = ServiceFactory.Get<IDocumentService>(unitOfWork);
                var fileService = ServiceFactory.Get<IFileService>(unitOfWork);

                var profiles = profileService.GetAllActiveProfiles();
                var defaultProfile = profiles.FirstOrDefault();

                List<string> archiveIdsToCheck;

                // Candidates are gathered in two queries, first for state 5 and then for state 10,
                // both older than the cutoff. The combined count is what the progress output
                // reports as the total.
                archiveIdsToCheck = resultService.GetArchiveIdsLastChangeOlderThen(startDate, 5);
                archiveIdsToCheck.AddRange(resultService.GetArchiveIdsLastChangeOlderThen(startDate, 10));

                _log.InfoFormat("Number of ArchiveIds older then {0}: {1}",
                    startDate,
                    archiveIdsToCheck.Count);

                for (var i = 0; i < archiveIdsToCheck.Count; ++i)
                {

                    var archiveId = archiveIdsToCheck[i];
                    Console.WriteLine($"{i + 1}/{archiveIdsToCheck.Count} : {archiveId}");

                    _log.DebugFormat("ArchiveId to check {0}", archiveId);
                    try
                    {
                        Document document = null;
                        // A missing storage folder only produces a warning. The document is still
                        // judged by IsRequiredForTraining and may still be removed from the
                        // database.
                        if (!DoesDocumentExist(archiveId))
                        {
                            _log.WarnFormat("Dokument {0} existiert nicht mehr im Storage und 'sollte' gelöscht werden", archiveId);
                        }

                        document = documentService2.GetById(archiveId);

                        if (IsRequiredForTraining(documentService2, defaultProfile, fileService, archiveId, document,
                                profiles))
                        {
                            continue;
                        }

                        _log.InfoFormat("Delete '{0}'", archiveId);
                        // The folder is located through GetArchivePath, a database lookup, so the
                        // folder is deleted before CleanupInDB removes the rows.
                        DeleteFolder(archiveId);
                        CleanupInDB(archiveId);

                        deletedArchiveIds.Add(archiveId);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }


                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns true when the archive must be kept and false when it may be deleted. Checks run
        /// in a fixed order and the first one that decides returns: blank id, unloadable document,
        /// state, Trained flag, reference flag, forced deletion, file state, barcode prefix and
        /// finally sender quota.
        /// </summary>
        private bool IsRequiredForTraining(IDocumentService documentService, Profile defaultProfile,
            IFileService fileService,
            string archiveId, Document document, List<Profile> profiles)
        {
            if (string.IsNullOrWhiteSpace(archiveId))
            {
                return true;
            }


            // Callers may pass null; the document is then loaded here, and an id that still yields
            // no document is kept.
            if (document == null)
            {
                document = documentService.GetById(archiveId);
                if (document == null)
                {
                    _log.ErrorFormat("Für {0} kann kein Dokument geladen werden!", archiveId);
                    return true;
                }
            }

            // Only documents in state 5 or 10 qualify, the same two states CleanupByDate queries.
            // Any other state keeps the archive.
            if (document.Status != 5 && document.Status != 10)
            {
                _log.InfoFormat("{0} wird uebersprungen da der Status '{1}' nicht richtig ist!", archiveId,
                    document.Status);
                return true;
            }

            if (document.Trained)
            {
                _log.InfoFormat("{0} wird uebersprungen da die Datei fuer das Training benoetigt wird!", archiveId);
                return true;
            }

            if (document.IsReferenceDocument)
            {
                _log.InfoFormat("{0} wird uebersprungen da die Datei fuer das Training benoetigt wird (IsReferenceDocument)!", archiveId);
                return true;
            }

            // Settings are read from the active profile whose name matches AssignedProfileName,
            // and from the first active profile when none matches.
            var documentProfile =
            profiles.FirstOrDefault(c => c.Name == document.AssignedProfileName) ??
            defaultProfile;

            var forceFileDelete =
                documentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_SERVICE_FORCE_FILE_DELETE,
                    false);

            // Forced deletion skips the file, barcode and sender checks, but only after the
            // Trained and reference checks have already passed.
            if (forceFileDelete)
            {
                return false;
            }

            var files = fileService.GetFilesByArchiveId(archiveId);
            // With no file records the archive is deleted by default
            // (CLEANUP_SERVICE_DELETE_IF_FILE_IS_MISSING defaults to true). It is kept only when
            // that setting is false.
            if (files == null || !files.Any())
            {
                var deleteIfFileIsMissing = documentProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.CLEANUP_SERVICE_DELETE_IF_FILE_IS_MISSING,
                    true);
                if (!deleteIfFileIsMissing)
                {
                    _log.WarnFormat("{0} wird uebersprungen da Files NULL ist!", archiveId);
                    return true;
                }

                _log.InfoFormat("{0} wird geloescht obwohl Files NULL ist!", archiveId);
            }
            else
            {
                // When any file record counts as trained, the whole archive is kept.
                var foundAnyTrainedFiles = IsSomethingTrained(files);
                if (foundAnyTrainedFiles)
                {
                    _log.InfoFormat("{0} wird uebersprungen da die Datei trainiert ist!", archiveId);
                    return true;
                }
            }

            // The barcode prefixes listed here allow deletion straight away and skip the sender
            // quota below. Blank entries are ignored, and a document without a Barcode matches no
            // prefix.
            var barcodePrefixesToCheck = documentProfile.GetCustomSettingValues(
                ProfileCustomSettingConstants.CLEANUP_BARCODE_PREFIX_NOT_TO_CHECK,
                Array.Empty<string>());
            foreach (var barcodePrefix in barcodePrefixesToCheck)
            {
                if (!string.IsNullOrWhiteSpace(barcodePrefix))
                {
                    if (document.Barcode != null && document.Barcode.StartsWith(barcodePrefix))
                    {
                        _log.InfoFormat("{0} wird wegen dem Barcode {1} ohne weitere Prüfung geloescht!",
                            archiveId, document.Barcode);
                        return false;
                    }
                }
            }

            // With a sender set, the archive is kept while that sender has fewer documents than
            // the quota for this client and profile. With the default quota of 20, a count of 19
            // keeps it and a count of 20 allows deletion.
            var senderNumber = document.SenderNumber;
            if (!string.IsNullOrWhiteSpace(senderNumber))
            {
                var clientId = document.ClientId;

                var countForAddressNumber = documentService.GetCountForAddressNumber(senderNumber,
                    clientId,
                    documentProfile.Id);

                var fileCountQuota = documentProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA,
                    20);

                if (countForAddressNumber < fileCountQuota)
                {
                    _log.InfoFormat(
                        "{0} wird uebersprungen da fuer den Absender {1} noch nicht genuegend Dateien {2}/{3} vorhanden sind!",
                        archiveId,
                        senderNumber,
                        countForAddressNumber,
                        fileCountQuota);
                    return true;
                }
            }
            else
            {
                // Without a sender, deletion is allowed unless
                // CLEANUP_SERVICE_CAN_DELETE_IF_SENDER_NOT_RECOGNIZED is set to false.
                var canDelete = documentProfile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.CLEANUP_SERVICE_CAN_DELETE_IF_SENDER_NOT_RECOGNIZED,
                    true);

                if (!canDelete)
                {
                    _log.InfoFormat(
                        "{0} wird uebersprungen da fuer der Absender nicht gesetzt ist!",
                        archiveId);
                    return true;
                }
            }

            return false;
        }

        private void DeleteNonExistingDocuments(IDocumentService documentService)
        {
            var isNotTestPc = !DebugTools.IsCurrentPc(DebugTools.CompanyPc.Blenheim);

            if (isNotTestPc)
            {
                //ich weiss nicht ob wir das brauchen. Wir behalten vorläufig das Minimum an Code, damit das Schreiben in den Logs die gleiche sind
                return;
            }

            var allKnownArchives = documentService.GetAllArchiveIds();
            foreach (var archiveId in allKnownArchives)
            {
                try
                {
                    if (!DoesDocumentExist(archiveId))
                    {
                        if (isNotTestPc)
                        {
                            _log.WarnFormat(
                                "Dokument {0} existiert nicht mehr im Storage und 'sollte' gelöscht werden",
                                archiveId);
                            continue;
                        }

                        CleanupInDB(archiveId);
                        _log.InfoFormat("Dokument {0} wurde gelöscht", archiveId);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Resolves IFileService from the IoC kernel instead of using the unit-of-work-bound file
        /// service that IsRequiredForTraining receives, and passes the whole list on.
        /// </summary>
        private bool IsSomethingTrained(List<File> files)
        {
            var fileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFileService>();
            var foundAnyTrainedFiles = fileService.IsSomethingTrained(files);
            return foundAnyTrainedFiles;
        }

        /// <summary>
        /// Removes the archive's rows in a dedicated unit of work and records a log entry. Because
        /// WriteLog swallows its own errors, a failed log insert still lets the deletion commit.
        /// </summary>
        public void CleanupInDB(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var cln = RepositoryFactory.Get<ICleanupRepository>(unitOfWork);

                cln.Cleanup(archiveId);
                var msg = $"Deleted {archiveId} in Database by Cleanup";
                _log.Info(msg);

                WriteLog(archiveId, msg, "Info");

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// The log entry is written through _logService, which is created in the constructor and
        /// not tied to the caller's unit of work; failures are only logged.
        /// </summary>
        private void WriteLog(string archiveId, string message, string logEntryType)
        {
            try
            {
                _logService.Insert(archiveId, message, string.Empty, logEntryType, "valreza", "Global");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds the folder as storage root, then the archive path stored for the id, then the id
        /// itself. It returns true only when that directory exists. An empty archive path gives
        /// false.
        /// </summary>
        public bool DoesDocumentExist(string archiveId)
        {
            // Hinweis: hier spricht er die DB an
            // das bedeutet: wenn 10000 Docs zu prüfen sind und 10000x die DB gefragt wird, dauert das ewigkeiten und
            // erhöht die Last am DB Server extrem!
            // Ich empfehle den Ordner einmal zu öffnen und alle enthaltenen Dokumentenordner einzulesen
            bool docExists = false;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                var path = healthMonitorService.GetStoragePath(WorkflowName);
                var healthMonitorRepository =
                    RepositoryFactory.Get<IHealthMonitorRepository>(unitOfWork);
                var archivePath = healthMonitorRepository.GetArchivePath(archiveId);
                if (!string.IsNullOrEmpty(archivePath))
                {
                    var filePath =
                        Path.Combine(path, archivePath);
                    var documentPath = Path.Combine(filePath, archiveId);
                    if (Directory.Exists(documentPath))
                    {
                        _log.InfoFormat("{0} exists in Storage", archiveId);
                        docExists = true;
                    }
                    else
                    {
                        _log.WarnFormat("DocummentPath '{0}' does not exist!", documentPath);
                        docExists = false;
                    }
                }
                else
                {
                    _log.ErrorFormat("StoragePath is empty!");
                    docExists = false;
                }

                unitOfWork.Commit();
            }

            return docExists;
        }

        /// <summary>
        /// The document folder is built the same way as in DoesDocumentExist and deleted
        /// recursively. The parent archive-path folder is then removed only if it is empty, without
        /// recursion. Returns true whenever an archive path was found, even if the document folder
        /// was already gone, and false only when the path is empty.
        /// </summary>
        public bool DeleteFolder(string archiveId)
        {
            bool docExists = false;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                var path = healthMonitorService.GetStoragePath(WorkflowName);
                var healthMonitorRepository =
                    RepositoryFactory.Get<IHealthMonitorRepository>(unitOfWork);
                var archivePath = healthMonitorRepository.GetArchivePath(archiveId);
                if (!string.IsNullOrEmpty(archivePath))
                {
                    var filePath =
                        Path.Combine(path, archivePath);
                    var documentPath = Path.Combine(filePath, archiveId);
                    if (Directory.Exists(documentPath))
                    {
                        Directory.Delete(documentPath, true);
                        _log.InfoFormat("{0} deleted in Storage", archiveId);
                    }
                    else
                    {
                        _log.WarnFormat("DocummentPath '{0}' does not exist!", documentPath);
                    }

                    docExists = true;
                    if (Directory.Exists(filePath))
                    {
                        if (DirectoryTools.IsDirectoryEmpty(filePath))
                        {
                            Directory.Delete(filePath, false);
                        }
                    }
                }
                else
                {
                    _log.ErrorFormat("StoragePath is empty!");
                    docExists = false;
                }

                unitOfWork.Commit();
            }

            return docExists;
        }

        /// <summary>
        /// Returns the combined storage path without checking that it exists, or null when no
        /// archive path is stored for the id.
        /// </summary>
        public string GetDocumentPath(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                var path = healthMonitorService.GetStoragePath(WorkflowName);
                var healthMonitorRepository =
                    RepositoryFactory.Get<IHealthMonitorRepository>(unitOfWork);
                var archivePath = healthMonitorRepository.GetArchivePath(archiveId);
                if (!string.IsNullOrEmpty(archivePath))
                {
                    var filePath =
                        Path.Combine(path, archivePath);
                    var documentPath = Path.Combine(filePath, archiveId);
                    unitOfWork.Commit();
                    return documentPath;
                }

                unitOfWork.Commit();
            }

            return null;
        }

        //Einfach alle Dokumentenordner plätten, die wären sonst endlos in der DocumentService.GetAllArchiveIds() -Funktion enthalten
        private List<string> DeleteDocumentFoldersWhereNotInDatabase(bool ignoreLastChangeDates = false)
        {
            // Walks storage as root/??/??/<guid> and deletes every document folder whose id the
            // database no longer knows. Returns the ids it removed. A missing storage root gives
            // an empty list, and an enumeration error stops the walk but keeps the ids already
            // collected.
            List<string> deletedArchiveIds = new List<string>();
            var deleteCount = 0;
            _log.InfoFormat("DeleteDocumentFoldersWhereNotInDatabase");
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                var healthMonitorRepository = RepositoryFactory.Get<IHealthMonitorRepository>(unitOfWork);
                var path = healthMonitorService.GetStoragePath(WorkflowName);

                _log.InfoFormatOrConsole("Check Storage: {0}", path);
                if (!Directory.Exists(path))
                {
                    _log.ErrorFormatOrConsole("Storage: {0} does not exist", path);
                    unitOfWork.Commit();
                    return deletedArchiveIds;
                }

                try
                {
                    // Without ignoreLastChangeDates, only folders last written more than 7 days
                    // ago are considered. A folder still being written is therefore left alone.
                    var deleteFilesOlderThan = DateTime.Now.AddDays(-7);
                    // Zugriff pro zweistelligem Ordner
                    var subDirectories1 =
                        Directory.EnumerateDirectories(path, "??");

                    foreach (var subDirectory1 in subDirectories1)
                    {
                        var subDirectories2 =
                            Directory.EnumerateDirectories(subDirectory1, "??");

                        foreach (var subDirectory2 in subDirectories2)
                        {
                            _log.InfoFormat("Check: {0}", subDirectory2);
                            // Zugriff auf alle Dokumentenverzeichnsise
                            var documents =
                                Directory.EnumerateDirectories(subDirectory2,
                                    "????????-????-????-????-????????????");

                            foreach (var document in documents)
                            {
                                var dirName = Path.GetFileName(document);
                                // The ? wildcards in the search pattern can also match fewer
                                // characters, so the length check keeps only names of exactly 36
                                // characters before they are parsed.
                                if (dirName.Length == 36)
                                {
                                    if (ignoreLastChangeDates || Directory.GetLastWriteTime(document) < deleteFilesOlderThan)
                                    {
                                        if (!Guid.TryParse(dirName, out Guid dirNameGuid)) continue;
                                        // The parsed Guid is turned back into its standard
                                        // lowercase hyphenated form. The database lookup and the
                                        // returned id use that form, not the folder name as
                                        // written on disk.
                                        var documentGuidDirName = dirNameGuid.ToString();

                                        if (!healthMonitorRepository.DocumentExists(documentGuidDirName))
                                        {
                                            try
                                            {
                                                // Die Ordner, die nicht mehr in der Datenbank sind
                                                // müssen durch den LW gelöscht werden
                                                FileSystem.DeleteDirectory(document, true, true);
                                                if (Environment.UserInteractive) Console.WriteLine("Delete {0}", document);
                                                ++deleteCount;
                                                deletedArchiveIds.Add(documentGuidDirName);
                                            }
                                            catch (Exception ex)
                                            {
                                                _log.ErrorFormat("{0} {1}",
                                                    document, ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                unitOfWork.Commit();
            }

            _log.InfoFormat("Deleted: {0} Documents that are not in DB anymore", deleteCount);

            return deletedArchiveIds;
        }

        /// <summary>
        /// Uses the same root/??/??/&lt;guid&gt; walk as the orphan pass. For each document folder
        /// idle for over 7 days, or for any folder when the flag is set, it keeps only the newest
        /// tracking folder under each metadata step and under ocr. Failures are caught per
        /// document.
        /// </summary>
        private void DeletePreviousStationStepDataAndTempData(bool ignoreLastChangeDate = false)
        {
            _log.InfoFormat("DeletePreviousStationStepDataAndTempData");
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                var path = healthMonitorService.GetStoragePath(WorkflowName);

                _log.InfoFormatOrConsole("Check Storage: {0}", path);
                if (!Directory.Exists(path))
                {
                    _log.ErrorFormatOrConsole("Storage: {0} does not exist", path);
                    unitOfWork.Commit();
                    return;
                }

                // Zugriff pro zweistelligem Ordner
                var subDirectories1 =
                    Directory.EnumerateDirectories(path, "??");

                foreach (var subDirectory1 in subDirectories1)
                {
                    var subDirectories2 =
                        Directory.EnumerateDirectories(subDirectory1, "??");

                    foreach (var subDirectory2 in subDirectories2)
                    {
                        // Zugriff auf alle Dokumentenverzeichnsise
                        var documents =
                            Directory.EnumerateDirectories(subDirectory2,
                                "????????-????-????-????-????????????");

                        foreach (var document in documents)
                        {
                            _log.InfoFormat("Check {0}", document);
                            DirectoryInfo d = new DirectoryInfo(document);
                            // Example: a folder last written 8 days ago gives LastWriteTime + 7
                            // days earlier than now, so it is pruned; one written 6 days ago is
                            // skipped.
                            if (d.LastWriteTime.AddDays(7) < DateTime.Now || ignoreLastChangeDate)
                            {
                                try
                                {
                                    DeleteOldMetaData(document);
                                    DeleteOcrData(document);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                            }
                        }
                    }
                }

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Every single-character step folder under metadata is pruned separately, so each step
        /// keeps its own newest tracking folder.
        /// </summary>
        private static void DeleteOldMetaData(string documentIdDir)
        {
            // Jetzt löschen wir die alten processing folder
            var metaData = Path.Combine(documentIdDir, "metadata");
            if (Directory.Exists(metaData))
            {
                var metaDataStepsDirs = Directory.GetDirectories(metaData, "?");
                foreach (var metaDataStepsDir in metaDataStepsDirs)
                {
                    CleanupTrackingDirectories(metaDataStepsDir);
                }
            }
        }

        private static void DeleteOcrData(string documentIdDir)
        {
            // Jetzt löschen wir die alten processing folder
            var ocrData = Path.Combine(documentIdDir, "ocr");
            if (Directory.Exists(ocrData))
            {
                CleanupTrackingDirectories(ocrData);
            }
        }

        /// <summary>
        /// Sorts the GUID-named subfolders by LastWriteTime, oldest first, and deletes all but the
        /// last one. Example: 4 folders give 4 - 1 = 3 deletions and the newest survives; with 0 or
        /// 1 folders nothing is deleted. Each delete failure is logged on its own.
        /// </summary>
        private static void CleanupTrackingDirectories(string metaDataProcessingStepDir)
        {
            var trackingDirs =
                Directory.GetDirectories(metaDataProcessingStepDir, "????????-????-????-????-????????????");
            const int deleteIfMoreThanXDirectoryExists = 1;
            var deleteNoOfDirs = trackingDirs.Length - deleteIfMoreThanXDirectoryExists;
            if (deleteNoOfDirs > 0)
            {
                // nur den letzten behalten
                var oldTrackingDirs = trackingDirs
                    .Select(trackingDir => new DirectoryInfo(trackingDir))
                    .ToList()
                    .OrderBy(x => x.LastWriteTime)
                    .Take(deleteNoOfDirs)
                    .ToList();
                foreach (var oldTrackingDir in oldTrackingDirs)
                {
                    try
                    {
                        FileSystem.DeleteDirectory(oldTrackingDir.FullName, true, true);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }

        private void DeleteEmptyStorageFolders()
        {
            try
            {
                _log.InfoFormat("DeleteEmptyFolders");

                // Löschen aller Verzeichnisse, die leer sind, in den Storage Pfaden
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var healthMonitorService = ServiceFactory.Get<IHealthMonitorService>(unitOfWork);
                    var path = healthMonitorService.GetStoragePath(WorkflowName);
                    DirectoryTools.DeleteEmptyFolders(path);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                // kann Permission error werfen, aber sollte auf keinen Fall das Skript bremsen
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Works in two phases: it first selects trash documents older than the cutoff that
        /// IsRequiredForTraining lets go, then deletes each one's folder and rows. The cutoff
        /// counts from midnight today, so with 186 days a document last changed 187 days ago
        /// qualifies and one changed 185 days ago does not.
        /// </summary>
        public void CleanupOldBinFiles(int intervalOfDays, List<string> deletedArchiveIds)
        {
            try
            {
                var olderThanDate = DateTime.Today.Subtract(new TimeSpan(intervalOfDays, 0, 0, 0));
                _log.InfoFormat("Start CleanupOldTrashFiles older than {0}", olderThanDate);
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);
                    var fileService =
                        ServiceFactory.Get<IFileService>(unitOfWork);

                    var profiles = profileService.GetAllActiveProfiles();
                    var defaultProfile = profiles.FirstOrDefault();

                    var documentService = ServiceFactory.Get<IDocumentService>(unitOfWork);
                    // State 10 is fetched here as the trash; IsRequiredForTraining accepts that
                    // state, so trash documents reach the remaining checks.
                    var documentsInTrash = documentService.GetDocumentsByState(10);
                    if (documentsInTrash.Any())
                    {
                        _log.InfoFormat("Check {0} Documents from Trash", documentsInTrash.Count);

                        var archiveIdsOld = new List<string>();
                        foreach (var document in documentsInTrash)
                        {
                            var archiveId = document.Id;
                            if (document.LastChangeOn < olderThanDate)
                            {
                                // Es wird geprüft ob das Dokument jemals trainiert wurde
                                // Das ist nicht mehr in Document drin sondern im Lernwerk-File
                                // Im Lernwerkfile wird das gesetzt, wenn das letzte Dokument im Stapel einmalig fehlerfrei die Klassifizierung durchlaufen hat
                                if (IsRequiredForTraining(documentService, defaultProfile, fileService, archiveId, document,
                                        profiles))
                                {
                                    _log.Warn("Deleting " + document.Id + " / " + document.Barcode + " from Trash is not allowed. Document is trained!");
                                    continue;
                                }

                                _log.InfoFormat("Select {0} for Trash delete", archiveId);
                                archiveIdsOld.Add(archiveId);
                            }
                        }

                        if (archiveIdsOld.Any())
                        {
                            _log.InfoFormat("CleanupOldTrashFiles: {0}", archiveIdsOld.Count);

                            foreach (var archiveId in archiveIdsOld)
                            {
                                // Each id has its own try, so a failed folder or database deletion
                                // leaves that id out of deletedArchiveIds while the rest still
                                // proceed.
                                try
                                {
                                    DeleteFolder(archiveId);
                                    CleanupInDB(archiveId);

                                    deletedArchiveIds.Add(archiveId);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex.Message + " at deleting " + archiveId);
                                }
                            }
                        }
                    }

                    unitOfWork.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
