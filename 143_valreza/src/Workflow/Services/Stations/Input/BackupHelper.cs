/*
 * Moves, copies or renames a processed input file and its sibling files, mostly into a backup
 * directory that mirrors the file's subdirectory under the input directory. Each backup method
 * first calls AdjustBackupLocationRootBySubDirectory to point _backupLocationRoot at the matching
 * backup subdirectory, handles the siblings, then the main file. A file already at a destination
 * is deleted or overwritten. Every moved file gets its last-access time set to the current UTC
 * time. BackupAndDelete moves the main file through MoveToBackupFolder, which retries on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Services.Stations.Input
{
    public class BackupHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (BackupHelper));

        /// <summary>
        /// Not readonly. AdjustBackupLocationRootBySubDirectory overwrites it with the base root
        /// combined with the file's subdirectory. One instance should handle only files from a single
        /// subdirectory.
        /// </summary>
        private string _backupLocationRoot;
        /// <summary>
        /// Root passed to the constructor. Subdirectory backup roots are built from it, so they do
        /// not nest across calls.
        /// </summary>
        private readonly string _baseBackupLocationRoot;
        /// <summary>
        /// Appended to the full file name rather than replacing its extension: a.tif with suffix
        /// .done becomes a.tif.done.
        /// </summary>
        private readonly string _rename_suffix;
        /// <summary>
        /// Its path is stripped from each file path to find the subdirectory to mirror.
        /// </summary>
        private readonly DirectoryInfo _inputDirectory;

        public BackupHelper(string backupLocationRoot, string renameSuffix, DirectoryInfo inputDirectory)
        {
            _backupLocationRoot = backupLocationRoot;
            _baseBackupLocationRoot = backupLocationRoot;
            _rename_suffix = renameSuffix;
            _inputDirectory = inputDirectory;
        }

        /// <summary>
        /// Moves the siblings into the backup root under their own names, and moves the main file
        /// there with the rename suffix appended. Missing siblings are skipped without notice.
        /// </summary>
        public void BackupRenameAndDelete(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            AdjustBackupLocationRootBySubDirectory(fileInfo);
            foreach (var otherFile in otherFiles)
            {
                var newOtherFile = Path.Combine(_backupLocationRoot, Path.GetFileName(otherFile));

                if (File.Exists(newOtherFile)) File.Delete(newOtherFile);
                if (File.Exists(otherFile))
                {
                    File.Move(otherFile, newOtherFile);
                    // Only touches the backup copy when the sibling was moved.
                    File.SetLastAccessTimeUtc(newOtherFile, DateTime.UtcNow);
                }
            }
            // Example: with suffix .bak, input\a\x.tif goes to backupRoot\a\x.tif.bak.
            var backupNewFileName = Path.Combine(_backupLocationRoot, fileInfo.Name + _rename_suffix);

            if (File.Exists(backupNewFileName))
                File.Delete(backupNewFileName);

            // MoveTo also points fileInfo at the new path, so the caller sees the backup location
            // afterwards.
            fileInfo.MoveTo(backupNewFileName);
            File.SetLastAccessTimeUtc(backupNewFileName, DateTime.UtcNow);
        }

        /// <summary>
        /// Copies the siblings and the main file into the backup root, then renames the main file
        /// in its own directory with the suffix. The siblings stay in the input directory.
        /// </summary>
        public void BackupAndRename(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            AdjustBackupLocationRootBySubDirectory(fileInfo);
            foreach (var otherFile in otherFiles)
            {
                var newOtherFile = Path.Combine(_backupLocationRoot, Path.GetFileName(otherFile));
                if (File.Exists(newOtherFile)) 
                    File.Delete(newOtherFile);
                if (File.Exists(otherFile))
                {
                    File.Copy(otherFile, newOtherFile, true);
                    File.SetLastAccessTimeUtc(newOtherFile, DateTime.UtcNow);
                }
            }
            var backupFileFullName = Path.Combine(_backupLocationRoot, fileInfo.Name);
            fileInfo.CopyTo(backupFileFullName, true);

            var newFileFullName = fileInfo.FullName + _rename_suffix;
            if (File.Exists(newFileFullName))
                File.Delete(newFileFullName);

            fileInfo.MoveTo(newFileFullName);
            File.SetLastAccessTimeUtc(newFileFullName, DateTime.UtcNow);
        }

        /// <summary>
        /// Renames in place with the suffix. No backup is made and the backup root is not adjusted.
        /// </summary>
        public void Rename(FileInfo fileInfo)
        {
            var backupNewFileName = fileInfo.FullName + _rename_suffix;
            if (File.Exists(backupNewFileName))
            {
                File.Delete(backupNewFileName);
            }
            fileInfo.MoveTo(backupNewFileName);
            File.SetLastAccessTimeUtc(backupNewFileName, DateTime.UtcNow);
        }

        /// <summary>
        /// Deletes each sibling that exists, then the main file, with no backup.
        /// </summary>
        public void Delete(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            foreach (var otherFile in otherFiles)
            {
                if (File.Exists(otherFile))
                File.Delete(otherFile);
            }
            fileInfo.Delete();
        }

        /// <summary>
        /// Copies the siblings and the main file into the backup root and leaves all originals in
        /// place.
        /// </summary>
        public void Backup(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            AdjustBackupLocationRootBySubDirectory(fileInfo);
            foreach (var otherFile in otherFiles)
            {
                var newOtherFile = Path.Combine(_backupLocationRoot, Path.GetFileName(otherFile));
                if (File.Exists(newOtherFile)) File.Delete(newOtherFile);
                if (File.Exists(otherFile))
                {
                    // File.Copy without overwrite relies on the delete just above. A file
                    // appearing at that path in between makes it throw.
                    File.Copy(otherFile, newOtherFile);
                    File.SetLastAccessTimeUtc(newOtherFile, DateTime.UtcNow);
                }
            }
            var backupFileFullName = Path.Combine(_backupLocationRoot, fileInfo.Name);
            fileInfo.CopyTo(backupFileFullName, true);
            File.SetLastAccessTimeUtc(backupFileFullName, DateTime.UtcNow);
        }

        /// <summary>
        /// Moves the siblings into the backup root, logging each step, then moves the main file
        /// with retries. A missing sibling is logged as an error and skipped instead of throwing.
        /// </summary>
        public void BackupAndDelete(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            AdjustBackupLocationRootBySubDirectory(fileInfo);
            foreach (var otherFile in otherFiles)
            {

                var otherFileName = Path.GetFileName(otherFile);
                // Path.GetFileName returns null only for a null path, so this skips null entries.
                if (otherFileName != null)
                {
                    var newOtherFile = Path.Combine(_backupLocationRoot, otherFileName);
                    if (File.Exists(otherFile))
                    {
                        _log.Info("Move " + otherFile + " to " + newOtherFile + " (Sibling)");
                        if (File.Exists(newOtherFile))
                        {
                            _log.Warn("Delete existing BackupFile: " + newOtherFile + " (Sibling)");
                            File.Delete(newOtherFile);
                        }
                        File.Move(otherFile, newOtherFile);
                        File.SetLastAccessTimeUtc(newOtherFile, DateTime.UtcNow);
                        _log.Info(otherFile + " moved to " + newOtherFile);
                    }
                    else
                    {
                        _log.Error("Inputfile is missing: " + otherFile);
                    }
                }
            }
            // Starts at retry 0 with at most 15 retries, so up to 16 move attempts. The boolean
            // result is ignored because a final failure throws.
            MoveToBackupFolder(fileInfo, 0, 15);
        }


        /// <summary>
        /// Example: with input directory C:\in and file C:\in\a\b\x.tif, stripping gives
        /// \a\b\x.tif, removing the name gives \a\b\, and trimming gives a\b, so backups go to
        /// base\a\b, which is created if missing. A file directly in the input directory or outside
        /// it leaves _backupLocationRoot at its previous value. Errors are logged and swallowed, so
        /// the backup then goes to the previous root.
        /// </summary>
        private void AdjustBackupLocationRootBySubDirectory(FileInfo fileInfo)
        {
            try
            {
                if (fileInfo.FullName.StartsWith(_inputDirectory.FullName))
                {
                    var subDirectory = fileInfo.FullName.Substring(_inputDirectory.FullName.Length);
                    if (subDirectory.EndsWith(fileInfo.Name))
                    {
                        subDirectory = subDirectory.Remove(subDirectory.Length - fileInfo.Name.Length);
                    }
                    subDirectory = subDirectory.Trim('\\', Path.DirectorySeparatorChar);

                    if (!string.IsNullOrWhiteSpace(subDirectory))
                    {
                        var newBackupRoot = Path.Combine(_baseBackupLocationRoot, subDirectory);
                        if (!Directory.Exists(newBackupRoot))
                        {
                            _log.Info("Create Directory " + newBackupRoot);
                            Directory.CreateDirectory(newBackupRoot);
                        }
                        _backupLocationRoot = newBackupRoot;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// Moves the file into the backup root, pausing 250 ms after deleting an existing backup.
        /// On failure it waits 250 ms and rethrows if retry has reached maxRetries. Otherwise it
        /// waits another 250 ms and calls itself with retry + 1, so each retry follows about half a
        /// second of waiting.
        /// </summary>
        private bool MoveToBackupFolder(FileInfo fileToMove, int retry = 0, int maxRetries = 15)
        {
            var backupFilename = Path.Combine(_backupLocationRoot, fileToMove.Name);
            try
            {
                _log.Info(string.Format("Move {0} to {1}", fileToMove, backupFilename));
                if (File.Exists(backupFilename))
                {
                    _log.Warn("Delete existing BackupFile: " + backupFilename);
                    File.Delete(backupFilename);
                    _log.Info("Existing BackupFile deleted: " + backupFilename);
                    Thread.Sleep(250);
                }
                _log.Info(string.Format("Move {0} to {1}", fileToMove, backupFilename));
                fileToMove.MoveTo(backupFilename);
                File.SetLastAccessTimeUtc(backupFilename, DateTime.UtcNow);
                _log.Info(string.Format("{0} moved to {1}", fileToMove, backupFilename));
                return true;
            }
            catch (Exception ex)
            {
                _log.WarnFormat("Error for {0} : {1}  Retry#{2}", fileToMove, ex.Message, retry);
                Thread.Sleep(250);
                if (retry >= maxRetries)
                {
                    _log.ErrorFormat("Backup failed for {0}!", fileToMove);
                    // A bare throw keeps the last attempt's original exception and stack trace.
                    throw;
                }
                Thread.Sleep(250);
                return MoveToBackupFolder(fileToMove, ++retry, maxRetries);
            }
        }

        /// <summary>
        /// Renames in place with the fixed suffix .imported instead of _rename_suffix.
        /// </summary>
        public void SetToImportedExtension(FileInfo fileInfo, IEnumerable<string> otherFiles)
        {
            var backupNewFileName = fileInfo.FullName + ".imported";
            if (File.Exists(backupNewFileName))
            {
                File.Delete(backupNewFileName);
            }
            fileInfo.MoveTo(backupNewFileName);
            File.SetLastAccessTimeUtc(backupNewFileName, DateTime.UtcNow);
        }
    }
}
