/*
 * Tests the developer console's assembly-binding check on config files written into fresh temp
 * folders. One test checks that starting the program ends with exit code 0 and no CSV report. The
 * other checks that each binding redirect is compared with the assembly found beside the config.
 * WriteConfig builds the config files from compact redirect strings, and the second test also
 * writes its results to CSV the way the report is written.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Tools;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.DeveloperConsole.Tests
{
    public class DeveloperConsoleTests
    {
        private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private static void WriteConfig(string file, params string[] redirects)
        {
            File.WriteAllText(file, "<configuration><runtime><assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">"
                + string.Concat(redirects.Select(r => r.Split('|')).Select(r => $"<dependentAssembly><assemblyIdentity name=\"{r[0]}\" publicKeyToken=\"{r[1]}\" culture=\"neutral\" /><bindingRedirect oldVersion=\"0.0.0.0-{r[2]}\" newVersion=\"{r[2]}\" /></dependentAssembly>"))
                + "</assemblyBinding></runtime></configuration>");
        }

        [Fact]
        public void StartEndsAtTheValrezaPcGateWithoutWritingTheReport()
        {
            var folder = NewFolder();
            WriteConfig(Path.Combine(folder, "App.exe.config"), "Missing|0123456789abcdef|1.0.0.0");

            var (exitCode, _) = ProgramRunner.Run(Type.GetType("valreza.DeveloperConsole.Program, valreza.DeveloperConsole", true), folder);

            Assert.Equal(0, exitCode);
            Assert.False(File.Exists(Path.Combine(folder, "AssemblyBindingCheck.csv")));
        }

        [Fact]
        public void CheckComparesEachRedirectWithTheAssemblyInTheFolder()
        {
            var folder = NewFolder();
            var binFolder = Path.GetDirectoryName(new Uri(typeof(AssemblyBindingCheck).Assembly.CodeBase).LocalPath);
            File.Copy(Path.Combine(binFolder, "log4net.dll"), Path.Combine(folder, "log4net.dll"));
            var name = AssemblyName.GetAssemblyName(Path.Combine(folder, "log4net.dll"));
            // The token as lower-case hex. The first redirect uses it upper-cased, so a match
            // there must ignore case.
            var token = string.Concat(name.GetPublicKeyToken().Select(b => b.ToString("x2")));
            WriteConfig(Path.Combine(folder, "App.exe.config"), $"log4net|{token.ToUpper()}|{name.Version}", $"log4net|{token}|99.0.0.0", "Missing|0123456789abcdef|1.0.0.0");
            WriteConfig(Path.Combine(folder, "Other.dll.config"), $"log4net|0123456789abcdef|{name.Version}");

            // OrderBy is stable, so App.exe.config's three redirects come first, which the
            // assertions expect in their written order, followed by Other.dll.config's one.
            var results = AssemblyBindingCheck.CheckAssemblyBindingInConfigFiles(folder).OrderBy(x => x.ConfigFile).ToList();

            Assert.Equal(new[] { true, false, false, false }, results.Select(x => x.OK));
            Assert.Equal(name.Version.ToString(), results[1].FoundVersion);
            Assert.All(results.Skip(1), x => Assert.NotEmpty(x.Message));

            // As the program reports it: one CSV row per redirect.
            var csv = Path.Combine(folder, "AssemblyBindingCheck.csv");
            DataTableToCSVHelper.ExportToCSV(new ObjectToDataTableWriter().WriteToDataTable(results), csv);
            // One header line plus one row per redirect: 1 + 4 = 5.
            Assert.Equal(5, File.ReadAllLines(csv).Length);
        }
    }
}
