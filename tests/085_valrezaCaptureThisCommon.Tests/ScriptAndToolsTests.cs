using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;
using System.Xml;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using Xunit;

namespace valreza.CaptureThis.Common.Tests
{
    public class ScriptAndToolsTests
    {
        [Fact]
        public void SqlScript_LineEndingInABlockComment_RunsWithTheLinesAfterIt()
        {
            var script = "CREATE TABLE T (A int) /* Tabelle */\r\nGO\r\nINSERT INTO T VALUES (1)\r\nGO\r\n";
            Assert.Equal(2, new CommandSplitter().Execute(script).Count);
            using (var con = new SqlCeConnection("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf")))
            {
                con.Open();
                new SqlScriptRunner(con).RunScriptFile(script);
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT COUNT(*) FROM T";
                Assert.Equal(1L, Convert.ToInt64(cmd.ExecuteScalar()));
            }
        }

        [Fact]
        public void FileVersionTool_KeepsTheOldFile_WhenTheFolderNameHoldsTheFileName()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "scan.txt_alt")).FullName;
            var target = Path.Combine(dir, "scan.txt");
            File.WriteAllText(target, "alt");
            new FileVersionTool().WriteFileWithVersionCheck("neu", target);
            Assert.Equal("alt", File.ReadAllText(Path.Combine(dir, "scan_V1.txt")));
        }

        [Fact]
        public void TaskWithTimeout_ReportsAnActionCutOffByTheTimeout()
        {
            Assert.Throws<TimeoutException>(() => new TaskWithTimeout().RunAction(() => Thread.Sleep(5000), 200));
        }

        [Fact]
        public void TaxRate_WithVatEqualToGrossAndNoNet_IsNotFound()
        {
            Assert.Null(TaxRateCalculator.TryCalcTaxRate(null, 19m, 19m, new decimal?[] { 19m, 7m }));
        }

        [Fact]
        public void ConnectionStringAnonymizer_CutsALeadingPassword()
        {
            Assert.Equal("", new ConnectionStringAnonymizer().Anonymize("Password=geheim;Data Source=s"));
        }

        [Fact]
        public void XPathOfAnAttribute_SelectsThatAttribute()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Rechnung><Position Nr=\"1\"/><Position Nr=\"2\"/></Rechnung>");
            var attribute = doc.DocumentElement.FirstChild.Attributes["Nr"];
            Assert.Same(attribute, doc.SelectSingleNode(XmlTools.GetXPath(attribute)));
        }
    }
}
