/*
 * Works out which installer files a manifest marks for download and fetches each one into a folder
 * under the application's startup directory, either through the API client or over FTP, as the
 * manifest's API flag decides. The constructor builds the item list once, and
 * StartDownloadAllFiles then routes every item through CheckDownloadMethod. On the API path,
 * CheckFile sets each item's status from the file on disk by matching its name and byte size.
 * StartDownloadApi fetches the file and records success or failure, and a final CheckFile confirms
 * the result. Errors are logged and swallowed at each level, so a failing item does not stop the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.Api.Stammdaten.Nuance;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;
using valreza.Installer.ApiClient;
using valreza.Installer.Helper.Ftp;
using valreza.Installer.Helper.Manifest;
using log4net;
using FileStatus = valreza.Installer.Interfaces.FileStatus;
using IFileItem = valreza.Installer.Interfaces.FileItem.IFileItem;
using valreza.Installer.Logging;

namespace valreza.Installer.Helper.Download
{
    public class DownloadFiles
    {
        private static readonly ILog Log = LogManager.GetLogger("DownloadFiles");

        /// <summary>
        /// Filled once by CreateList in the constructor, in a fixed order: 7-Zip, CaptureThis,
        /// product database, Nuance installer, C redistributable, license.
        /// </summary>
        private List<IFileItem> _itemList;
        private readonly DownloadStyle _downloadStyle;
        /// <summary>
        /// Only created when the API is enabled; it stays null on the FTP path, which never touches
        /// it because _downloadStyle comes from the same flag.
        /// </summary>
        private readonly ApiClient.ApiClient _apiClient;
        private readonly Manifest.Manifest _captureThisManifest;
        private readonly string _destinationPath;

        public DownloadFiles(Manifest.Manifest captureThisManifest)
        {
            _captureThisManifest = captureThisManifest;
            if (_captureThisManifest.Config.Api.UseApi)
            {
                _apiClient = new ApiClient.ApiClient(_captureThisManifest.Config.Api.BaseUrl);
            }

            // Relative to the executable's folder, e.g. startup path C:\App and DownloadPath "dl"
            // give C:\App\dl.
            _destinationPath = Application.StartupPath + "\\" + _captureThisManifest.DownloadPath;
            _downloadStyle = captureThisManifest.Config.Api.UseApi ? DownloadStyle.Api : DownloadStyle.Ftp;

            CreateList();
        }

        private void CreateList()
        {
            // If a manifest section throws part-way through, the items added before it stay in the
            // list and the rest are skipped.
            _itemList = new List<IFileItem>();
            try
            {
                if (_captureThisManifest.InstallerFiles.PortableSevenZip.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.PortableSevenZip);
                }

                if (_captureThisManifest.InstallerFiles.CurrentCaptureThisVersion.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.CurrentCaptureThisVersion);
                }

                if (_captureThisManifest.InstallerFiles.CurrentPreparedProductDatabase.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.CurrentPreparedProductDatabase);
                }

                if (_captureThisManifest.InstallerFiles.NuancePackages.Installer.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.NuancePackages.Installer);
                }

                if (_captureThisManifest.InstallerFiles.NuancePackages.CRedistributable.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.NuancePackages.CRedistributable);
                }

                if (_captureThisManifest.InstallerFiles.NuancePackages.Lizenz.Download)
                {
                    _itemList.Add(_captureThisManifest.InstallerFiles.NuancePackages.Lizenz);
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogDebug("Problem beim Zusammenstellen der Downloadliste");
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// Items run one after another; CheckDownloadMethod catches its own errors, so the loop
        /// continues past a failing item.
        /// </summary>
        public void StartDownloadAllFiles()
        {
            try
            {
                foreach (var currentItem in _itemList)
                {
                    CheckDownloadMethod(currentItem);
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogDebug("Problem beim Start der Downloadliste aufgetaucht");
                LoggingInstaller.LogError(ex, Log);
            }
        }

        private void CheckDownloadMethod(IFileItem currentItem)
        {
            try
            {
                switch (_downloadStyle)
                {
                    case DownloadStyle.Api:
                        CheckDownloadFileApi(currentItem);
                        break;
                    case DownloadStyle.Ftp:
                        DownloadFileFtp(currentItem);
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogDebug("Problem beim setzen des Downloadmodus (API oder FTP)");
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// Runs a check, act, recheck cycle on the item's status. The first CheckFile can leave
        /// DownloadComplete, LocalFileWrongSize, LocalFileNotFound or DownloadFailed. The final
        /// CheckFile turns a reported success into DownloadComplete or LocalFileWrongSize, and into
        /// DownloadFailed if the file is still missing.
        /// </summary>
        private void CheckDownloadFileApi(IFileItem currentItem)
        {
            var localFile = new FileInfo(_destinationPath + "\\" + currentItem.FileName);
            LoggingInstaller.LogDebug("API als Download Methode", Log);
            CheckFile(currentItem, localFile);
            if (currentItem.FileStatus == FileStatus.DownloadComplete)
            {
                LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " ist bereits heruntergeladen und validiert", Log);
            }
            else
            {
                // StartDownloadApi leaves the status at LocalFileFound or DownloadFailed, so the
                // chain below then only logs before the recheck.
                if (currentItem.FileStatus == FileStatus.DownloadFailed)
                {
                    StartDownloadApi(currentItem);
                }

                if (currentItem.FileStatus == FileStatus.LocalFileNotFound)
                {
                    LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " wurden nicht zuvor heruntergeladen", Log);
                    StartDownloadApi(currentItem);
                }
                else if (currentItem.FileStatus == FileStatus.LocalFileFound)
                {
                    LoggingInstaller.LogDebug("Datei " + localFile.Name + " bereits runtergeladen", Log);
                }
                else if (currentItem.FileStatus == FileStatus.LocalFileWrongSize)
                {
                    LoggingInstaller.LogDebug("Da die die Datei fehlerhaft ist wird sie gelöscht und erneut runtergeladen", Log);
                    // The bad copy is removed first so the new download and the later size check
                    // do not see the old file.
                    localFile.Delete();
                    currentItem.SetFileStatus(FileStatus.Downloading);
                    StartDownloadApi(currentItem);
                }

                CheckFile(currentItem, localFile);
            }
        }

        /// <summary>
        /// Sets the status from the disk alone, using the previous status only when the file is
        /// absent. If the download folder does not exist, GetFiles throws, the error is logged and
        /// the status stays as it was.
        /// </summary>
        private void CheckFile(IFileItem currentItem, FileInfo localFile)
        {
            try
            {
                var folderInfo = new DirectoryInfo(_destinationPath);
                // The file name acts as a search pattern, and exactly one match counts as found.
                var myFile = folderInfo.GetFiles(localFile.Name);
                if (myFile.Length == 1)
                {
                    LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " wird auf ihre Größe kontrolliert", Log);
                    // The match must be exact, e.g. 1,048,576 bytes on disk against an expected
                    // 1,048,576 gives DownloadComplete, and one byte less gives
                    // LocalFileWrongSize.
                    if (myFile.First().Length.Equals(currentItem.Size))
                    {
                        LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " entspricht der erwarteten Dateigröße", Log);
                        currentItem.SetFileStatus(FileStatus.DownloadComplete);
                    }
                    else
                    {
                        LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " entspricht NICHT der erwarteten Dateigröße", Log);
                        currentItem.SetFileStatus(FileStatus.LocalFileWrongSize);
                    }
                }
                else
                {
                    // LocalFileFound here means a download reported success but no file appeared,
                    // which is treated as a failed download rather than a never-downloaded file.
                    if (currentItem.FileStatus == FileStatus.LocalFileFound)
                    {
                        LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " wurde erwartet jedoch nicht gefunden", Log);
                        currentItem.SetFileStatus(FileStatus.DownloadFailed);
                    }
                    else
                    {
                        LoggingInstaller.LogDebug("Die Datei " + localFile.Name + " wurde nicht gefunden", Log);
                        currentItem.SetFileStatus(FileStatus.LocalFileNotFound);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogDebug("Problem beim überprüfen der Dateilänge nach dem Download");
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// The FTP path only downloads; it does not run CheckFile or set any file status. A new FTP
        /// helper is built for each item from the manifest's FTP settings.
        /// </summary>
        private void DownloadFileFtp(IFileItem currentItem)
        {
            try
            {
                Checker.StringParameter(_captureThisManifest.Config.Ftp.User);
                Checker.StringParameter(_captureThisManifest.Config.Ftp.Password);
                Checker.StringParameter(_captureThisManifest.Config.Ftp.Server);
                var ftpDownloadFiles =
                    new FtpDownloadFiles(_captureThisManifest.Config.Ftp.User,
                        _captureThisManifest.Config.Ftp.Password,
                        _captureThisManifest.Config.Ftp.Server);
                ftpDownloadFiles.FtpDownloadFile(currentItem.FilePath, currentItem.FileName, _destinationPath);
            }
            catch (Exception ftpDownloadError)
            {
                LoggingInstaller.LogError(ftpDownloadError, Log);
            }
        }

        /// <summary>
        /// Marks the item Downloading, picks the API call by the item's exact runtime type and sets
        /// the final status from the call's boolean result.
        /// </summary>
        private void StartDownloadApi(IFileItem currentItem)
        {
            LoggingInstaller.LogDebug("Download wird gestartet", Log);
            currentItem.SetFileStatus(FileStatus.Downloading);
            // Stays false if no type below matches or the call throws, so both cases end in
            // DownloadFailed.
            var fileAvailable = false;
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                // The GetType() comparisons need an exact type match, so a subclass of one of
                // these types matches none of the branches.
                if (currentItem.GetType() == typeof(CaptureThisVersion))
                {
                    fileAvailable = _apiClient.DownloadCaptureThis(currentItem.FullName, currentItem.FileName, _destinationPath);
                    // This status is set again after the try block from the same result, so only
                    // the later assignment lasts.
                    currentItem.SetFileStatus(fileAvailable ? FileStatus.LocalFileFound : FileStatus.DownloadFailed);
                }
                else if (currentItem.GetType() == typeof(PreparedProductDatabase))
                {
                    fileAvailable = _apiClient.DownloadPartnerDatenbank(currentItem.FullName, currentItem.FileName, _destinationPath);
                }
                else if (currentItem.GetType() == typeof(NuanceLizenz))
                {
                    // The Nuance installer, license and C redistributable, along with portable
                    // 7-Zip, all go through the third-party endpoint.
                    fileAvailable = _apiClient.DownloadThirdParty(currentItem.FullName, currentItem.FileName, _destinationPath);
                }
                else if (currentItem.GetType() == typeof(NuanceInstaller))
                {
                    fileAvailable = _apiClient.DownloadThirdParty(currentItem.FullName, currentItem.FileName, _destinationPath);
                }
                else if (currentItem.GetType() == typeof(Api.Stammdaten.Nuance.CRedistributable))
                {
                    fileAvailable = _apiClient.DownloadThirdParty(currentItem.FullName, currentItem.FileName, _destinationPath);
                }
                else if (currentItem.GetType() == typeof(Api.Stammdaten.PortableSevenZip))
                {
                    fileAvailable = _apiClient.DownloadThirdParty(currentItem.FullName, currentItem.FileName, _destinationPath);
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogDebug("Probleme beim Starten des Downloads");
                LoggingInstaller.LogError(ex, Log);
            }

            stopWatch.Stop();
            // Integer division drops the fraction, e.g. 2,999 ms is logged as 2 seconds.
            var seconds = stopWatch.ElapsedMilliseconds / 1000;
            LoggingInstaller.LogDebug($"Download beendet nach {seconds} Sekunden");
            // LocalFileFound only records that the call succeeded; CheckDownloadFileApi's final
            // CheckFile checks the size and upgrades it to DownloadComplete.
            if (fileAvailable)
            {
                LoggingInstaller.LogDebug("Download erfolgreich beendet");
                currentItem.SetFileStatus(FileStatus.LocalFileFound);
            }
            else
            {
                LoggingInstaller.LogDebug("Download fehlgeschlagen");
                currentItem.SetFileStatus(FileStatus.DownloadFailed);
            }
        }
    }
}
