/*
 * Tests for the installer download helpers, run against local loopback servers instead of remote
 * hosts. StartHttp runs an HttpListener on a background thread and answers each request through a
 * delegate keyed on the unescaped path and query. FtpTestServer serves the FTP cases. NewManifest
 * gives every test the same FTP credentials and a download folder name. Each download test creates
 * that folder under Application.StartupPath beforehand and deletes it in a finally block. The
 * tests then check the item's FileStatus, the written file content, or the lists that
 * DownloadLists builds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using valreza.Installer.Helper.Download;
using valreza.Installer.Helper.Ftp;
using valreza.Installer.Interfaces;
using valreza.Installer.ValbeNoronfig.ConfigObject;
using Xunit;

namespace valreza.Installer.Helper.Tests
{
    public class InstallerHelperTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port. Stopping the listener frees the port,
        /// so the caller can bind it again or, as in the fallback test, use it as a URL where
        /// nothing answers.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts an HTTP server on 127.0.0.1 answering every request with respond(path and query).</summary>
        private static HttpListener StartHttp(Func<string, string> respond, out string baseUrl)
        {
            // HttpListener prefixes must end with a slash, so the base URL includes the trailing
            // "/" that the API client appends paths to.
            baseUrl = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // The thread is a background thread, so it cannot keep the test process alive. Once
            // the caller disposes the listener, GetContext throws, and the empty catch ends the
            // loop quietly.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = listener.GetContext();
                        // The path and query are unescaped before the lookup, so respond compares
                        // against plain text such as "file=Versionen/..." rather than "%2F". A
                        // null answer becomes an empty body.
                        var bytes = Encoding.UTF8.GetBytes(respond(Uri.UnescapeDataString(ctx.Request.Url.PathAndQuery)) ?? "");
                        // An empty body is sent as 404, so any path the delegate does not
                        // recognise looks like a missing file to the client.
                        ctx.Response.StatusCode = bytes.Length == 0 ? 404 : 200;
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>
        /// The tests read results from Application.StartupPath combined with this name, so
        /// DownloadPath is treated as a folder name relative to the startup path.
        /// </summary>
        private static Manifest.Manifest NewManifest(string downloadPath) => new Manifest.Manifest
        {
            DownloadPath = downloadPath,
            Config = new InstallerConfig { Ftp = { Server = "127.0.0.1", User = "FTP_USER", Password = "FTP_PASSWORD" } }
        };

        [Fact]
        public void DownloadFiles_Api_ReplacesWrongSizedFileAndValidatesIt()
        {
            var dl = "dl_" + Guid.NewGuid().ToString("N");
            var target = Path.Combine(Application.StartupPath, dl);
            Directory.CreateDirectory(target);
            // The stale file holds "broken", which is 6 bytes, while the expected Size below is
            // 15. The test requires this mismatch to make the downloader fetch the file again and
            // overwrite it.
            File.WriteAllText(Path.Combine(target, "CaptureThis_4.10.7z"), "broken");
            // The try/finally is the body of the using block, so the folder is deleted before the
            // listener is disposed.
            using (StartHttp(p => p == "/CaptureThis/Download?file=Versionen/CaptureThis_4.10.7z" ? "package-content" : null, out var url))
            try
            {
                var manifest = NewManifest(dl);
                // With UseApi set, the file must be requested as /CaptureThis/Download?file= plus
                // FilePath and FileName. The server answers only that exact path.
                manifest.Config.Api = new ApiConfig { UseApi = true, BaseUrl = url };
                var item = manifest.InstallerFiles.CurrentCaptureThisVersion;
                item.Download = true;
                item.FilePath = "Versionen";
                item.FileName = "CaptureThis_4.10.7z";
                // The size is the byte count of the served body: 15 ASCII characters give 15 UTF-8
                // bytes. For DownloadComplete to be reached, the downloaded size must match this
                // value.
                item.Size = "package-content".Length;

                new DownloadFiles(manifest).StartDownloadAllFiles();

                Assert.Equal(FileStatus.DownloadComplete, item.FileStatus);
                Assert.Equal("package-content", File.ReadAllText(Path.Combine(target, "CaptureThis_4.10.7z")));
            }
            finally { Directory.Delete(target, true); }
        }

        [Fact]
        public void DownloadFiles_Api_DownloadsPortableSevenZip()
        {
            var dl = "dl_" + Guid.NewGuid().ToString("N");
            var target = Path.Combine(Application.StartupPath, dl);
            Directory.CreateDirectory(target);
            // The portable 7-Zip is expected under the ThirdParty download route, not the
            // CaptureThis one.
            using (StartHttp(p => p == "/ThirdParty/Download?file=Tools/7zPortable.exe" ? "seven-zip" : null, out var url))
            try
            {
                var manifest = NewManifest(dl);
                manifest.Config.Api = new ApiConfig { UseApi = true, BaseUrl = url };
                var item = manifest.InstallerFiles.PortableSevenZip;
                item.Download = true;
                item.FilePath = "Tools";
                item.FileName = "7zPortable.exe";
                // "seven-zip" is 9 bytes, the size the downloaded file must match.
                item.Size = "seven-zip".Length;

                new DownloadFiles(manifest).StartDownloadAllFiles();

                Assert.Equal(FileStatus.DownloadComplete, item.FileStatus);
                Assert.Equal("seven-zip", File.ReadAllText(Path.Combine(target, "7zPortable.exe")));
            }
            finally { Directory.Delete(target, true); }
        }

        [Fact]
        public void DownloadFiles_Ftp_DownloadsSelectedFile()
        {
            var dl = "dl_" + Guid.NewGuid().ToString("N");
            var target = Path.Combine(Application.StartupPath, dl);
            Directory.CreateDirectory(target);
            using (var ftp = new FtpTestServer())
            try
            {
                ftp.AddFile("Nuance/Lizenz.lic", "licence-file", DateTime.UtcNow);
                var manifest = NewManifest(dl);
                // Only the host is swapped for the test server; the user name and password still
                // come from NewManifest. No Size is set, so only the file content is checked.
                manifest.Config.Ftp.Server = ftp.Host;
                var item = manifest.InstallerFiles.NuancePackages.Lizenz;
                item.Download = true;
                item.FilePath = "Nuance";
                item.FileName = "Lizenz.lic";

                new DownloadFiles(manifest).StartDownloadAllFiles();

                Assert.Equal("licence-file", File.ReadAllText(Path.Combine(target, "Lizenz.lic")));
            }
            finally { Directory.Delete(target, true); }
        }

        [Fact]
        public void FtpDownloadFile_MissingFile_ThrowsWithManualDownloadHint()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var ftp = new FtpTestServer())
            {
                // The expected exception message names the full local target path. The second
                // check requires that no empty or partial file is left behind.
                var ex = Assert.Throws<InvalidOperationException>(() =>
                    new FtpDownloadFiles("FTP_USER", "FTP_PASSWORD", ftp.Host).FtpDownloadFile("Nuance", "missing.exe", dir));
                Assert.Contains(Path.Combine(dir, "missing.exe"), ex.Message);
                Assert.False(File.Exists(Path.Combine(dir, "missing.exe")));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DownloadLists_ApiUnreachable_FallsBackToFtpNewestFirst()
        {
            using (var ftp = new FtpTestServer())
            {
                // The two files carry different timestamps, and the assertion below expects the
                // one with the later timestamp first.
                ftp.AddFile("CaptureThis/CaptureThis_4.9.7z", "old", new DateTime(2023, 1, 1));
                ftp.AddFile("CaptureThis/CaptureThis_4.10.7z", "new", new DateTime(2024, 1, 1));
                var manifest = NewManifest("dl");
                manifest.Config.Ftp.Server = ftp.Host;
                manifest.Config.FtpPath.CaptureThisPath.Path = "CaptureThis";
                // The base URL points at a port that was just freed with nothing listening, so the
                // API call fails. The test then requires UseApi to be switched off and the list to
                // be filled over FTP.
                manifest.Config.Api = new ApiConfig { UseApi = true, BaseUrl = "http://127.0.0.1:" + FreePort() + "/" };
                var lists = new DownloadLists(manifest, new ApiClient.ApiClient(manifest.Config.Api.BaseUrl));

                lists.CreateVersionsList();

                Assert.False(manifest.Config.Api.UseApi);
                Assert.True(lists.VersionsListCreatedSuccess);
                Assert.Equal(new[] { "CaptureThis_4.10.7z", "CaptureThis_4.9.7z" }, lists.VersionenList.Select(v => v.FileName));
                // 3 is the length of "new", the content of the first listed file, so the size has
                // to come from the FTP listing.
                Assert.Equal(3, lists.VersionenList[0].Size);
            }
        }

        [Fact]
        public void DownloadLists_Api_LeavesOutViewDatabases()
        {
            // Two entries are served, and the second has "View" in its name. The test expects only
            // the first to remain in DatabaseList.
            const string json = "[{\"FileName\":\"Partner_2024.bak\",\"Size\":5},{\"FileName\":\"Partner_View.bak\",\"Size\":6}]";
            using (StartHttp(p => p == "/PartnerDatenbank/Datenbanken" ? json : null, out var url))
            {
                var manifest = NewManifest("dl");
                manifest.Config.Api = new ApiConfig { UseApi = true, BaseUrl = url };
                var lists = new DownloadLists(manifest, new ApiClient.ApiClient(url));

                lists.CreateDatabasesList();

                Assert.True(lists.DatabaseListCreatedSuccess);
                Assert.Equal("Partner_2024.bak", Assert.Single(lists.DatabaseList).FileName);
            }
        }

        [Fact]
        public void ProfilName_FollowsCustomerNameWithSingleUnderscores()
        {
            // The spaces, ampersand and periods of the name collapse into single underscores: " &
            // " becomes one underscore and ". " becomes another.
            var manifest = new Manifest.Manifest { NameOfAssistant = "Müller & Co. KG" };
            Assert.Equal("Müller_Co_KG", manifest.ProfilName);
            // A name made only of whitespace falls back to the normalised machine name.
            manifest.NameOfAssistant = " ";
            Assert.Equal(Manifest.CustomerNameNormalisation.NormalizeCustomerName(Environment.MachineName), manifest.ProfilName);
        }
    }
}
