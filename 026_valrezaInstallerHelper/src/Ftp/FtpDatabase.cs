using System.Collections.Generic;
using System.Linq;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;

namespace valreza.Installer.Helper.Ftp
{
    /// <summary>
    /// The prepared product databases in the partner database folder of the FTP server.
    /// </summary>
    public class FtpDatabase
    {
        private readonly string _user;
        private readonly string _password;
        private readonly string _ftpPath;
        private readonly Manifest.Manifest _manifest;

        public FtpDatabase(string user, string password, string ftpPath, Manifest.Manifest manifest)
        {
            _user = user;
            _password = password;
            _ftpPath = ftpPath;
            _manifest = manifest;
        }

        public List<PreparedProductDatabase> GetPartnerDatenbanken()
        {
            // FilePath is the folder relative to the login, as FtpDownloadFiles needs it later
            return FtpListing.GetFiles(_ftpPath, _user, _password)
                .Select(f => new PreparedProductDatabase { FileName = f.Name, FilePath = _manifest.Config.FtpPath.PartnerDatenbank.Path, Size = f.Size, Date = f.Date })
                .ToList();
        }
    }
}
