namespace valreza.Installer.Interfaces
{
    /// <summary>
    /// State of one installer file on its way from the server to the download folder.
    /// </summary>
    public enum FileStatus
    {
        LocalFileNotFound,
        LocalFileFound,
        LocalFileWrongSize,
        Downloading,
        DownloadFailed,
        DownloadComplete
    }
}
