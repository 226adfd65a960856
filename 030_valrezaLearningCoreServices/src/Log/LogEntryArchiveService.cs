/*
 * Moves old log entries out of the log database into a zipped JSON file, using settings from the
 * default profile fetched once at construction. ArchiveOldLogEntries reads the connection string,
 * the days to keep and the minimum row count, and skips with a warning when either number is not
 * positive. It then asks GetLogEntriesToArchive for entries older than the cutoff, writes them to
 * a timestamped archive, calls the repository's delete with the newest archived timestamp, and
 * commits. If writing or deleting throws, the partly written files are removed and the unit of
 * work is still committed; any other exception is logged and swallowed, so callers never see a
 * failure.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;
using valreza.Learning.Domain.Entities.Profiles;
using Ionic.Zip;
using Newtonsoft.Json;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.Learning.Core.Services.Log
{
	public class LogEntryArchiveService : ServiceBase.ServiceBase, ILogEntryArchiveService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(LogEntryArchiveService));

		/// <summary>
		/// The profile is read only in the constructor, so setting changes made later are not seen
		/// by an existing instance.
		/// </summary>
		private readonly Profile _defaultProfile;

		[Inject]
		public LogEntryArchiveService(IProfileService profileService)
		{
			_defaultProfile = profileService.GetDefaultProfile();
		}

		public void ArchiveOldLogEntries()
		{
			try
			{
				string connectionString = _defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.LOGENTRIES_CONNECTION_STRING, string.Empty);
				using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Learning_LogEntry, connectionString))
				{
					// The default of -1 keeps archiving switched off unless the profile sets a
					// positive value.
					int daysToKeep = _defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.ARCHIVE_DAYS_TO_KEEP, -1);
					if (!(daysToKeep > 0))
					{
						_log.Warn(string.Format("Skip Cleanup of LogEntries by ARCHIVE_DAYS_TO_KEEP:{0}", daysToKeep));
						return;
					}
					int minCountOfLogEntriesToArchive = _defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.ARCHIVE_MIN_COUNT_OF_LOGENTRIES, 10000000);
					if (!(minCountOfLogEntriesToArchive > 0))
					{
						_log.Warn(string.Format("Skip Cleanup of LogEntries by ARCHIVE_MIN_COUNT_OF_LOGENTRIES:{0}", minCountOfLogEntriesToArchive));
						return;
					}
					_log.Info(string.Format("Run Cleanup of LogEntries  with ARCHIVE_DAYS_TO_KEEP:{0} ARCHIVE_MIN_COUNT_OF_LOGENTRIES:{1}", daysToKeep, minCountOfLogEntriesToArchive));
					valreza.Learning.Data.IRepositories.Log.ILogRepository logEntryRepository = base.RepositoryFactory.Get<valreza.Learning.Data.IRepositories.Log.ILogRepository>(unitOfWork);
					IList<LogEntry> logEntriesToArchive = GetLogEntriesToArchive(logEntryRepository, daysToKeep, minCountOfLogEntriesToArchive);
					if (logEntriesToArchive.Count > 0)
					{
						string fullFilePathWithoutFileExtension = GetFullFileNameWithoutFileExtension();
						string logfileJsonPath = fullFilePathWithoutFileExtension + ".json";
						string logfileZipPath = fullFilePathWithoutFileExtension + ".zip";
						try
						{
							WriteLogEntriesInArchiveFile(logEntriesToArchive, logfileJsonPath, logfileZipPath);
							// Sorting descending and taking First picks the latest timestamp among
							// the archived entries; that value is the cutoff handed to
							// DeleteOldLogEntries.
							LogEntry oldestLogEntry = logEntriesToArchive.OrderByDescending((LogEntry logEntry) => logEntry.TimeStamp).First();
							logEntryRepository.DeleteOldLogEntries(oldestLogEntry.TimeStamp);
						}
						catch (Exception exception)
						{
							_log.Error(exception);
							Rollback(logfileJsonPath, logfileZipPath);
						}
					}
					// This runs whether or not the archive step succeeded, because the inner catch
					// does not rethrow.
					unitOfWork.Commit();
				}
			}
			catch (Exception exception2)
			{
				_log.Error(exception2);
			}
		}

		/// <summary>
		/// Returns an empty list unless the table holds at least the minimum count; for example,
		/// with a minimum of 10,000,000 and 9,999,999 rows, nothing is archived, whatever the
		/// entries' age.
		/// </summary>
		public IList<LogEntry> GetLogEntriesToArchive(valreza.Learning.Data.IRepositories.Log.ILogRepository logEntryRepository, int daysToKeep, int minCountOfLogEntriesToArchive)
		{
			// These checks repeat the caller's, so direct callers with non-positive settings also
			// get an empty list instead of a query.
			if (daysToKeep <= 0 || minCountOfLogEntriesToArchive <= 0)
			{
				return new List<LogEntry>();
			}
			int countOfLogEntriesInDatabase = logEntryRepository.CountAllLogEntries();
			if (countOfLogEntriesInDatabase < minCountOfLogEntriesToArchive)
			{
				return new List<LogEntry>();
			}
			// The cutoff uses local time; with daysToKeep 30, it lies exactly 30 days before now,
			// at the same time of day.
			DateTime dateToArchiveFrom = DateTime.Now.AddDays(-daysToKeep);
			return logEntryRepository.GetLogEntriesOlderThen(dateToArchiveFrom);
		}

		/// <summary>
		/// The JSON is written first, then added at the root of the zip (empty directory path), and
		/// deleted only after the zip is saved; if any step throws, the JSON may be left behind,
		/// which Rollback cleans up.
		/// </summary>
		public void WriteLogEntriesInArchiveFile(IList<LogEntry> logEntriesToArchive, string jsonFileName, string zipFileName)
		{
			using (StreamWriter file = File.CreateText(jsonFileName))
			{
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(file, logEntriesToArchive);
			}
			using (ZipFile zipFile = new ZipFile(zipFileName))
			{
				zipFile.AddFile(jsonFileName, string.Empty);
				zipFile.Save();
			}
			File.Delete(jsonFileName);
		}

		/// <summary>
		/// Removes whichever of the two files exists, so it can be called after a failure at any
		/// point of the write.
		/// </summary>
		private static void Rollback(string jsonFilePath, string zipFilePath)
		{
			if (File.Exists(jsonFilePath))
			{
				File.Delete(jsonFilePath);
			}
			if (File.Exists(zipFilePath))
			{
				File.Delete(zipFilePath);
			}
		}

		/// <summary>
		/// Uses ARCHIVE_BACKUP_PATH, or the profile's backup path when that is blank, and appends
		/// "LogEntries_" plus the time as yyyyMMdd_HHmmss; two runs in the same second get the same
		/// name.
		/// </summary>
		private string GetFullFileNameWithoutFileExtension()
		{
			string directoryToSaveLogEntries = _defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.ARCHIVE_BACKUP_PATH, "");
			if (string.IsNullOrWhiteSpace(directoryToSaveLogEntries))
			{
				directoryToSaveLogEntries = _defaultProfile.GetBackupPath();
			}
			string currentDateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
			string fileName = "LogEntries_" + currentDateTime;
			string pathWithFileNameWithoutFileExtension = Path.Combine(directoryToSaveLogEntries, fileName);
			return pathWithFileNameWithoutFileExtension;
		}
	}
}
