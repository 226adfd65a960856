/*
 * Coordinates use of an input directory through marker files placed in it. Callers run
 * CheckAndCreateLockFiles before an import. It stops with OperationCanceledException when a
 * monitor.lock.tmp or SplitThis.lock.tmp marker is present, and otherwise writes or refreshes
 * CaptureThis.lock.tmp with the current machine, user and process. The refresh is throttled to
 * once every five minutes, based on the lock file's last write time. DeleteLockFile removes only
 * the CaptureThis marker, and errors while writing or deleting it are logged, not thrown.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace valreza.ImportExport.DocumentFileImport
{
    public class LockFileCheckHelper
    {
        /// <summary>
        /// Name of the marker this helper owns; CreateLockFile and DeleteLockFile both build its
        /// path from it, so they always target the same file.
        /// </summary>
        private const string CapturethisLockFileName = "CaptureThis.lock.tmp";
        private static readonly ILog _log = LogManager.GetLogger(typeof(LockFileCheckHelper));

        public void CheckAndCreateLockFiles(string inputDirectory)
        {
            // Whitespace-only paths are rejected too, with ArgumentNullException rather than
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(inputDirectory)) { throw new ArgumentNullException(nameof(inputDirectory)); }
            DirectoryInfo directoryInfo = new DirectoryInfo(inputDirectory);
            CheckAndCreateLockFiles(directoryInfo);
        }

        public void CheckAndCreateLockFiles(DirectoryInfo inputDirectory)
        {
            // A missing directory is only warned about: neither the foreign-marker check nor lock
            // creation runs, and the caller continues without an exception.
            if (!inputDirectory.Exists)
            {
                _log.WarnFormat("Directory: '{0}' is missing", inputDirectory);
                return;
            }
            // The check runs first so a directory claimed by another tool never receives this
            // tool's marker.
            CheckForLockFiles(inputDirectory);
            CreateLockFile(inputDirectory);
        }

        public void CheckForLockFiles(DirectoryInfo inputDirectory)
        {
            var monitorLockFileName = Path.Combine(inputDirectory.FullName,"monitor.lock.tmp");
            bool exists             = File.Exists(monitorLockFileName);

            if (exists)
            {
                string message = "CaptureThis! - Input " + inputDirectory.FullName + " is used by ScanMonitor as Input-Directory!";
                _log.FatalFormat(message);
                // The calling thread blocks for a full minute before the exception propagates, so
                // each folder found in use adds a minute to the caller's pass.
                System.Threading.Thread.Sleep(TimeSpan.FromMinutes(1));
                throw new OperationCanceledException(message);
            }

            string splitThisLockFileName = Path.Combine(inputDirectory.FullName, "SplitThis.lock.tmp");
            exists = File.Exists(splitThisLockFileName);

            if (exists)
            {
                string message = "CaptureThis! - Input " + inputDirectory.FullName + " is used by SplitThis! as Input-Directory!";
                _log.FatalFormat(message);
                System.Threading.Thread.Sleep(TimeSpan.FromMinutes(1));
                throw new OperationCanceledException(message);
            }
        }

        public void CreateLockFile(DirectoryInfo inputDirectory)
        {
            try
            {
                var lockFilePath = Path.Combine(inputDirectory.FullName, CapturethisLockFileName);

                FileInfo fi = new FileInfo(lockFilePath);
                var datenow = DateTime.Now;
                int waitMinutes = 5;

                // Example: if the lock was written three minutes ago, its write time plus five
                // minutes is still ahead of now and nothing is written; after six minutes it is
                // rewritten with fresh timestamps.
                if (fi.Exists && fi.LastWriteTime.AddMinutes(waitMinutes) > datenow) { return; } // File an in den letzten 5 Minuten aktualisiert; keine Aktion erforderlich

                Process currentProcess = Process.GetCurrentProcess();
                
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("CaptureThis! ImportPath for: ");
                sb.AppendLine("MachineName: " + EnvironmentTools.MachineName);
                sb.AppendLine("User: " + EnvironmentTools.FullUserName);
                sb.AppendLine("ProcessName: " + currentProcess.ProcessName);
                sb.AppendLine(string.Format("PID: {0}", currentProcess.Id));
                sb.AppendLine("ApplicationDirectory: " + EnvironmentTools.ApplicationDirectory);

                string updatedOn = datenow.ToString("yyyyMMdd_HHmmss");
                sb.AppendLine("Updated on: " + updatedOn);
                // Next write is the earliest time at which the five-minute guard above allows
                // another refresh.
                string nextWrite = datenow.AddMinutes(waitMinutes).ToString("yyyyMMdd_HHmmss");
                sb.AppendLine("Next write: " + nextWrite);

                string content = sb.ToString();
                File.WriteAllText(lockFilePath, content);
            }
            catch (IOException ex)
            {
                // IO and access errors are logged and swallowed, so a failed marker write does not
                // stop the import that follows.
                _log.Error(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                _log.Error(ex.Message);
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
            }
        }

        public void DeleteLockFile(DirectoryInfo inputDirectory)
        {
            try
            {
                var lockFilePath = Path.Combine(inputDirectory.FullName, CapturethisLockFileName);

                FileInfo fi = new FileInfo(lockFilePath);
                
                if (fi.Exists)
                {
                    // Deleting only when present makes repeated calls harmless; failures are
                    // logged by the catches below.
                    fi.Delete();
                }
                
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                _log.Error(ex.Message);
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
            }
        }
    }
}
