/*
 * Finishes an export run by moving the files just handled out of the way and pruning old ones,
 * driven by profile settings read per client or globally. HandleFiles either moves each file into
 * a configured subdirectory or renames it in place with a suffix, then calls
 * DeleteToOldProcessedFiles on the location it used.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export
{
    public class NornetixExportPostProcessing : INornetixExportPostProcessing
    {
        /// <summary>
        /// Shared logger, written to only when cleanup fails.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExport));

        public void HandleFiles(string directoryPath, Profile profile, string[] filePathList, string externalClientNumber = null)
        {
            // An empty or whitespace value selects the rename branch below.
            var optionalCustomSubDirectory = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Nornetix_ProcessedFilesSubDirectory, "", externalClientNumber);
            if (!string.IsNullOrWhiteSpace(optionalCustomSubDirectory))
            {
                // A relative setting ends up under directoryPath, e.g. "done" with C:\in gives
                // C:\in\done.
                optionalCustomSubDirectory = Path.Combine(directoryPath, optionalCustomSubDirectory);
                if (!Directory.Exists(optionalCustomSubDirectory))
                {
                    Directory.CreateDirectory(optionalCustomSubDirectory);
                }
                foreach (var filePath in filePathList)
                {
                    // A failed move throws out of the loop, leaving later files where they are and
                    // skipping cleanup.
                    MoveFileAndOverrideExisting(filePath, GetPathForSubDirectory(optionalCustomSubDirectory, filePath));
                }

                DeleteToOldProcessedFiles(optionalCustomSubDirectory, profile, "*", externalClientNumber);
            }
            else
            {
                var extension = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Nornetix_ProcessedFileExtension, "", externalClientNumber);
                if (string.IsNullOrWhiteSpace(extension))
                {
                    extension = ".processed";
                }
                else if (!extension.StartsWith("."))
                {
                    // Settings with or without a dot both work: "done" and ".done" each turn a.xml
                    // into a.xml.done.
                    extension = "." + extension;
                }

                foreach (var filePath in filePathList)
                {
                    MoveFileAndOverrideExisting(filePath, filePath + extension);
                }

                DeleteToOldProcessedFiles(directoryPath, profile, extension, externalClientNumber);
            }
        }

        private void DeleteToOldProcessedFiles(string pathToCleanup, Profile profile, string extension, string externalClientNumber)
        {
            try
            {
                // 30 is the fallback passed for the maximum age in days.
                var maxLifetimeDays = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.EXPORT_PROCESSED_FILES_MAXAGE_IN_DAYS_TO_HOLD, 30, externalClientNumber);
                var deleteHelper = new DeleteFileByDateHelper();
                deleteHelper.DeleteFilesByDate(pathToCleanup, maxLifetimeDays, extension, SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                // Cleanup errors are logged and swallowed, so they never fail the run after the
                // files have been moved.
                _log.Error(ex);
            }
        }

        private string GetPathForSubDirectory(string subDirectoryName, string filePath)
        {
            var directory = Path.GetDirectoryName(filePath);
            var fileName = Path.GetFileName(filePath);
            // HandleFiles passes a path already combined with directoryPath; when that path is
            // rooted, Path.Combine ignores the file's own directory and returns it unchanged.
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(directory, subDirectoryName));
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            return Path.Combine(directoryInfo.FullName, fileName);
        }

        private void MoveFileAndOverrideExisting(string sourceFilePath, string destinationFilePath)
        {
            if (File.Exists(destinationFilePath))
            {
                // File.Move will not overwrite, so an existing target is removed first.
                File.Delete(destinationFilePath);
            }
            File.Move(sourceFilePath, destinationFilePath);
        }
    }
}
