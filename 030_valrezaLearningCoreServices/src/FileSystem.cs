using System.IO;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Folder operations of the clean-up and support jobs.
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// Deletes the folder (with recursive, also its files and subfolders); with removeReadOnly
        /// the read-only attribute of its files is cleared first, so those go too. Returns a line
        /// that tells what was deleted, for the log.
        /// </summary>
        public static string DeleteDirectory(string path, bool recursive = true, bool removeReadOnly = false)
        {
            if (!Directory.Exists(path))
            {
                return "Directory not found: " + path;
            }
            var files = Directory.GetFiles(path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            if (removeReadOnly)
            {
                foreach (var file in files)
                {
                    System.IO.File.SetAttributes(file, FileAttributes.Normal);
                }
            }
            Directory.Delete(path, recursive);
            return string.Format("Directory deleted: {0} ({1} files)", path, files.Length);
        }
    }
}
