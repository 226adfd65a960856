namespace valreza.Installer.Interfaces.FileItem
{
    /// <summary>
    /// One file that the installer downloads: FilePath is its folder on the server, FullName the
    /// name the API knows it by, Size the expected length in bytes.
    /// </summary>
    public interface IFileItem
    {
        bool Download { get; set; }
        string FileName { get; set; }
        string FilePath { get; set; }
        string FullName { get; }
        long Size { get; set; }
        FileStatus FileStatus { get; }
        void SetFileStatus(FileStatus fileStatus);
    }
}
