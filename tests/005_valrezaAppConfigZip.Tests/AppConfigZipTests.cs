/*
 * Runs the zip helper program with an archive path and a file path and checks its exit codes. The
 * first test runs it twice on the same file, showing that the second run replaces the archive's
 * single root entry instead of adding another one. The second test sends each kind of bad argument
 * and expects its own code.
 */
using System.IO;
using System.IO.Compression;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.AppConfigZip.Tests
{
    public class AppConfigZipTests
    {
        /// <summary>
        /// Arguments are passed in order, archive first and file second, and only the exit code of
        /// the run is kept.
        /// </summary>
        private static int Run(params string[] args) => ProgramRunner.Run(typeof(ZipHelper), null, args).ExitCode;

        [Fact]
        public void ReplacesTheFileAtTheArchiveRoot()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var zip = Path.Combine(dir, "app.zip");
            var file = Path.Combine(dir, "app.config");
            File.WriteAllText(file, "one");
            Assert.Equal(0, Run(zip, file));
            File.WriteAllText(file, "two");
            Assert.Equal(0, Run(zip, file));
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Single(archive.Entries);
                using (var reader = new StreamReader(archive.GetEntry("app.config").Open()))
                    Assert.Equal("two", reader.ReadToEnd());
            }
        }

        [Fact]
        public void BadArgumentsEndWithTheirExitCodes()
        {
            var dir = Path.GetTempPath();
            // Each call fails one check in turn: a blank archive path gives 1, a blank file path
            // 2, a file that does not exist 3, and an archive in a folder that does not exist 4.
            Assert.Equal(1, Run(" ", "x"));
            Assert.Equal(2, Run(Path.Combine(dir, "a.zip"), " "));
            Assert.Equal(3, Run(Path.Combine(dir, "a.zip"), Path.Combine(dir, "missing.txt")));
            var file = Path.Combine(dir, Path.GetRandomFileName());
            File.WriteAllText(file, "x");
            Assert.Equal(4, Run(Path.Combine(dir, "nofolder", "a.zip"), file));
        }
    }
}
