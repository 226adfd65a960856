namespace valreza.Installer.Interfaces.Ftp
{
    /// <summary>
    /// Downloads one file from an FTP folder into a local folder.
    /// </summary>
    public interface IFtp
    {
        void FtpDownloadFile(string path, string fileName, string destinationPath);
    }
}
