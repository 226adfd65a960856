/*
 * Tests the update downloader against local servers. An HttpListener on a free loopback port
 * serves Updates.xml, and an FTP test server covers the fallback path. FileDownLoader.Server is
 * static, so each test sets it before it creates a loader or downloader, and the collection
 * attribute keeps those tests from overlapping. InstallHelperTests cover three things: moving an
 * unpacked tree over an install folder, comparing versions, and looking up details of Windows
 * services.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using valreza.Installer.Helper.Tests;
using Xunit;

namespace valreza.Update.Downloader.Services.Tests
{
    /// <summary>
    /// FileDownLoader.Server is shared, so the tests that set it run one after another.
    /// </summary>
    [Collection("UpdateServer")]
    public class UpdateDownloaderTests
    {
        /// <summary>
        /// Two package entries are defined, a LearningTool.exe UPDATE file and a FULL file for the
        /// command-line updater, and the assertions below classify them.
        /// </summary>
        private const string UpdatesXml =
            "<?xml version=\"1.0\"?><AvailablePackages><Packages>" +
            "<AvailablePackage><Application>LearningTool.exe</Application><VersionString>4.10.15.13</VersionString>" +
            "<File>CaptureThis!_4.10.15.013_UPDATE.7z</File></AvailablePackage>" +
            "<AvailablePackage><Application>valreza.Update.Downloader.CommandLine.exe</Application><VersionString>1.0.999.1</VersionString>" +
            "<File>Updater_1.0.999_FULL.7z</File></AvailablePackage>" +
            "</Packages></AvailablePackages>";

        /// <summary>
        /// Binding port 0 lets the OS choose a free port, which is released at once. It is then
        /// either taken by the HTTP listener or left unbound so that no server answers.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "upd_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void LoadAvailablePackages_OverHttp_ReadsUpdatesXml()
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The background thread serves requests until listener.Stop makes GetContext throw;
            // the empty catch then ends the loop.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = listener.GetContext();
                        // Only the path /Downloads/-/Updates.xml gets the XML with status 200;
                        // every other path gets an empty 404 response.
                        var bytes = ctx.Request.Url.AbsolutePath == "/Downloads/-/Updates.xml" ? Encoding.UTF8.GetBytes(UpdatesXml) : new byte[0];
                        ctx.Response.StatusCode = bytes.Length == 0 ? 404 : 200;
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            var folder = NewFolder();
            try
            {
                // Server is set as host:port with no scheme.
                FileDownLoader.Server = "127.0.0.1:" + port;
                var packages = new AvailablePackageLoader(folder).LoadAvailablePackages().Packages;

                Assert.Equal(2, packages.Count);
                // The package list is read over HTTP without leaving a copy of Updates.xml in the
                // target folder.
                Assert.False(File.Exists(Path.Combine(folder, "Updates.xml")));
                var captureThis = packages[0];
                Assert.Equal(new Version(4, 10, 15, 13), captureThis.Version);
                Assert.True(captureThis.IsUpdate && captureThis.IsCaptureThis() && !captureThis.IsTestVersionByConfigOrName);
                Assert.Equal("VALREZA Assistent", captureThis.GetProductName());
                var updater = packages[1];
                // The updater entry counts as a full package and as a test version, while the
                // first entry is neither.
                Assert.True(updater.IsFullPackage && updater.IsUpdater() && updater.IsTestVersionByConfigOrName);
            }
            finally
            {
                listener.Stop();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DownloadFile_HttpFails_FallsBackToFtp()
        {
            var folder = NewFolder();
            Directory.CreateDirectory(folder);
            using (var ftp = new FtpTestServer())
            {
                ftp.AddFile("-/Package_UPDATE.7z", "package", DateTime.UtcNow);
                FileDownLoader.Server = ftp.Host;
                var target = Path.Combine(folder, "Package_UPDATE.7z");
                File.WriteAllText(target, ""); // an empty local file is ignored and downloaded again

                // Server points at the FTP test server, so the HTTP attempt fails and the file
                // arrives over FTP; true reports that the download succeeded.
                Assert.True(new FileDownLoader(null).DownloadFile("-/Package_UPDATE.7z", target, true));
                Assert.Equal("package", File.ReadAllText(target));
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadAvailablePackages_NoServer_ReturnsEmptyList()
        {
            var folder = NewFolder();
            // A port that was just freed has no listener, so the request fails and the loader
            // answers with an empty package list instead of throwing.
            FileDownLoader.Server = "127.0.0.1:" + FreePort();
            Assert.Empty(new AvailablePackageLoader(folder).LoadAvailablePackages().Packages);
            // The Delete call succeeds, so the loader created the folder even though nothing was
            // downloaded.
            Directory.Delete(folder, true);
        }
    }

    public class InstallHelperTests
    {
        [Fact]
        public void MoveFilesAndFolders_MovesTreeAndReplacesExistingFiles()
        {
            var root = Path.Combine(Path.GetTempPath(), "mv_" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(root, "new");
            var target = Path.Combine(root, "app");
            Directory.CreateDirectory(Path.Combine(source, "bin"));
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(source, "app.exe"), "v2");
            File.WriteAllText(Path.Combine(source, "bin", "lib.dll"), "lib");
            File.WriteAllText(Path.Combine(target, "app.exe"), "v1");
            try
            {
                // The call reports true once the whole tree has been moved.
                Assert.True(MoveFileAndFolderHelper.MoveFilesAndFolders(source, target, false));
                // The existing app.exe, holding v1, is overwritten by v2.
                Assert.Equal("v2", File.ReadAllText(Path.Combine(target, "app.exe")));
                Assert.Equal("lib", File.ReadAllText(Path.Combine(target, "bin", "lib.dll")));
                // Only files are checked to be gone from the source; its subfolders may remain.
                Assert.Empty(Directory.GetFiles(source, "*", SearchOption.AllDirectories));
            }
            finally { Directory.Delete(root, true); }
        }

        [Fact]
        public void IsVersionEqual_ComparesRevisionOnlyWhenAsked()
        {
            Assert.True(VersionHelper.IsVersionEqual(new Version(4, 10, 15, 1), new Version(4, 10, 15, 2)));
            Assert.False(VersionHelper.IsVersionEqual(new Version(4, 10, 15, 1), new Version(4, 10, 15, 2), checkRevision: true));
            // These are unequal because an unset Version component is -1, not 0.
            Assert.False(VersionHelper.IsVersionEqual(new Version(4, 10), new Version(4, 10, 0)));
            // Reads the file version of the assembly that defines FactAttribute and expects 2.9.3.
            Assert.Equal(new Version(2, 9, 3), VersionHelper.GetAssemblyFileVersion(typeof(FactAttribute)));
        }

        [Fact]
        public void ServiceLookup_UnknownService_AnswersNotAvailable()
        {
            // This service name is not installed, and both extension methods answer the string N/A
            // rather than throwing.
            var service = new ServiceController("valreza_missing_service");
            Assert.Equal("N/A", service.GetPathForServiceName());
            Assert.Equal("N/A", service.GetUserForServiceName());
        }
    }
}
