/*
 * Empties the client's temp directory and its app-data directory. It first deletes every file in
 * the whole tree, then deletes each direct subfolder recursively. A file or folder that cannot be
 * removed because of an IO or access error is logged as a warning and skipped. The root directory
 * passed in is never deleted itself.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Löscht die temporären Dateien und die App-Data Daten des Clients. Gesperrte Dateien bleiben stehen.
    /// </summary>
    public class ClearTempHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClearTempHelper));

        public void ClearTempForClient()
        {
            ClearDirectory(CaptureThisPathHelper.GetTempDir());
        }

        public void ClearAppDataPath()
        {
            ClearDirectory(CaptureThisPathHelper.GetAppDataPath());
        }

        private static void ClearDirectory(string path)
        {
            // Files are deleted across the whole tree before any folder, so a folder holding one
            // locked file still loses its other files, even when deleting that folder fails later.
            foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    _log.Warn("Datei nicht gelöscht: " + file);
                }
            }
            foreach (var dir in Directory.GetDirectories(path))
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    _log.Warn("Ordner nicht gelöscht: " + dir);
                }
            }
        }
    }
}
