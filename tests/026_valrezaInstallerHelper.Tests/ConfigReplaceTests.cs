/*
 * Checks that ConfigReplace rewrites the SQL data source, user, password, the value element and
 * the start path of the executable in a throwaway install folder, and that it leaves other files
 * alone. A second run over the same files must fail, because nothing still matches the
 * placeholders and the expected count of 6 is not reached.
 */
using System;
using System.IO;
using Xunit;

namespace valreza.Installer.Helper.Tests
{
    public class ConfigReplaceTests
    {
        [Fact]
        public void Run_WritesCustomerValuesIntoBatAndConfigFiles_AndFailsWhenFewerMatchThanExpected()
        {
            // A GUID-named folder under the temp path keeps parallel runs apart, and the finally
            // block always deletes it.
            var installPath = Path.Combine(Path.GetTempPath(), "cr_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(installPath, "bin"));
            var config = Path.Combine(installPath, "bin", "app.config");
            var bat = Path.Combine(installPath, "start.bat");
            var txt = Path.Combine(installPath, "readme.txt");
            // This content holds the placeholder data source, user, password and localhost value
            // that the replacement looks for.
            File.WriteAllText(config, @"Data Source=(local)\instance;User Id=Valreza;Password=CadoSqlPass <value>localhost</value>");
            File.WriteAllText(bat, @"start C:\VALREZA\CaptureThis_XXX.exe");
            File.WriteAllText(txt, "CaptureThis_XXX");
            try
            {
                var replace = new ConfigReplace.ConfigReplace(installPath, "Kunde", @"SQL01\PROD", "sa2", "geheim", "APP01", 6);
                Assert.True(replace.Run());
                Assert.Equal(@"Data Source=SQL01\PROD;User Id=sa2;Password=geheim <value>APP01</value>", File.ReadAllText(config));
                Assert.Equal("start " + installPath + @"\CaptureThis_Kunde.exe", File.ReadAllText(bat));
                // The .txt file holds the same placeholder as the batch file but stays unchanged,
                // so only the batch and config files are rewritten.
                Assert.Equal("CaptureThis_XXX", File.ReadAllText(txt));

                // The files are already rewritten, so this run finds 0 matches against the
                // expected 6, and Run returns false with that count in ErrorInfo.
                var again = new ConfigReplace.ConfigReplace(installPath, "Kunde", @"SQL01\PROD", "sa2", "geheim", "APP01", 6);
                Assert.False(again.Run());
                Assert.Equal("Less replacements 0 then expected 6", again.ErrorInfo);
            }
            finally { Directory.Delete(installPath, true); }
        }
    }
}
