using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Die Ordner des Produkts: Programm-Ordner, gemeinsame Daten, Benutzerprofil, Temp und Datei-Cache je Prozess.
    /// Die Ordner werden beim ersten Zugriff angelegt.
    /// </summary>
    public static class CaptureThisPathHelper
    {
        private const string CompanyFolder = "Valreza GmbH";
        private const string ProductFolder = "CaptureThis";

        /// <summary>
        /// Der Ordner der gestarteten Anwendung.
        /// </summary>
        public static string GetRootDir()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetFullRootPath(string subPath)
        {
            return Ensure(Path.Combine(GetRootDir(), subPath));
        }

        /// <summary>
        /// Gemeinsame Daten aller Benutzer des Rechners.
        /// </summary>
        public static string GetAppDataPath()
        {
            return Ensure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyFolder, ProductFolder));
        }

        /// <summary>
        /// Daten des angemeldeten Benutzers.
        /// </summary>
        public static string GetCaptureThisPathInUserUserProfile()
        {
            return Ensure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyFolder, ProductFolder));
        }

        public static string GetTempDir()
        {
            return Ensure(Path.Combine(Path.GetTempPath(), ProductFolder));
        }

        public static string GetFullTempDirPath(string subPath)
        {
            return Ensure(Path.Combine(GetTempDir(), subPath));
        }

        /// <summary>
        /// Ein neuer Dateiname im Temp-Ordner; mit createFile wird die leere Datei angelegt.
        /// </summary>
        public static string GetTempFileName(bool createFile)
        {
            var fileName = Path.Combine(GetTempDir(), GetRandomFileName());
            if (createFile) File.WriteAllBytes(fileName, new byte[0]);
            return fileName;
        }

        public static string GetRandomFileName()
        {
            return Guid.NewGuid().ToString("N") + ".tmp";
        }

        /// <summary>
        /// Der Datei-Cache dieses Prozesses: FileCache\&lt;Prozess-Id&gt; unter den gemeinsamen Daten.
        /// </summary>
        public static string GetFileCacheDirectoryForProcess()
        {
            return Ensure(Path.Combine(GetFileCacheRoot(), Process.GetCurrentProcess().Id.ToString()));
        }

        /// <summary>
        /// Mit onlyCurrentProcess wird der Cache dieses Prozesses gelöscht, sonst die Caches der Prozesse, die nicht mehr laufen.
        /// </summary>
        public static void CleanUpFileCache(bool onlyCurrentProcess = false)
        {
            var root = GetFileCacheRoot();
            if (!Directory.Exists(root)) return;
            var currentId = Process.GetCurrentProcess().Id;
            var running = onlyCurrentProcess ? null : Process.GetProcesses().Select(p => p.Id).ToList();
            foreach (var dir in Directory.GetDirectories(root))
            {
                if (!int.TryParse(Path.GetFileName(dir), out var id)) continue;
                bool delete = onlyCurrentProcess ? id == currentId : id != currentId && !running.Contains(id);
                if (!delete) continue;
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (IOException)
                {
                    // Noch benutzte Dateien bleiben bis zum nächsten Aufräumen.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Entfernt die Zeichen, die in Datei- und Ordnernamen nicht erlaubt sind.
        /// </summary>
        public static string RemoveInvalidChars(string fileName)
        {
            if (fileName == null) return null;
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(fileName.Where(c => !invalid.Contains(c)).ToArray());
        }

        private static string GetFileCacheRoot()
        {
            return Path.Combine(GetAppDataPath(), "FileCache");
        }

        private static string Ensure(string path)
        {
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path;
        }
    }
}
