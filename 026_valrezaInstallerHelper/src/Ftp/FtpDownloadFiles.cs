/*
 * Downloads a single file from an FTP server with WebClient, using the system default proxy. It
 * first checks that the server answers a SIZE request, then starts an asynchronous download and
 * polls it until it finishes or shows progress. A download that shows no progress within 10
 * seconds is cancelled, its partial file is deleted, and an InvalidOperationException with a
 * user-facing message is thrown. In interactive sessions progress is logged, written to the
 * console and raised through ReportProgress every 5 percent, with the text built by
 * DownloadProgressChangedExtension.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using valreza.Installer.Interfaces.Ftp;
using valreza.Installer.Logging;
using log4net;

namespace valreza.Installer.Helper.Ftp
{
    public class FtpDownloadFiles : IFtp
    {
        private static readonly ILog Log = LogManager.GetLogger("FtpDownloadFiles");
        public event ReportProgressEventHandler ReportProgress;
        public string FtpUser { get; set; }
        public string FtpPw { get; set; }
        public string Server { get; set; }
        public string Path { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// Restarted for each download, so the speed in the progress text covers only the current
        /// file.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch _downloadStart = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Written by the progress callback on a WebClient event thread and read by the polling
        /// loop, hence volatile.
        /// </summary>
        private volatile bool _hasAnyDownloadProgress = false;
        /// <summary>
        /// Starts at -1 so that the first reported percentage, even 0, counts as a change.
        /// </summary>
        private int _lastPercentLog = -1;

        /// <summary>
        /// Rejects invalid parameters by logging and rethrowing, so no instance is made with
        /// missing credentials.
        /// </summary>
        public FtpDownloadFiles(string ftpUser, string ftpPw, string server)
        {
            try
            {
                Checker.StringParameter(ftpUser);
                Checker.StringParameter(ftpPw);
                Checker.StringParameter(server);

                FtpUser = ftpUser;
                FtpPw = ftpPw;
                Server = server;
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
                throw;
            }
        }

        /// <summary>
        /// Downloads Path/FileName into destinationPath. A local file with that name, whatever its
        /// size, is left alone and nothing is fetched. Every failure is logged and rethrown to the
        /// caller.
        /// </summary>
        public void FtpDownloadFile(string path, string fileName, string destinationPath)
        {
            Checker.StringParameter(fileName);
            Checker.StringParameter(destinationPath);

            Path = path;
            FileName = fileName;

            // User and password are put into the URI; the source shown in failure messages is
            // built without them.
            var url = "ftp://" + FtpUser + ":" + FtpPw + "@" + Server;
            var sourceFileWithCredentials = url + "//" + Path + "//" + FileName;

            try
            {
                string tempPath = System.IO.Path.Combine(destinationPath, FileName);
                var localFileInfo = new FileInfo(tempPath);

                if (localFileInfo.Exists)
                {
                    Log.Info($"Skip download to {tempPath} (File already exists)");
                    return;
                }

                Log.Info($"Download to {tempPath}");

                var uri = new Uri(sourceFileWithCredentials);
                // Throws InvalidOperationException when the server cannot be reached, so the
                // WebClient below is never created.
                CheckFtpConnection(uri, tempPath);

                using (var wc = new WebClient())
                {
                    UpdateWebClientForProxy(wc);

                    // Sets the progress flag on the first callback that reports any bytes or any
                    // percentage; the polling loop below stops waiting on that flag.
                    DownloadProgressChangedEventHandler progressCallback = (s, e) =>
                    {
                        if (e.BytesReceived > 0 || e.ProgressPercentage > 0)
                        {
                            _hasAnyDownloadProgress = true;
                        }
                    };

                    wc.DownloadProgressChanged += progressCallback;
                    wc.DownloadProgressChanged -= Wc_DownloadProgressChanged;

                    if (Environment.UserInteractive)
                    {
                        // vorher aufräumen und evtl. laufende Events abknallen
                        _lastPercentLog = -1;
                        wc.DownloadProgressChanged += Wc_DownloadProgressChanged;
                    }

                    _downloadStart.Reset();
                    _downloadStart.Start();
                    try
                    {
                        try
                        {
                            _hasAnyDownloadProgress = false;
                            using (var downloadTask = wc.DownloadFileTaskAsync(uri, tempPath))
                            {
                                var watch = System.Diagnostics.Stopwatch.StartNew();
                                // Polls every 200 ms and stops at completion, at the first sign of
                                // progress, or after 10 s. Once progress is seen, the loop gives
                                // way to the blocking Wait below, which has no time limit.
                                while (!downloadTask.IsCompleted && !_hasAnyDownloadProgress && watch.ElapsedMilliseconds < 10000)
                                {
                                    Thread.Sleep(200);
                                }

                                // Counts as a stall when nothing has arrived and the task is still
                                // running. The partial file is deleted so that the existence check
                                // at the top does not later skip a broken file.
                                if (!_hasAnyDownloadProgress && !downloadTask.IsCompleted)
                                {
                                    try { wc.CancelAsync(); } catch { }
                                    SafeDeleteIfExists(tempPath);
                                    ThrowDownloadFailedException(tempPath, path, fileName);
                                }

                                // final rethrow if something else was off
                                downloadTask.Wait();
                            }
                        }
                        catch (IOException ex)
                        {
                            LoggingInstaller.LogError(ex, Log);
                            // Retries once as a blocking download, without the stall check. An
                            // exception from this retry goes to the outer catch.
                            wc.DownloadFile(uri, tempPath);
                        }
                    }
                    finally
                    {
                        // Detaches the callback, which captured this instance's flag, before the
                        // WebClient is disposed.
                        wc.DownloadProgressChanged -= progressCallback;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
                throw;
            }
        }

        /// <summary>
        /// Uses a SIZE request on the target file to check the server, the credentials and the file
        /// in one round trip. Timeouts are 10 s. Every failure becomes the same explanatory
        /// InvalidOperationException, with the original error as its inner exception.
        /// </summary>
        private void CheckFtpConnection(Uri addressWithCredentials, string targetFile)
        {
            try
            {
                Log.Info("Checking FTP connection...");
                var req = (FtpWebRequest)WebRequest.Create(addressWithCredentials);
                // Check if FTP server responds and credentials are valid with a harmless command SIZE instead of LIST
                req.Credentials = new NetworkCredential(FtpUser, FtpPw);
                req.Method = WebRequestMethods.Ftp.GetFileSize;
                req.UsePassive = true;
                req.UseBinary = true;
                req.KeepAlive = false;
                req.Timeout = 10000; // 10s
                req.ReadWriteTimeout = 10000;

                // Use proxy if available (normal apps inherit proxy, Windows Services don't)
                try
                {
                    // A failure while looking up the proxy is only logged, and the request goes
                    // ahead without a proxy.
                    var proxy = WebRequest.DefaultWebProxy;
                    if (proxy != null)
                    {
                        proxy.Credentials = CredentialCache.DefaultCredentials;
                        req.Proxy = proxy;
                    }
                }
                catch (Exception proxyError)
                {
                    LoggingInstaller.LogError(proxyError.Message, Log);
                }

                // Only the success of the call matters, so the response is disposed without being
                // read.
                using (var resp = (FtpWebResponse)req.GetResponse())
                {
                    // connection OK
                }
            }
            catch (WebException wex)
            {
                if (wex.Status == WebExceptionStatus.Timeout)
                {
                    Log.Warn("FTP connection timeout after 10000ms - no data received.");
                }
                LoggingInstaller.LogError("FTP connection check failed: " + wex.Message, Log);
                ThrowDownloadFailedException(targetFile, Path, FileName, wex);
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
                ThrowDownloadFailedException(targetFile, Path, FileName, ex);
            }
        }

        /// <summary>
        /// Always throws. The message tells the user where to save the file by hand and names the
        /// FTP source without credentials. The inner exception's text is added at the end and is
        /// empty when there is none.
        /// </summary>
        private void ThrowDownloadFailedException(string targetFile, string path, string fileName, Exception inner = null)
        {
            string source = "ftp://" + Server + "//" + path + "//" + fileName;
            string msg =
                "Die Datei konnte nicht heruntergeladen werden." + Environment.NewLine +
                "Bitte laden Sie die Datei manuell herunter und speichern Sie sie unter folgendem Pfad ab:" + Environment.NewLine +
                targetFile + Environment.NewLine + Environment.NewLine +
                "Hinweis: Der Zugriff auf den FTP-Server könnte durch eine Firewall/Proxy blockiert sein oder es besteht aktuell keine Verbindung." + Environment.NewLine +
                "FTP-Quelle: " + source + Environment.NewLine + Environment.NewLine +
                $"Fehlertext: {inner}";
            throw new InvalidOperationException(msg, inner);
        }

        /// <summary>
        /// Logs only when the percentage has changed and is a positive multiple of 5. For example,
        /// the reports 4, 5, 5, 6, 10 log only at 5 and 10. Errors in here are caught, so they
        /// never reach WebClient's event dispatch.
        /// </summary>
        private void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                if (!Environment.UserInteractive)
                    return;

                if (_lastPercentLog == e.ProgressPercentage) // sofortige Abbruch, sonst spammt es zu heftig
                    return;

                _lastPercentLog = e.ProgressPercentage;
                if (e.ProgressPercentage > 0 && e.ProgressPercentage % 5 == 0) // alle 5 %
                {
                    var text = e.GetText(_downloadStart.Elapsed.TotalSeconds);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        Log.Info(text);
                        Console.WriteLine(text);
                    }

                    if (ReportProgress != null)
                    {
                        ReportProgress(
                            this,
                            new ReportProgressEventArgs(
                                $"{e.ProgressPercentage}%",
                                e.ProgressPercentage));
                    }
                }
            }
            catch (WebException wex)
            {
                LoggingInstaller.LogError(wex.Message, Log);
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
            }
        }

        /// <summary>
        /// Applies the system default proxy with the current user's credentials. Errors are logged
        /// and the client keeps its own proxy setting.
        /// </summary>
        private static void UpdateWebClientForProxy(WebClient wc)
        {
            try
            {
                var proxy = WebRequest.DefaultWebProxy;
                if (proxy != null)
                {
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    wc.Proxy = proxy;
                }
            }
            catch (WebException proxyException)
            {
                LoggingInstaller.LogError(proxyException.Message, Log);
            }
            catch (Exception error)
            {
                LoggingInstaller.LogError(error, Log);
            }
        }

        /// <summary>
        /// Errors while deleting are swallowed with a warning, so the download-failed exception
        /// that follows is what the caller sees.
        /// </summary>
        private static void SafeDeleteIfExists(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Could not delete test file: " + ex.Message);
            }
        }
    }

    public static class DownloadProgressChangedExtension
    {
        public static string GetText(this DownloadProgressChangedEventArgs e, double totalSeconds = 0)
        {
            return GetText(e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive, totalSeconds);
        }

        /// <summary>
        /// Returns an empty string when nothing is known yet, and "?" for an unknown percentage or
        /// total. Sizes are whole MiB, with fractions dropped. For example, 50%, 52428800 of
        /// 104857600 bytes after 10 s gives "50% 50/100 MB (5.00 MB/Sec)", with the decimal
        /// separator taken from the current culture.
        /// </summary>
        public static string GetText(int progressPercentage, long bytesReceived, long totalBytesToReceive, double totalSeconds = 0)
        {
            if (bytesReceived == 0 && totalBytesToReceive == 0)
                return "";

            var p = progressPercentage <= 0 ? "?" : progressPercentage.ToString();
            var total = totalBytesToReceive <= 0 ? "?" : (totalBytesToReceive / 1024 / 1024).ToString();
            var mb = bytesReceived / 1024 / 1024;
            var totalSpeed = totalSeconds > 0 ? (mb / totalSeconds).ToString("N") : "-";
            var result = $"{p}% {mb}/{total} MB ({totalSpeed} MB/Sec)";
            return result;
        }
    }

}
