/*
 * Runs the rename tool's Program on a temp folder twice. Without a switch, only files ending
 * exactly in ".err" directly in the folder lose that extension. With /withSubdirectories, the
 * subfolder's file is renamed too.
 */
using System.IO;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.FileRename.Console.Tests
{
    public class FileRenameConsoleTests
    {
        /// <summary>
        /// Type.GetType with an assembly-qualified name returns null when the assembly or type is
        /// not found.
        /// </summary>
        private static readonly System.Type Tool = System.Type.GetType("valreza.FileRename.Console.Program, valreza.FileRename.Console");

        [Fact]
        public void StripsTheErrExtensionInSubfoldersOnlyWithTheSwitch()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var sub = Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName;
            File.WriteAllText(Path.Combine(dir, "a.pdf.err"), "");
            File.WriteAllText(Path.Combine(dir, "b.pdf.errx"), "");
            File.WriteAllText(Path.Combine(sub, "c.pdf.err"), "");

            ProgramRunner.Run(Tool, null, dir);
            Assert.True(File.Exists(Path.Combine(dir, "a.pdf")));
            Assert.True(File.Exists(Path.Combine(dir, "b.pdf.errx")));
            Assert.True(File.Exists(Path.Combine(sub, "c.pdf.err")));

            ProgramRunner.Run(Tool, null, dir, "/withSubdirectories");
            Assert.True(File.Exists(Path.Combine(sub, "c.pdf")));
        }
    }
}
