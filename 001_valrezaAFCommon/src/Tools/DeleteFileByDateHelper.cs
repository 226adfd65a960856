using System;
using System.IO;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Löscht Dateien eines Ordners, die länger als keepDays Tage nicht geschrieben wurden.
    /// extension ist ein Suchmuster ("CleanupReport_*") oder eine Endung mit oder ohne Punkt (".log", "processedBatch").
    /// </summary>
    public class DeleteFileByDateHelper
    {
        public void DeleteFilesByDate(string dir, int keepDays, string extension = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (!extension.Contains("*")) extension = "*." + extension.TrimStart('.');
            var keepNewerThan = DateTime.Now.AddDays(-keepDays);
            foreach (var file in Directory.GetFiles(dir, extension, searchOption))
            {
                if (File.GetLastWriteTime(file) < keepNewerThan) File.Delete(file);
            }
        }

        /// <summary>
        /// The form that names the days to keep and the file pattern.
        /// </summary>
        public void DeleteFilesByDate(string dir, int toDaysToKeep, string filePattern)
        {
            DeleteFilesByDate(dir, toDaysToKeep, filePattern, SearchOption.TopDirectoryOnly);
        }
    }
}
