/*
 * Tests the version updater as the kernel resolves it. ResolveUpdater resets the shared kernel and
 * registers the repository, service and version-updater modules. It points the connection factory
 * at a loopback port with a short timeout and can swap in a mocked version service that reports a
 * fixed database version. The update tests drive DatabaseVersionUpdater against that connection
 * and reach its non-public step selection by reflection to check which steps are chosen and in
 * what order. Two further tests run single pieces directly: the 5.00.07 update against mocked
 * services, and the configuration Manager against files written under the base directory, which
 * are deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Version;
using valreza.Learning.VersionManagement;
using valreza.VersionUpdater.ExecutableConfiguration;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates._5._00._07;
using Xunit;

namespace valreza.VersionUpdater.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, which matters here because each test
    /// resets or rebinds the process-wide kernel.
    /// </summary>
    [Collection("Kernel")]
    public class VersionUpdaterTests
    {
        /// <summary>
        /// Points at port 1 on the loopback address with a two-second connect timeout, so opening
        /// this connection fails quickly with a SqlException, as the tests expect.
        /// </summary>
        private const string ClosedSqlServer = "Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2";

        /// <summary>
        /// The kernel as the supervisor (071) sets it up; the database's version table is the given
        /// version when one is given, else it is read from the SQL Server at a closed port.
        /// </summary>
        private static IVersionUpdater ResolveUpdater(string databaseVersion = null)
        {
            // Module search is turned off before the reset, so the rebuilt kernel is filled by the
            // explicit Register calls that follow.
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new VersionUpdaterModule());
            Kernel.Instance.Get<valreza.Data.IDBConnectionFactory>().Setup(ClosedSqlServer);
            // With a given version, the mocked version service reports it for CaptureThis.Core, so
            // the updater learns the database version without asking the server.
            if (databaseVersion != null)
            {
                var versionTable = new Mock<IVersionService>();
                versionTable.Setup(x => x.ActualVersion).Returns(new VersionEntry(databaseVersion, "", "", "CaptureThis.Core"));
                Kernel.Instance.Rebind<IVersionService>().ToConstant(versionTable.Object);
            }
            return Kernel.Instance.Get<IVersionUpdater>();
        }

        [Fact]
        public void TheUpdateRunTakesTheStepsAboveTheDatabaseVersionInVersionAndIndexOrderUpToTheSqlServer()
        {
            var updater = ResolveUpdater();
            Assert.IsType<DatabaseVersionUpdater>(updater);
            // The database's version is read from the SQL Server, which is not here.
            using (var connection = new SqlConnection(ClosedSqlServer))
                Assert.IsType<SqlException>(Assert.Throws<OperationCanceledException>(() => updater.Update(Kernel.Instance.Get<IServiceFactory>(), connection)).InnerException);

            // A 4.11 database: the steps are made and the connection is opened for them.
            updater = ResolveUpdater("4.11.0.0");
            Assert.Equal(new Version(5, 0, 13, 0), updater.GetAssemblyVersion());
            using (var connection = new SqlConnection(ClosedSqlServer))
                Assert.Throws<SqlException>(() => updater.Update(Kernel.Instance.Get<IServiceFactory>(), connection));

            // The steps that run then: above the database, up to the program, by version and index.
            var choose = typeof(DatabaseVersionUpdater).GetMethod("GetRelevantUpdater", BindingFlags.Instance | BindingFlags.NonPublic);
            // The arguments are the database version, the program version, the product name and a
            // flag for repeating steps still in development.
            var steps = ((ICollection<IVersionUpdateStep>)choose.Invoke(updater, new object[] { new Version(4, 11, 0, 0), updater.GetAssemblyVersion(), "CaptureThis.Core", false })).ToList();
            Assert.NotEmpty(steps);
            Assert.All(steps, step => Assert.True(step.Version > new Version(4, 11, 0, 0) && step.Version <= new Version(5, 0, 13, 0), step.Version.ToString()));
            // Comparing the sequences of step types checks the version-then-index order without
            // relying on how steps compare for equality.
            Assert.Equal(steps.OrderBy(x => x.Version).ThenBy(x => x.Index).Select(x => x.GetType()), steps.Select(x => x.GetType()));
            Assert.Equal(new Version(4, 11, 1, 0), steps.First().Version);
            Assert.Equal(new Version(5, 0, 13, 0), steps.Last().Version);

            // Steps in development run again on a database of their version only when asked.
            var again = ((ICollection<IVersionUpdateStep>)choose.Invoke(updater, new object[] { new Version(5, 0, 13, 0), updater.GetAssemblyVersion(), "CaptureThis.Core", true })).ToList();
            Assert.NotEmpty(again);
            Assert.All(again, step => Assert.True(step.InDevelopment));
            Assert.Empty((ICollection<IVersionUpdateStep>)choose.Invoke(updater, new object[] { new Version(5, 0, 13, 0), updater.GetAssemblyVersion(), "CaptureThis.Core", false }));
        }

        [Fact]
        public void TheRunRefusesADatabaseTooOldOrNewerThanTheProgramBeforeItsConnection()
        {
            foreach (var version in new[] { "4.10.0.0", "5.1.0.0" })
            {
                var updater = ResolveUpdater(version);
                using (var connection = new SqlConnection(ClosedSqlServer))
                {
                    // ThrowsAny is used because only the refusal of the old database is pinned to
                    // a type.
                    var refusal = Assert.ThrowsAny<Exception>(() => updater.Update(Kernel.Instance.Get<IServiceFactory>(), connection));
                    // Below 4.10.18 the database must first be brought to 4.10.18; a newer one is
                    // refused with a translated message (the translations are on the SQL Server).
                    if (version == "4.10.0.0")
                        Assert.Contains("4.10.18", Assert.IsType<InvalidOperationException>(refusal).Message);
                    // The connection is still closed, so the refusal happened before any attempt
                    // to open it.
                    Assert.Equal(ConnectionState.Closed, connection.State);
                }
            }
        }

        [Fact]
        public void TheCompanyStepGoesOnWhenARuleIsSavedWithItsCheckValueCut()
        {
            var oldField = new Field { Id = 3, InternalName = "ExternalClientNumber" };
            var companyField = new Field { Id = 4, InternalName = "CompanyOrganizationvalreZa3" };
            var fields = new Mock<IFieldService>();
            // Returns the field whose internal name matches, or null for any other name.
            fields.Setup(x => x.GetFieldByInternalName(It.IsAny<string>())).Returns((string name) => new[] { oldField, companyField }.FirstOrDefault(f => f.InternalName == name));
            // Before the update, the lookup table lists only the old field.
            var table = new LookupTable { Fields = { FieldForLookup.Convert(oldField) } };
            var tables = new Mock<ILookupTableService>();
            tables.Setup(x => x.GetLookupTables()).Returns(new List<LookupTable> { table });
            var rule = new LookupRule();
            rule.RuleConditions.Add(new RuleCondition { FieldId = oldField.Id, CheckValue = new string('x', 3000) });
            var rules = new Mock<ILookupRuleService>();
            rules.Setup(x => x.GetAllRules()).Returns(new List<LookupRule> { rule });
            // The first save fails on the over-long check value; the second, with it cut to 2048 characters, goes through.
            rules.SetupSequence(x => x.UpdateRule(rule)).Throws(new InvalidOperationException("String or binary data would be truncated.")).Pass();
            var profiles = new Mock<IProfileService>();
            profiles.Setup(x => x.GetDefaultProfile()).Returns(new Profile { Id = 1 });
            var services = new Mock<IServiceFactory>();
            services.Setup(x => x.Get<IFieldService>()).Returns(fields.Object);
            services.Setup(x => x.Get<ILookupTableService>()).Returns(tables.Object);
            services.Setup(x => x.Get<ILookupRuleService>()).Returns(rules.Object);
            services.Setup(x => x.Get<IProfileService>()).Returns(profiles.Object);

            // The step is expected to succeed with the rule saved on the second attempt.
            Assert.True(new UpdateV_5_00_07().ExecuteUpdate(services.Object).Success);

            var condition = rule.RuleConditions.Single();
            // The condition has moved from the old field's id 3 to the company field's id 4.
            Assert.Equal(companyField.Id, condition.FieldId);
            Assert.Equal(2048, condition.CheckValue.Length);
            // The tables are then cleared of the old field.
            Assert.Equal(new[] { "CompanyOrganizationvalreZa3" }, table.Fields.Select(f => f.InternalNameOfField));
        }

        [Fact]
        public void TheProgramsConfigurationsAreSplitIntoSectionFilesAndUnpackedFromTheirZips()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            var server = Path.Combine(root, "Server");
            var client = Path.Combine(root, "Client");
            Directory.CreateDirectory(server);
            Directory.CreateDirectory(client);
            try
            {
                var ocrConfig = Path.Combine(server, "valreza.Workflow.Services.Station.Ocr.exe.config");
                // The main configuration holds a connectionStrings section and an appSettings
                // section that carries its own file attribute. Both sections are to be moved out
                // into separate files.
                File.WriteAllText(ocrConfig, "<configuration><connectionStrings><add name=\"LearningDB\" connectionString=\"Data Source=db\" /></connectionStrings>"
                                             + "<appSettings file=\"Ocr.user.config\"><add key=\"Station\" value=\"Ocr\" /></appSettings></configuration>");
                // The zip holds one entry under Settings, which UpdateConfigFiles is expected to
                // unpack beside it.
                using (var zip = ZipFile.Open(Path.Combine(client, "LearningTool.exe.config.zip"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("Settings/LearningTool.Layout.config").Open()))
                    writer.Write("<layout />");

                var log = new List<string>();
                // Every message the manager reports goes into log, which must stay empty for the
                // run to count as clean.
                var manager = new Manager(message => log.Add(message));
                manager.SplitConfigFiles();
                manager.UpdateConfigFiles();

                var main = File.ReadAllText(ocrConfig);
                // After the split, the main file refers to each section's new file through
                // configSource.
                Assert.Contains("<connectionStrings configSource=\"valreza.Workflow.Services.Station.Ocr.exe.DatabaseConnections.config\" />", main);
                Assert.Contains("<appSettings configSource=\"valreza.Workflow.Services.Station.Ocr.exe.AppSettings.config\" />", main);
                Assert.Contains("Data Source=db", File.ReadAllText(Path.Combine(server, "valreza.Workflow.Services.Station.Ocr.exe.DatabaseConnections.config")));
                // The section's own attributes go with it into its file.
                Assert.Contains("<appSettings file=\"Ocr.user.config\">", File.ReadAllText(Path.Combine(server, "valreza.Workflow.Services.Station.Ocr.exe.AppSettings.config")));
                // Exactly one backup of the original configuration is written.
                Assert.Single(Directory.GetFiles(server, "*.bak"));
                Assert.Equal("<layout />", File.ReadAllText(Path.Combine(client, "Settings", "LearningTool.Layout.config")));

                // A second run finds everything split already and changes nothing; an unpacked file
                // is written again only when it differs from the zip.
                manager.SplitConfigFiles();
                // A second split writes no further backup.
                Assert.Single(Directory.GetFiles(server, "*.bak"));
                var unpacked = Path.Combine(client, "Settings", "LearningTool.Layout.config");
                var written = new DateTime(2020, 1, 1);
                // A fixed past write time makes any rewrite visible. An unchanged write time after
                // the update shows that a file equal to the zip entry is left alone.
                File.SetLastWriteTime(unpacked, written);
                manager.UpdateConfigFiles();
                Assert.Equal(written, File.GetLastWriteTime(unpacked));
                File.WriteAllText(unpacked, "<changed />");
                manager.UpdateConfigFiles();
                // A file that differs from the zip entry is overwritten with the entry's content
                // again.
                Assert.Equal("<layout />", File.ReadAllText(unpacked));
                Assert.Empty(log);
            }
            finally
            {
                // Both folders are removed with their contents, even when an assertion has failed.
                Directory.Delete(server, true);
                Directory.Delete(client, true);
            }
        }
    }
}
