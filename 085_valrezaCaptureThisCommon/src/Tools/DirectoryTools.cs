using System.IO;
using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Folder helpers of the storage and script folders.
    /// </summary>
    public static class DirectoryTools
    {
        /// <summary>
        /// True when the folder does not exist or holds no file and no subfolder.
        /// </summary>
        public static bool IsDirectoryEmpty(string path)
        {
            return !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// Deletes every empty folder below path, deepest first; with deleteRoot also path itself
        /// when it is empty in the end.
        /// </summary>
        public static void DeleteEmptyFolders(string path, bool deleteRoot = false)
        {
            if (!Directory.Exists(path)) return;
            foreach (var subFolder in Directory.GetDirectories(path))
            {
                DeleteEmptyFolders(subFolder, true);
            }
            if (deleteRoot && Directory.GetFileSystemEntries(path).Length == 0)
            {
                Directory.Delete(path);
            }
        }
    }
}
