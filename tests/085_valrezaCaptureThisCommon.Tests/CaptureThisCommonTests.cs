/*
 * These xUnit tests exercise the common library: choosing and parsing the learning database
 * connection string and command-line arguments, splitting SQL scripts, exporting a table to CSV,
 * XLSX and HTML, stripping passwords, a file-based lock, a tax rule and tax-rate detection, layout
 * choice, check-type parsing and display names. Each test builds its own input, and files go under
 * the temp directory with GUID names. Two tests need app settings to hold a learning catalog named
 * LearningFromConfig and Layout=TEST. One test rebinds the translation service in the shared
 * kernel before it reads display names.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.IO.Compression;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lock;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.CI;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Translation.Service;
using Xunit;

namespace valreza.CaptureThis.Common.Tests
{
    public class CaptureThisCommonTests
    {
        [Fact]
        public void LearningDbArgument_GoesBeforeAppSetting_LearningToolDatabase()
        {
            // A connection string passed with /LearningDB must win over the configured one, so its
            // catalog FromArgument has to appear in the result.
            var fromArgument = IDBConnectionFactoryInitializer.GetCaptureThisDatabaseConnectionString(
                new LearningArgumentParser(new[] { "/LearningDB=Data Source=127.0.0.1;Initial Catalog=FromArgument;Integrated Security=True" }));
            Assert.Contains("Initial Catalog=FromArgument", fromArgument);

            // Ohne Argument kommt die Verbindung aus der App-Einstellung.
            Assert.True(DataBases.Setup(new DBConnectionFactory()).IsSetup);
            Assert.Contains("Initial Catalog=LearningFromConfig", DataBases.GetConnectionString());
            // The configured string comes back with an Application Name part added, which the
            // asserted config value is not required to contain.
            Assert.Contains("Application Name=", DataBases.GetConnectionString());
        }

        [Fact]
        public void LearningArgumentParser_ReadsArguments_AndMarksNonNumbersInvalid()
        {
            // /Https and /Wait carry no value and act as flags, while /Port stays the string
            // "9000".
            var parser = new LearningArgumentParser(new[] { "/Workflow=host1", "/Port=9000", "/Https", "/Profile=P", "/USERNAME=u", "/Wait=250", "/ClientIds=1,2" });
            Assert.True(parser.Valid);
            Assert.Equal("host1", parser.Workflow);
            Assert.Equal("9000", parser.Port);
            Assert.True(parser.UseHttps && parser.Wait);
            // ClientIds is read through the class rather than the instance, and "1,2" is parsed
            // into the integers 1 and 2.
            Assert.Equal(new[] { 1, 2 }, LearningArgumentParser.ClientIds);
            // A port that is not a number leaves the parser invalid instead of throwing.
            Assert.False(new LearningArgumentParser(new[] { "/Port=x" }).Valid);
            Assert.Equal(LearningArgumentParser.DefaultPort, LearningArgumentParser.CreateDefault().Port);
        }

        [Fact]
        public void CommandSplitter_SplitsAtGo_AndSkipsComments()
        {
            // The script holds a line comment, a GO separator and a block comment that spans two
            // lines, so splitting must yield exactly two batches with both comments removed.
            var script = "-- Kommentar\r\nCREATE TABLE T (A int)\r\nGO\r\n/* Block\r\nkommentar */\r\nINSERT INTO T VALUES (1)\r\n";
            var batches = new CommandSplitter().Execute(script).ToList();
            Assert.Equal(2, batches.Count);
            Assert.StartsWith("CREATE TABLE T (A int)", batches[0].SqlCommand);
            // An exact match here means the trailing CRLF after the INSERT is trimmed, while the
            // first batch is only checked with StartsWith.
            Assert.Equal("INSERT INTO T VALUES (1)", batches[1].SqlCommand);
        }

        [Fact]
        public void DataTable_ExportsToCsvXlsxAndHtml()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Betrag", typeof(int));
            table.Rows.Add("<A&B>", 42);
            // Each run writes into its own GUID-named directory, so parallel runs cannot collide.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

            DataTableToCSVHelper.ExportToCSV(table, Path.Combine(dir, "t.csv"));
            var csv = File.ReadAllText(Path.Combine(dir, "t.csv"));
            // The CSV uses semicolons and starts with a header row of column names.
            Assert.Contains("Name;Betrag", csv);
            Assert.Contains("42", csv);

            DataTableToXLSXHelper.ExportToXLSX(table, Path.Combine(dir, "t.xlsx"));
            using (var zip = ZipFile.OpenRead(Path.Combine(dir, "t.xlsx")))
            {
                // All XML parts of the package are joined, so the checks do not depend on which
                // part holds the sheet name or the cells.
                var xml = string.Concat(zip.Entries.Where(e => e.FullName.EndsWith(".xml")).Select(e => new StreamReader(e.Open()).ReadToEnd()));
                Assert.Contains("name=\"Daten\"", xml);
                Assert.Contains("Betrag", xml);
                // Unprefixed <v> tags are rewritten to <x:v>, so the value 42 is found whether or
                // not the writer uses a namespace prefix.
                Assert.Contains("<x:v>42</x:v>", xml.Replace("<v>", "<x:v>").Replace("</v>", "</x:v>"));
            }

            var html = new DataTableToHtml().PrintDataTable(table);
            Assert.Contains("<th>Name</th>", html);
            // The cell text must be HTML-encoded, so <A&B> appears as &lt;A&amp;B&gt;.
            Assert.Contains("<td>&lt;A&amp;B&gt;</td>", html);
        }

        [Fact]
        public void ConnectionStringAnonymizer_CutsAtPassword()
        {
            // Everything from Password onward is cut, including the space before it, so the result
            // ends at "User ID=u;".
            Assert.Equal("Data Source=s;User ID=u;", new ConnectionStringAnonymizer().Anonymize("Data Source=s;User ID=u; Password=geheim"));
        }

        [Fact]
        public void XmlFileLock_BlocksSecondHolderUntilReleased()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock.xml");
            using (var first = new XmlFileTaskRepositoryLock(path))
            {
                Assert.True(first.TrySetLock());
                Assert.True(first.IsMyLock());
                // A second instance on the same path cannot take the lock, and with throwExOnFail
                // false it returns false instead of throwing.
                Assert.False(new XmlFileTaskRepositoryLock(path).TrySetLock(50, 10, throwExOnFail: false));
            }
            // Disposing the holder deletes the lock file, which lets a fresh instance take the
            // lock afterward.
            Assert.False(File.Exists(path));
            Assert.True(new XmlFileTaskRepositoryLock(path).SetLock());
        }

        [Fact]
        public void UStG14Rule_ChainsFields_AndTaxRateIsFoundFromNetAndGross()
        {
            var rule = new UStG14Rule("Steuer", "TaxRate").AddFieldToCheck("NetTotal").AddFieldToCheck("VatTotal").LogicalFieldOperator(LogicalOperator.OR);
            // Fields chained with AddFieldToCheck are kept in the order they were added.
            Assert.Equal(new[] { "NetTotal", "VatTotal" }, rule.Fields);
            Assert.Equal(LogicalOperator.OR, rule.LogicalFieldOperator);
            Assert.True(rule.MustBeSafe);

            // Net 100 and gross 107 give a 7 percent markup, which matches the candidate 7,
            // whereas 150 gives 50 percent, matches no candidate and returns null.
            Assert.Equal(7m, TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(100m, 107m, new decimal?[] { 19m, 7m }));
            Assert.Null(TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(100m, 150m, new decimal?[] { 19m, 7m }));
        }

        [Fact]
        public void LayoutFactory_PicksSkinByLayoutArgument_ElseAppSetting()
        {
            // The argument value Nornetix maps to the layout named NScale with the skin
            // Nscale_Capture.
            var nscale = new LayoutFactory().Create(new[] { "/Layout=Nornetix" });
            Assert.Equal("Nscale_Capture", nscale.DevExpressSkin);
            Assert.Equal("NScale", nscale.Name);

            // Ohne Argument gilt die App-Einstellung Layout=TEST.
            Assert.Equal(new LayoutContainerFactory().CreateColoredTestLayout().Name, new LayoutFactory().Create(new string[0]).Name);
        }

        [Fact]
        public void StoredCheckNames_AreReadAsTheirCheckTypes()
        {
            Assert.Equal(CheckType.Greater, "Greater".GetCheckTypeFromString());
            Assert.Equal(CheckType.Contains, "Contains".GetCheckTypeFromString());
            Assert.Equal(CheckType.IsEmpty, "IsEmpty".GetCheckTypeFromString());
        }

        [Fact]
        public void ValidityState_ShowsTheDisplayNameOfItsMember()
        {
            // The rebind changes the shared kernel, so the display names below are resolved
            // through the real translation service.
            valreza.AF.Common.IoC_Kernel.Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            Assert.Equal("Sicher", ValidityState.Safe.GetDisplayName());
            Assert.Equal("Unbekannt", ValidityState.Unknown.GetDisplayName());
        }
    }
}
