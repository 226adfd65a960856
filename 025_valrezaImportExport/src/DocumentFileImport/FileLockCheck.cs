using System.IO;

namespace valreza.ImportExport.DocumentFileImport
{
    /// <summary>
    /// Whether another process still holds a file open (e.g. while it is being copied in).
    /// </summary>
    public static class FileLockCheck
    {
        public static bool IsFileLocked(this FileInfo fileInfo)
        {
            try
            {
                using (fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
