/*
 * Builds the lists of available CaptureThis versions and partner databases, trying the API first
 * and then FTP. If the API attempt does not succeed, the shared manifest's UseApi is set to false
 * before the FTP attempt. Every later step that reads the same manifest, including a DownloadFiles
 * built afterwards, then works over FTP. The outcome is reported through public flags and lists
 * rather than exceptions, since every error is caught and logged.
 */
using System;
using System.Collections.Generic;
using valreza.Installer.Api.DataContainer.Container.CaptureThis;
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;
using valreza.Installer.ApiClient;
using valreza.Installer.ValbeNoronfig;
using valreza.Installer.Helper.Ftp;
using valreza.Installer.Logging;
using log4net;

namespace valreza.Installer.Helper.Download
{
    public class DownloadLists
    {
        private static readonly ILog Log = LogManager.GetLogger("DownloadLists");
        private readonly ApiClient.ApiClient _apiClient;
        private readonly Manifest.Manifest _manifest;
        /// <summary>
        /// These flags only ever change from false to true, so after a fallback both
        /// ApiConnectionFailed and the success flag can be true.
        /// </summary>
        public bool VersionsListCreatedSuccess { get; private set; }
        public bool DatabaseListCreatedSuccess { get; private set; }
        public bool ApiConnectionFailed { get; private set; }
        public bool FtpConnectionFailed { get; private set; }
        public List<CaptureThisVersion> VersionenList { get; private set; }
        public List<PreparedProductDatabase> DatabaseList { get; private set; }

        public DownloadLists(Manifest.Manifest manifest, ApiClient.ApiClient apiClient)
        {
            _apiClient = apiClient;
            _manifest = manifest;
            VersionenList = new List<CaptureThisVersion>();
            DatabaseList = new List<PreparedProductDatabase>();
            VersionsListCreatedSuccess = false;
            DatabaseListCreatedSuccess = false;
            ApiConnectionFailed = false;
            FtpConnectionFailed = false;
        }

        /// <summary>
        /// Leaves as soon as the API list succeeds. Otherwise it turns off UseApi for the whole
        /// manifest and tries FTP.
        /// </summary>
        public void CreateVersionsList()
        {
            if (_manifest.Config.Api.UseApi)
            {
                CreateVersionsListApi();
                if (VersionsListCreatedSuccess) return;
                _manifest.Config.Api.UseApi = false;
            }

            CreateVersionsListFtp();
        }

        /// <summary>
        /// A thrown exception is only logged, with no flag set. The success flag stays false, so
        /// the caller still falls back to FTP.
        /// </summary>
        private void CreateVersionsListApi()
        {
            try
            {
                _apiClient.CreateCaptureThisVersion();
                if (_apiClient.CaptureThisVersionConnectionStatus.Success)
                {
                    CaptureThisVersionContainer myVersionenContainer = _apiClient.MyCaptureThisVersionContainer;
                    VersionenList = myVersionenContainer.SortbyDate();
                    VersionsListCreatedSuccess = true;
                }
                else
                {
                    ApiConnectionFailed = true;
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// An empty result is counted as an FTP failure, so a server that is reachable but holds no
        /// versions also sets FtpConnectionFailed.
        /// </summary>
        private void CreateVersionsListFtp()
        {
            try
            {
                var ftpVersionen = new FtpVersionen(_manifest.Config.Ftp.Server, _manifest.Config.Ftp.User, _manifest.Config.Ftp.Password,
                    _manifest.Config.FtpPath.CaptureThisPath);
                VersionenList = ftpVersionen.SortbyDate();
                if (VersionenList.Count > 0)
                {
                    VersionsListCreatedSuccess = true;
                }
                else
                {
                    FtpConnectionFailed = true;
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }

        public void CreateDatabasesList()
        {
            if (_manifest.Config.Api.UseApi)
            {
                CreateDatabasesListApi();
                if (DatabaseListCreatedSuccess) return;
                _manifest.Config.Api.UseApi = false;
            }

            CreateDatabasesListFtp();
        }

        private void CreateDatabasesListApi()
        {
            try
            {
                _apiClient.CreatePartnerDatenbank();
                if (_apiClient.DatabaseConnectionStatus.Success)
                {
                    DatabaseList = _apiClient.MyPartnerDatabaseContainer.Datenbanken;
                    FilterDatabaseList(DatabaseList);
                    DatabaseListCreatedSuccess = true;
                }
                else
                {
                    ApiConnectionFailed = true;
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }

        private void CreateDatabasesListFtp()
        {
            try
            {
                // The URL is the configured schema and server, then "//", then the
                // partner-database path. The path comes from a cast of the FtpPath entry to
                // FtpPathItem, and that cast throws if the entry is of another type; the catch
                // below logs it.
                var ftpPath = _manifest.Config.Ftp.Schema + _manifest.Config.Ftp.Server + "//" + 
                    ((ValbeNoronfig.ConfigObject.FtpPathItem)_manifest.Config.FtpPath.PartnerDatenbank).Path;
                var ftpDatabase = new FtpDatabase(_manifest.Config.Ftp.User, _manifest.Config.Ftp.Password, ftpPath, _manifest);
                DatabaseList = ftpDatabase.GetPartnerDatenbanken();
                FilterDatabaseList(DatabaseList);

                // Checked after filtering, so a folder that holds only VIEW databases also counts
                // as a failure.
                if (DatabaseList.Count > 0)
                {
                    DatabaseListCreatedSuccess = true;
                }
                else
                {
                    FtpConnectionFailed = true;
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// Removes in place, without regard to case, every database whose file name contains
        /// "VIEW"; for example "Partner_View.bak" is removed. An error, such as a null file name,
        /// is logged and leaves the list in whatever state RemoveAll reached.
        /// </summary>
        private void FilterDatabaseList(List<PreparedProductDatabase> databaseList)
        {
            try
            {
                databaseList.RemoveAll(x => x.FileName.ToUpper().Contains("VIEW"));
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }
    }
}
