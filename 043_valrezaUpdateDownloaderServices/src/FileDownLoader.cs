/*
 * Downloads single files from one configurable server over HTTP or FTP using WebClient, applying
 * the system proxy with default credentials. DownloadFile makes one attempt and, if it fails,
 * repeats the whole attempt once over the other protocol. Each attempt may skip the network when a
 * large enough local copy already exists. Progress goes to the console and log through a handler
 * that shares this instance's stopwatch and last-percentage field, so one instance should run one
 * download at a time. CheckConnectionTo probes reachability by starting a download into the temp
 * folder and stopping once a few bytes have arrived.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Installer.Helper.Ftp;
using System.Threading;
using System.Diagnostics;

namespace valreza.Update.Downloader.Services
{
    public class FileDownLoader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileDownLoader));
        /// <summary>
        /// This is an optional callback for user-facing messages. Every call site uses ?.Invoke, so
        /// null is allowed.
        /// </summary>
        private readonly WriteInfoToConsoleAndLog _messageWriter;

        /// <summary>
        /// Restarted for each download, and read by the progress handler to report elapsed time.
        /// </summary>
        private readonly Stopwatch _downloadStart = new Stopwatch();
        /// <summary>
        /// Holds the last percentage seen. The value -1 makes the first progress event, even at 0
        /// percent, count as new.
        /// </summary>
        private int _lastPercentLog = -1;

        /// <summary>
        /// Host (and port) of the download server for HTTP and FTP.
        /// </summary>
        public static string Server { get; set; } = "files.example";

        public FileDownLoader(WriteInfoToConsoleAndLog messageWriter)
        {
            _messageWriter = messageWriter;
        }

        /// <summary>
        /// Returns true if either protocol succeeds. For example, the default useFtp false tries
        /// HTTP, logs "HTTP failed", then tries FTP. Any file left behind by the first attempt goes
        /// through the local-file check again in the second.
        /// </summary>
        public bool DownloadFile(string sourceFile, string targetFile, bool silent, bool useFtp = false)
        {            
            var result = DownloadFileCore(sourceFile, targetFile, silent, useFtp);
            if (!result)
            {
                _log.Warn((useFtp ? "FTP" : "HTTP") + " failed");
                useFtp = !useFtp; // Retry with Ftp if http failes and vice versa
                result = DownloadFileCore(sourceFile, targetFile, silent, useFtp);
            }
            return result;
        }

        private bool DownloadFileCore(string sourceFile, string targetFile, bool silent, bool useFtp)
        {
            try
            {
                if (File.Exists(targetFile))
                {
                    var fileInfo = new FileInfo(targetFile);
                    // Uses decimal megabytes with integer division: 150,000,000 bytes gives 150,
                    // and 999,999 bytes gives 0.
                    var sizeInMB = fileInfo.Length / 1000 / 1000;
                    var msg = $"Local File {targetFile} with Size {sizeInMB}MB found!";
                    Console.WriteLine(msg);
                    _log.Info(msg);
                    if (!silent)
                    {
                        _messageWriter?.Invoke(msg);
                    }

                    // The threshold is strict. For example, 100,999,999 bytes gives 100, which is
                    // not above 100, so that file is downloaded again.
                    bool keepLocalFile = sizeInMB > 100; // Dateien mit Größe 0 erkennen und Download erzwingen
                    if (keepLocalFile)
                    {
                        // Even a large local file is skipped when ArgumentExists finds
                        // DenyLocalFile among the command-line arguments.
                        var denyLocalFile = Environment.GetCommandLineArgs().ArgumentExists("DenyLocalFile");
                        if (!denyLocalFile)
                        {
                            var message = "Use local File: " + targetFile;
                            Console.WriteLine(message);
                            _log.Info(message);
                            return true;
                        }
                    }
                    else
                    {
                        var message = "Ignore local File: " + targetFile;
                        Console.WriteLine(message);
                        _log.Info(message);
                    };
                }

                var sourceFileUrl = GetDownloadLink(sourceFile, useFtp);
                var url = new Uri(sourceFileUrl);

                using (var wc = new WebClient())
                {
                    UpdateWebClientForProxy(wc);

                    // Calling Reset before Start makes the elapsed time cover only this download.
                    _downloadStart.Reset();
                    _downloadStart.Start();

                   
                    var infoText = "Download from " + sourceFileUrl + " to: " + targetFile;
                    _log.Info(infoText);
                    if (!silent)
                    {
                        
                        _messageWriter?.Invoke(infoText);
                        // Removing the handler first prevents a double subscription. The handler
                        // is attached only for non-silent runs in an interactive session, with the
                        // percentage memory cleared.
                        wc.DownloadProgressChanged -= Wc_DownloadProgressChanged;
                        if (Environment.UserInteractive)
                        {
                            _lastPercentLog = -1;
                            wc.DownloadProgressChanged += Wc_DownloadProgressChanged;
                        }
                    }

                    try
                    {
                        using (var task = wc.DownloadFileTaskAsync(url, targetFile))
                        {
                            // Wait blocks for at most 30 minutes. A failed download surfaces as
                            // AggregateException, which the outer handler turns into false.
                            System.Threading.Thread.Sleep(1000);
                            task.Wait(TimeSpan.FromMinutes(30));
                        }
                    }
                    catch (WebException exc1)
                    {
                        _log.Error(exc1.Message);
                        // Falls back to a synchronous download of the same URL. If that also
                        // throws, the outer catch returns false.
                        wc.DownloadFile(url, targetFile);
                    }
                    catch (IOException exc2)
                    {
                        _log.Error(exc2.Message);
                        wc.DownloadFile(url, targetFile);
                    }

                    if (!silent)
                    {
                        _messageWriter?.Invoke("Downloaded to: " + targetFile);
                    }

                    System.Threading.Thread.Sleep(1000);
                }                
            }
            catch (WebException exc1)
            {
                _log.Error(exc1.Message);
                return false;
            }
            catch (IOException exc2)
            {
                _log.Error(exc2.Message);
                return false;
            }
            catch (AggregateException exc3)
            {
                _log.Error(exc3.Message);
                return false;
            }
            catch (Exception exc4)
            {
                _log.Error(exc4);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Joins the protocol base URL and the relative path with Path.Combine. Because both bases
        /// end in '/', "-/Updates.xml" is appended directly after the HTTP base's Downloads folder.
        /// </summary>
        public string GetDownloadLink(string sourceFile, bool useFtp)
        {
            var server = Server;
            var server2Use = useFtp ? GetFtpPath(server) : GetHttpPath(server);
            _log.Info((useFtp ? "try FTP" : "try HTTP") + "-Connection to " + server);

            string sourceFileUrl = Path.Combine(server2Use, sourceFile);
            return sourceFileUrl;
        }

        /// <summary>
        /// Always probes over HTTP. It downloads into the temp folder under the source's file name
        /// after deleting any leftover, waits one second, then polls every 500 ms for up to 60
        /// rounds (30000 / 500).
        /// </summary>
        public bool CheckConnectionTo(string sourceFile)
        {
            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(sourceFile));

            try
            {
                var tempFileInfo = new FileInfo(tempFile);
                if (tempFileInfo.Exists) tempFileInfo.Delete();

                string sourceFileUrl = GetDownloadLink(sourceFile, false);
                Uri url = new Uri(sourceFileUrl);
                _messageWriter?.Invoke("Check: " + sourceFileUrl);
                using (var wc = new WebClient())
                {
                    UpdateWebClientForProxy(wc);
                    using (var task = wc.DownloadFileTaskAsync(url, tempFile))
                    {
                        Thread.Sleep(1000);
                        int sleepMs = 500, timeoutMs = 30000;
                        int count = timeoutMs / sleepMs;

                        for (var i = 0; i < count; i++)
                        {
                            tempFileInfo.Refresh();
                            // More than 10 bytes on disk counts as proof that the server is
                            // answering.
                            if (tempFileInfo.Exists && (tempFileInfo.Length > 10))
                            {
                                _messageWriter?.Invoke($"Found: {tempFile} - Status: {task.Status} - Filesize: {tempFileInfo.Length.ConvertByteLengthToHumanReadableSize()}");
                                // This branch is taken while the task is running, waiting for
                                // children or waiting for activation. The transfer is cancelled,
                                // the loop waits until the client is idle, and success is
                                // reported.
                                if (!(task.Status != TaskStatus.Running && task.Status != TaskStatus.WaitingForChildrenToComplete) || task.Status == TaskStatus.WaitingForActivation)
                                {
                                    if (wc.IsBusy || task.Status == TaskStatus.WaitingForActivation)
                                    {
                                        wc.CancelAsync();
                                    }
                                    while (wc.IsBusy)
                                    {
                                        Thread.Sleep(sleepMs);
                                    }
                                    return true;
                                }
                                else
                                {
                                    // A download that has already finished also counts as success.
                                    // Any other status keeps polling.
                                    if (task.Status == TaskStatus.RanToCompletion)
                                    {
                                        return true;
                                    }
                                };
                            };

                            Thread.Sleep(sleepMs);
                        }
                    }
                }
                // Once the polling window ends, the result depends only on whether the temp file
                // exists, whatever its size.
                return tempFileInfo.Exists;
            }
            catch (WebException exc1)
            {
                _messageWriter?.Invoke("WebException: " + exc1.Message);
                _log.Error(exc1.Message);
                return false;
            }
            catch (IOException exc2)
            {
                _messageWriter?.Invoke("IOException: " + exc2.Message);
                _log.Error(exc2.Message);
                return false;
            }
            catch (AggregateException exc3)
            {
                _messageWriter?.Invoke("AggregateException: " + exc3.Message);
                _log.Error(exc3.Message);
                return false;
            }
            catch (Exception exc4)
            {
                _messageWriter?.Invoke("Exception: " + exc4.Message);
                _log.Error(exc4);
                return false;
            }
            finally
            {
                // Runs on every exit path. After a one-second pause the temp file is removed, and
                // errors here are only logged so they cannot replace the returned result.
                try
                {
                    Thread.Sleep(1000);
                    if (File.Exists(tempFile)) File.Delete(tempFile);
                }
                catch (Exception exc1)
                {
                    _log.Warn(exc1);
                }
            };
        }

        private static string GetHttpPath(string server)
        {
            string hostUrl = "http://" + server + "/Downloads/";
            return hostUrl;
        }

        private static string GetFtpPath(string server)
        {
            string user = "FTP_USER";
            string password = "FTP_PASSWORD";

            // The user name and password go into the URL's user-info part, ahead of the server and
            // a root path.
            string ftpBaseUrl = "ftp://" + user + ":" + password + "@" + server + "/";
            return ftpBaseUrl;
        }

        /// <summary>
        /// Assigns the system default proxy with the current user's default credentials. If that
        /// throws, the error is logged and the client keeps its own proxy setting.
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
            catch (WebException exc1)
            {
                _log.Error(exc1.Message);
            }
            catch (Exception exc2)
            {
                _log.Error(exc2);
            }
        }

        private void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Prints only when the percentage changes and is a multiple of 5, such as 0, 5 or
                // 10. A value of 7 still updates _lastPercentLog but prints nothing.
                if (Environment.UserInteractive && _lastPercentLog != e.ProgressPercentage)
                {
                    _lastPercentLog = e.ProgressPercentage;
                    if (e.ProgressPercentage % 5 == 0)
                    {
                        // GetText receives the elapsed seconds, and an empty or whitespace result
                        // is skipped.
                        var infoText = e.GetText(_downloadStart.Elapsed.TotalSeconds);
                        if (!string.IsNullOrWhiteSpace(infoText))
                        {
                            Console.WriteLine(infoText);
                            _log.Info(infoText);
                        }
                    }
                }
            }
            catch (WebException exc1)
            {
                _log.Error(exc1.Message);
            }
            catch (Exception exc2)
            {
                _log.Error(exc2);
            }
        }
    }
}
