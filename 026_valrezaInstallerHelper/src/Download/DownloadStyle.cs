/*
 * Lists the two ways a download can be fetched: API or FTP.
 */
namespace valreza.Installer.Helper.Download;

public enum DownloadStyle
{
    Api,
    Ftp
}
