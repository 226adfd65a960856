/*
 * Runs the storage pack program in-process through ProgramRunner against a temporary tree
 * Storage/Branch/Client/Doc1, then checks its console output and the files left behind. The
 * archiver executable path is the first command-line argument and the storage root is the second.
 * The tests expect three things: a folder three levels down is replaced by a sibling .7z archive,
 * it is kept when the archiver exits with an error, and a German message is printed when the root
 * is absent.
 */
using System.IO;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.StoragePackTool.Tests
{
    public class StoragePackToolTests
    {
        /// <summary>
        /// The program type is resolved at run time from its assembly-qualified name rather than
        /// through a typed reference.
        /// </summary>
        private static readonly System.Type Tool = System.Type.GetType("valreza.StoragePackTool.Program, valreza.StoragePackTool");

        [Fact]
        public void PacksEachThirdLevelFolderBesideItAndDeletesIt()
        {
            var storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var doc = Directory.CreateDirectory(Path.Combine(storage, "Branch", "Client", "Doc1")).FullName;
            File.WriteAllText(Path.Combine(doc, "page.txt"), "content");

            // The arguments after the null are the program's command line: archiver path first,
            // storage root second.
            var result = ProgramRunner.Run(Tool, null, "/usr/bin/7z", storage);

            // The success test and the archiver-failure test both expect this closing line, so an
            // archiver error does not end the run early.
            Assert.Contains("Fertig.", result.Output);
            Assert.False(Directory.Exists(doc));
            Assert.True(File.Exists(Path.Combine(storage, "Branch", "Client", "Doc1.7z")));
        }

        [Fact]
        public void AFolderIsKeptWhenTheArchiverFails()
        {
            var storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var doc = Directory.CreateDirectory(Path.Combine(storage, "Branch", "Client", "Doc1")).FullName;
            File.WriteAllText(Path.Combine(doc, "page.txt"), "content");

            // /bin/false stands for a 7-Zip that exits with an error code.
            var result = ProgramRunner.Run(Tool, null, "/bin/false", storage);

            Assert.Contains("Fertig.", result.Output);
            // The page file still exists, which shows that the document folder is deleted only
            // after its archive was made.
            Assert.True(File.Exists(Path.Combine(doc, "page.txt")));
        }

        [Fact]
        public void AMissingStorageFolderIsReported()
        {
            var missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var result = ProgramRunner.Run(Tool, null, "/usr/bin/7z", missing);
            // The message carries the same full path that was passed in, so the check can compare
            // against that exact string.
            Assert.Contains("Der Storage Pfad existiert nicht: " + missing, result.Output);
        }
    }
}
