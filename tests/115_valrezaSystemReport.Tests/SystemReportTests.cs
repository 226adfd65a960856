/*
 * System report tests. Every service is a Moq mock bound as a constant in the shared IoC kernel,
 * with a default value provider that returns empty lists and tables, so the report code runs
 * without a database. The constructor sets up licence, profile, client, supplier and statistic
 * answers, and records each app setting saved. The tests build an HTML report from a config, run
 * the once-per-day automatic refresh, click the admin tab's button, and check the top-sender
 * ranking computed from a statistics table and from the supplier list. Parallel runs are off
 * because each test rebinds the one kernel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Moq;
using Ninject;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.SystemReport.Domain;
using valreza.SystemReport.Services;
using valreza.SystemReport.UI;
using valreza.Translation;
using valreza.Translation.Service;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.SystemReport.Tests
{
    /// <summary>Services of the learning database (030, through the kernel) that answer with empty lists and tables.</summary>
    internal class EmptyAnswers : LookupOrFallbackDefaultValueProvider
    {
        /// <summary>
        /// Register maps a type to a factory for mock members without a setup. A concrete
        /// List&lt;T&gt; is created directly, IList&lt;T&gt; gets a List&lt;T&gt; of the same
        /// element type, and DataTable gets an empty table. Other types go to the base provider.
        /// </summary>
        public EmptyAnswers()
        {
            Register(typeof(List<>), (type, mock) => Activator.CreateInstance(type));
            // For IList<string>, GetGenericArguments yields string, so a List<string> is created.
            Register(typeof(IList<>), (type, mock) => Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments())));
            Register(typeof(DataTable), (type, mock) => new DataTable());
        }
    }

    public class SystemReportTests
    {
        /// <summary>
        /// Filled by the settings mock's callback in save order; the refresh test reads its entries
        /// by index.
        /// </summary>
        private readonly List<AppSetting> _savedSettings = new List<AppSetting>();
        private readonly Mock<IStatisticService> _statistic;

        /// <summary>
        /// xUnit creates a new instance per test, so these bindings are redone before each test and
        /// replace those left by the previous one.
        /// </summary>
        public SystemReportTests()
        {
            // One feature named "Vollversion" with flag true, which the report is expected to
            // render as "<td>Vollversion</td><td>True</td>".
            Bind<ILicensingService>().Setup(s => s.GetAllFeatureData()).Returns(new List<FeatureData>
            {
                new FeatureData(new DateTime(2026, 1, 1), new DateTime(2027, 3, 31), "Vollversion", true, Guid.NewGuid(), "KEY")
            });
            Bind<IDatabaseSizeService>();
            Bind<ITaskService>();
            Bind<IAssemblyService>();
            Bind<IUserLoginService>();
            Bind<IGroupLoginService>();
            Bind<ILookupRuleService>();
            Bind<IDoctypeService>();
            Bind<IProfileService>().Setup(s => s.GetDefaultProfile()).Returns(new Profile { Name = "Eingangsrechnungen" });
            Bind<IDuplicateRecordService>();
            Bind<IAppSettingsService>().Setup(s => s.InsertOrUpdate(It.IsAny<AppSetting>())).Callback<AppSetting>(_savedSettings.Add);
            _statistic = Bind<IStatisticService>();
            var clients = Bind<IClientService>();
            // Client "M1" gets id 7, the client id used by the supplier lookups below.
            clients.Setup(s => s.GetByExternalNumber("M1")).Returns(new Client { Id = 7 });
            var suppliers = Bind<ISupplierService>();
            suppliers.Setup(s => s.GetSupplier("A-100", 7, AddressType.Sender)).Returns(new Supplier { Id = 100 });
            // A-200 belongs to sender group 9; in the ranking test, the rules row for sender "9"
            // supplies its 4 rules.
            suppliers.Setup(s => s.GetSupplier("A-200", 7, AddressType.Sender)).Returns(new Supplier { Id = 200, ParentSendergroupId = 9 });
            suppliers.Setup(s => s.GetSupplier("A-300", 7, AddressType.Sender)).Returns(new Supplier { Id = 300 });
            // Only A-100 has a quote set; the other senders get the provider's default.
            _statistic.Setup(s => s.GetDarkProcessingQuoteForSupplier(100)).Returns(75m);
        }

        /// <summary>
        /// Rebind replaces any earlier binding for T, so the latest Bind call for a service wins.
        /// The mock is returned for further setups.
        /// </summary>
        private static Mock<T> Bind<T>() where T : class
        {
            var mock = new Mock<T> { DefaultValueProvider = new EmptyAnswers() };
            IoC_Kernel.Kernel.Instance.Rebind<T>().ToConstant(mock.Object);
            return mock;
        }

        /// <summary>
        /// Reports of the profile "Eingangsrechnungen" in the temp Reports folder, sorted by file
        /// name for a fixed order.
        /// </summary>
        private static string[] Reports() => Directory.GetFiles(CaptureThisPathHelper.GetFullTempDirPath("Reports"), "Report_Eingangsrechnungen_*.html").OrderBy(f => f).ToArray();

        private static void DeleteReports()
        {
            foreach (var file in Reports()) File.Delete(file);
        }

        /// <summary>
        /// Column types come from the first row's values, so rows must not be empty and the first
        /// row must not hold DBNull. Here A-100's 4 makes LetzteXTage an int column, which then
        /// accepts DBNull in later rows.
        /// </summary>
        private static DataTable Table(string[] columns, params object[][] rows)
        {
            var table = new DataTable();
            for (int i = 0; i < columns.Length; i++) table.Columns.Add(columns[i], rows[0][i].GetType());
            foreach (var row in rows) table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// The totals are 30 + 10 + 60 + 0 = 100, so each sender's count is also its percentage
        /// share.
        /// </summary>
        private static DataTable TopSenders() => Table(new[] { "Mandant", "Absender", "Gesamtanzahl", "LetzteXTage" },
            new object[] { "M1", "A-100", 30, 4 },
            new object[] { "M1", "A-200", 10, DBNull.Value },
            new object[] { "M1", "A-300", 60, 12 },
            new object[] { "M1", "A-400", 0, 0 });

        /// <summary>
        /// A-100 has 3 + 5 = 8 rules over two training areas.
        /// </summary>
        private static DataTable TrainedRules() => Table(new[] { "Mandant", "Absender", "Regeln", "Trainingsbereich" },
            new object[] { "M1", "A-100", 3, "Felder" },
            new object[] { "M1", "A-100", 5, "Tabellen" },
            new object[] { "M2", "9", 4, "Felder" });

        [Fact]
        public void TheReportHoldsTheChosenSectionsAndIsSavedToItsFileAndTheAppSettings()
        {
            // Only the top-sender statistic is set up, for the arguments false and 30.
            _statistic.Setup(s => s.GetTopSendersPerClient(false, 30)).Returns(TopSenders());
            var fileName = Path.Combine(Path.GetTempPath(), "systemreport-" + Guid.NewGuid().ToString("N") + ".html");
            // With every analysis switch off, the report is still expected to hold system data,
            // licence status and top senders, but no user groups section.
            var config = new HtmlSystemReportConfig
            {
                FileName = fileName, AnalyzeDatabase = false, AnalyzeProcessAndServices = false, AnalyzeTasks = false, AnalyzeModules = false,
                AnalyzeUsers = false, AnalyzeLookupRules = false, AnalyzeDoctypesFieldsAndTables = false, AnalyzeProfile = false,
                AnalyzeTrainingRules = false, AnalyzeMasterdata = false, AnalyzeMovementdata = false, AnalyzeDuplicateCheck = false
            };

            var html = new HtmlSystemReportFactory().Create(config);

            Assert.Contains("<div class=\"hbar\">Systemdaten</div>", html);
            Assert.Contains("<td>" + Environment.MachineName + "</td>", html);
            Assert.Contains("<div class=\"hbar\">Lizenzstatus</div>", html);
            Assert.Contains("<td>Vollversion</td><td>True</td>", html);
            Assert.Contains("<div class=\"hbar\">Top-Absender</div>", html);
            Assert.Contains(".htmlreport .hbar{", html);
            Assert.DoesNotContain("Benutzergruppen", html);
            // The same text is expected in the file and in the single app setting saved under
            // "_HtmlSystemReport_".
            Assert.Equal(html, File.ReadAllText(fileName));
            Assert.Equal("_HtmlSystemReport_", _savedSettings.Single().Key);
            Assert.Equal(html, _savedSettings.Single().Value);
            File.Delete(fileName);
        }

        [Fact]
        public void TheAutomaticRefreshWritesTheFullReportOncePerDayUnlessForced()
        {
            // Old reports are deleted first, so Reports() sees only the files this run writes.
            DeleteReports();
            var refresh = new AutomaticReportRefresh();

            // The first run writes and returns true, a second run on the same day returns null,
            // and a forced run writes again. This leaves two saved settings, the second being the
            // forced report in the newest file.
            Assert.True(refresh.Run().Result);
            Assert.Null(refresh.Run().Result);
            Assert.True(refresh.Run(force: true).Result);

            Assert.Equal(_savedSettings[1].Value, File.ReadAllText(Reports().Last()));
            Assert.Equal(2, _savedSettings.Count);
            Assert.Contains("<div class=\"hbar\">Duplikatseinstellungen</div>", _savedSettings[1].Value);
            DeleteReports();
        }

        [Fact]
        public void TheAdminTabShowsTheSavedReportAndCreatesANewOne()
        {
            var settings = new AppSettings();
            settings.AppSettingsList.Add(new AppSetting("_HtmlSystemReport_", "<html><body>Letzter Report</body></html>"));
            // Rebinding the settings service replaces the constructor's mock, so the
            // _savedSettings callback does not apply in this test.
            Bind<IAppSettingsService>().Setup(s => s.GetSettings()).Returns(settings);
            IoC_Kernel.Kernel.Instance.Rebind<ITranslationService>().To<TranslationService>();
            var session = new Mock<ILearningToolSession>();
            IoC_Kernel.Kernel.Instance.Rebind<ILearningToolSession>().ToConstant(session.Object);

            using (var form = new System.Windows.Forms.Form())
            {
                var tab = new SystemReportAdminUserControl();
                tab.Initialize(new Profile { Name = "Eingangsrechnungen" });
                form.Controls.Add(tab);
                form.Show();
                Assert.Equal("<html><body>Letzter Report</body></html>", tab.Html);

                ((DevExpress.XtraEditors.SimpleButton)tab.Controls.Find("createReportButton", true).Single()).PerformClick();

                Assert.Contains("<div class=\"hbar\">Lizenzstatus</div>", tab.Html);
                // After the click, the tab holds a new report, and the session was asked to show a
                // message starting with "Report in ".
                session.Verify(s => s.ShowMessage(It.Is<string>(m => m.StartsWith("Report in ")), false, false));
            }
            DeleteReports();
        }

        [Fact]
        public void TopSendersAreRankedByDocumentsWithTheirSharesRulesAndQuote()
        {
            _statistic.Setup(s => s.GetNumberOfTotalTrainedRules(It.IsAny<List<int>>())).Returns(TrainedRules());

            // Trace: A-400, with 0 documents, is dropped. A-300 (60), A-100 (30) and A-200 (10)
            // rank 1 to 3, with shares 60, 30, 10 and running totals 60, 90, 100. A-200's DBNull
            // for recent days comes out as 0.
            DataTable result = new TopSenderAnalyser().Analyze(false, TopSenders());

            var rows = result.Rows.Cast<DataRow>().ToList();
            // A sender without documents is left out; the others are ranked by their documents.
            Assert.Equal(new[] { "A-300", "A-100", "A-200" }, rows.Select(r => (string)r["Absender"]));
            Assert.Equal(new[] { 1, 2, 3 }, rows.Select(r => (int)r["Position"]));
            Assert.Equal(new[] { 60m, 30m, 10m }, rows.Select(r => (decimal)r["AnteilAnGesamtmenge"]));
            Assert.Equal(new[] { 60m, 90m, 100m }, rows.Select(r => (decimal)r["AnteilAnGesamtmengeAufsummiert"]));
            // The rules of a sender are summed over its training areas; a sender-group member gets its group's rules.
            Assert.Equal(new[] { 0, 8, 4 }, rows.Select(r => (int)r["TrainierteRegeln"]));
            Assert.Equal(75m, (decimal)rows[1]["VolldurchlaufsQuote"]);
            Assert.Equal(new[] { 12, 4, 0 }, rows.Select(r => (int)r["DokumenteDerLetztenXTage"]));
        }

        [Fact]
        public void TopSendersFromTheSupplierListAreRankedByTheirMonitoredAndExportedDocuments()
        {
            // Mock.Get recovers the mocks bound in the constructor so more setups can be added to
            // them.
            Mock.Get(IoC_Kernel.Kernel.Instance.Get<IClientService>()).Setup(s => s.Get(7)).Returns(new Client { Id = 7, ExternalNumber = "M1" });
            Mock.Get(IoC_Kernel.Kernel.Instance.Get<ISupplierService>()).Setup(s => s.GetSuppliers(true, true)).Returns(new List<Supplier>
            {
                new Supplier { Id = 100, ClientId = 7, CustomerSupplierNumber = "A-100" },
                new Supplier { Id = 300, ClientId = 7, CustomerSupplierNumber = "A-300" }
            });
            // A-100 has 5 ready + 20 in history = 25. A-300 has 75 ready and a default history of
            // 0, so 75. The total is 100, so the shares equal the counts.
            _statistic.Setup(s => s.GetDocumentsForSupplierByState(7, 100, valreza.Workflow.Core.DocumentStatus.Ready)).Returns(5);
            _statistic.Setup(s => s.GetFileCountHistory(7, "A-100")).Returns(20);
            _statistic.Setup(s => s.GetDocumentsForSupplierByState(7, 300, valreza.Workflow.Core.DocumentStatus.Ready)).Returns(75);

            var rows = new TopSenderAnalyser().Analyze(false).Rows.Cast<DataRow>().ToList();

            Assert.Equal(new[] { "A-300", "A-100" }, rows.Select(r => (string)r["Absender"]));
            Assert.Equal(new[] { 75, 25 }, rows.Select(r => (int)r["Dokumente"]));
            Assert.Equal(new[] { 75m, 25m }, rows.Select(r => (decimal)r["AnteilAnGesamtmenge"]));
        }
    }
}
