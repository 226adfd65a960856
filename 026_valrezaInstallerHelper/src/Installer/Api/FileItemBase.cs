using valreza.Installer.Interfaces;
using valreza.Installer.Interfaces.FileItem;

namespace valreza.Installer.Api.Stammdaten
{
    /// <summary>
    /// Common data of every downloadable installer file; the subclass tells the API which
    /// download route the file takes.
    /// </summary>
    public abstract class FileItemBase : IFileItem
    {
        public bool Download { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FullName => string.IsNullOrEmpty(FilePath) ? FileName : FilePath.TrimEnd('/') + "/" + FileName;
        public long Size { get; set; }
        public FileStatus FileStatus { get; private set; }

        public void SetFileStatus(FileStatus fileStatus)
        {
            FileStatus = fileStatus;
        }

        public override string ToString()
        {
            return FileName;
        }
    }

    public class PortableSevenZip : FileItemBase
    {
    }
}
