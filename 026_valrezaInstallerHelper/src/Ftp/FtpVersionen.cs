/*
 * Reads the file list of the CaptureThis folder once, at construction, and keeps it as
 * CaptureThisVersion items with name, folder path, size and date; Version is left unset.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.ValbeNoronfig.ConfigObject;

namespace valreza.Installer.Helper.Ftp
{
    /// <summary>
    /// The versions in the CaptureThis folder of the FTP server.
    /// </summary>
    public class FtpVersionen
    {
        private readonly List<CaptureThisVersion> _versionen;

        public FtpVersionen(string server, string user, string password, FtpPathItem captureThisPath)
        {
            _versionen = FtpListing.GetFiles("ftp://" + server + "//" + captureThisPath.Path, user, password)
                .Select(f => new CaptureThisVersion { FileName = f.Name, FilePath = captureThisPath.Path, Size = f.Size, Date = f.Date })
                .ToList();
        }

        /// <summary>
        /// Newest version first.
        /// </summary>
        public List<CaptureThisVersion> SortbyDate()
        {
            // Returns a new sorted list, so the stored list keeps the listing order.
            return _versionen.OrderByDescending(v => v.Date).ToList();
        }
    }
}
