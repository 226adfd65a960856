/*
 * Tests for the learning layer that wire the static IoC kernel the way the programs do.
 * RegisterModules registers three modules and points the connection factory at a loopback address
 * with no server, so any service call that reaches SQL Server ends in a SqlException. Tests then
 * swap single services for Moq mocks with Rebind, feed file loading through a folder-backed
 * archive, and run LearningDBAdapter against temporary SQL CE files. The remaining tests check
 * helpers that need no kernel. The kernel is shared static state, so tests that use it must call
 * RegisterModules or Reset before binding their own services.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.AF.Data.Tests;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.HealthMonitor;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Learning.FileManagement;
using valreza.Learning.MainManagement;
using valreza.Learning.VersionManagement;
using valreza.Recognition.Learning;
using valreza.Translation.Service;
using Xunit;
using DomainFile = valreza.Learning.Domain.Entities.Files.File;

namespace valreza.Learning.Tests
{
    /// <summary>
    /// Tests in the same named xUnit collection never run in parallel, which keeps the shared
    /// Kernel.Instance from being changed by two tests at once.
    /// </summary>
    [Collection("Kernel")]
    public class LearningSystemTests
    {
        /// <summary>
        /// Port 1 on loopback with a 2-second connect timeout makes connection attempts fail
        /// quickly with a SqlException instead of hanging.
        /// </summary>
        private const string ClosedSqlServer = "Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2";

        /// <summary>
        /// The kernel as the programs set it up: the three modules and the database connection.
        /// </summary>
        private static void RegisterModules()
        {
            // Module search is switched off before Reset, so only the three modules registered
            // below supply bindings.
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new LearningModule());
            // The connection factory is resolved from the kernel, so this setup has to come after
            // the modules are registered.
            Kernel.Instance.Get<IDBConnectionFactory>().Setup(ClosedSqlServer);
        }

        /// <summary>
        /// Walks down the InnerException chain until it finds a SqlException. If the job throws
        /// nothing, or nothing in the chain is a SqlException, the loop ends at null and IsType
        /// fails. A SqlException wrapped in an activation or invocation exception still passes.
        /// </summary>
        private static void AssertStopsAtTheDatabase(Action job)
        {
            var exception = Record.Exception(job);
            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;
            Assert.IsType<SqlException>(exception);
        }

        [Fact]
        public void ModulesBindTheServicesOf030AndTheirJobsStopAtTheDatabase()
        {
            RegisterModules();

            // These checks confirm the modules bind the interfaces to the concrete classes, while
            // the calls below show each service reaches the database.
            Assert.IsType<LicensingService>(Kernel.Instance.Get<ILicensingService>());
            Assert.IsType<HealthMonitorService>(Kernel.Instance.Get<IHealthMonitorService>());
            Assert.IsType<FileCommunicationV2>(Kernel.Instance.Get<IFileCommunication>());
            AssertStopsAtTheDatabase(() => Kernel.Instance.Get<IReleaseService>().GetLastRelease());
            AssertStopsAtTheDatabase(() => Kernel.Instance.Get<ILicensingService>().CheckLicense(true));
            AssertStopsAtTheDatabase(() => Kernel.Instance.Get<IHealthMonitorService>().CheckHealth(new HealthMonitorSettings()));
        }

        [Fact]
        public void MainManagerChecksTheDatabaseVersionBeforeItWarmsTheCache()
        {
            RegisterModules();
            // The version updater is bound to a mock after registration, yet resolving
            // IMainManager alone must still reach the database. Its construction therefore does
            // database work of its own.
            var versionUpdater = new Mock<IVersionUpdater>();
            Kernel.Instance.Bind<IVersionUpdater>().ToConstant(versionUpdater.Object);

            AssertStopsAtTheDatabase(() => Kernel.Instance.Get<IMainManager>());
        }

        /// <summary>
        /// An IArchiveConnection backed by a local folder. It copies every file in Folder into the
        /// destination path and lists the short names. It records which OCR type was requested,
        /// rewrites BatchId as a path under Folder, and marks the batch Ok. HandleException ignores
        /// errors and leaves stopLoading unchanged.
        /// </summary>
        private class FolderArchive : IArchiveConnection
        {
            public string Folder;
            public OcrType OcrType;

            public void GetBatch(ArchiveSettings settings)
            {
                // The requested OCR type is stored so the test can check which entry of the
                // learning file decided it.
                OcrType = settings.OcrType;
                foreach (var file in Directory.GetFiles(Folder))
                {
                    // Copying with overwrite set lets a file that is already at the destination be
                    // replaced rather than throwing.
                    File.Copy(file, Path.Combine(settings.DestinationPath, Path.GetFileName(file)), true);
                    settings.ShortFileNames.Add(Path.GetFileName(file));
                }
                settings.BatchId = Path.Combine(Folder, settings.BatchId);
                settings.FileStatusInArchive = FileStatusInArchive.Ok;
            }

            public void HandleException(Exception ex, ref bool stopLoading)
            {
            }
        }

        [Fact]
        public void FileCommunicationLoadsTheArchivedFilesIntoTheCacheAndStoresTheirStatus()
        {
            RegisterModules();
            // Rebind is needed because the modules have already bound these interfaces. The mocks
            // keep translation and file persistence away from the database.
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(new Mock<ITranslationService>().Object);
            var fileService = new Mock<IFileService>();
            Kernel.Instance.Rebind<IFileService>().ToConstant(fileService.Object);
            var archive = new FolderArchive { Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) };
            Directory.CreateDirectory(archive.Folder);
            File.WriteAllText(Path.Combine(archive.Folder, "invoice.tif"), "image");
            var profile = new Profile { Name = "Default" };
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.NORMALIZE_PDF, false);
            var archiveId = "A-" + Guid.NewGuid().ToString("N");
            // Filename carries the archive id, and Revision 2 becomes its own folder level in the
            // cache path checked below: cache, then the archive id, then "2", then invoice.tif.
            var document = new DomainFile { Filename = archiveId, Originalfilename = "invoice.tif", OcrType = OcrType.Abbyy, Revision = 2 };
            // A first entry without OCR leaves the type to the later one, not to the profile's plug-in.
            var learningFile = new LearningFile { ArchiveId = archiveId, Files = new List<DomainFile> { new DomainFile { OcrType = OcrType.None }, document } };

            var container = Kernel.Instance.Get<IFileCommunication>().RequestLearningFiles(profile, new List<LearningFile> { learningFile }, archive, out var result);

            // Assert.Same requires the container to hold the very LearningFile instance passed in,
            // not a copy.
            Assert.Same(learningFile, Assert.Single(container.Files));
            Assert.Equal(OcrType.Abbyy, archive.OcrType);
            string cached = Path.Combine(CaptureThis.Common.CaptureThisPathHelper.GetFileCacheDirectoryForProcess(), archiveId, "2", "invoice.tif");
            Assert.Equal("image", File.ReadAllText(cached));
            Assert.Equal(FileStatusInArchive.Ok, document.FileStatusInArchive);
            // The mock must have received InsertOrUpdate with this document, which shows the
            // archive status was written back through the file service.
            fileService.Verify(s => s.InsertOrUpdate(document));
        }

        [Fact]
        public void FileCommunicationLoadsAFileMissingFromTheCacheWhenAnotherOneIsCached()
        {
            RegisterModules();
            Kernel.Instance.Rebind<ITranslationService>().ToConstant(new Mock<ITranslationService>().Object);
            Kernel.Instance.Rebind<IFileService>().ToConstant(new Mock<IFileService>().Object);
            var archive = new FolderArchive { Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) };
            Directory.CreateDirectory(archive.Folder);
            File.WriteAllText(Path.Combine(archive.Folder, "invoice.tif"), "image");
            File.WriteAllText(Path.Combine(archive.Folder, "note.tif"), "note");
            var profile = new Profile { Name = "Default" };
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.NORMALIZE_PDF, false);
            var archiveId = "A-" + Guid.NewGuid().ToString("N");
            // The cache folder for revision 2 already exists with only invoice.tif in it. note.tif
            // exists only in the archive, so the test requires the missing file to be loaded even
            // though the folder is there.
            string cache = Path.Combine(CaptureThis.Common.CaptureThisPathHelper.GetFileCacheDirectoryForProcess(), archiveId, "2");
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(cache, "invoice.tif"), "image");
            var files = new List<DomainFile>();
            foreach (var name in new[] { "invoice.tif", "note.tif" })
                files.Add(new DomainFile { Filename = archiveId, Originalfilename = name, OcrType = OcrType.Nuance, Revision = 2 });

            Kernel.Instance.Get<IFileCommunication>().RequestLearningFiles(profile, new List<LearningFile> { new LearningFile { ArchiveId = archiveId, Files = files } }, archive, out _);

            Assert.Equal("note", File.ReadAllText(Path.Combine(cache, "note.tif")));
        }

        [Fact]
        public void LearningFieldMatchesTheStoredEntryOfItsDocumentType()
        {
            // Columns added without a type are string columns, so every value below, including Id
            // and Counter, is stored as text.
            var table = new System.Data.DataTable();
            foreach (var column in new[] { "Id", "Keywordvalue", "Identifier", "Region", "Fieldregion", "Regex", "Counter" })
                table.Columns.Add(column);
            // The regions are stored as Rectangle.ToString text. The stored row has the same
            // keyword, identifier, regions and regex as the call below.
            table.Rows.Add("7", "Tel.", "Muster", new System.Drawing.Rectangle(1, 1, 50, 10).ToString(), new System.Drawing.Rectangle(60, 1, 80, 10).ToString(), "\\d+", "3");

            // Although "4" is passed as the first argument, the test expects the Id "7" of the
            // matching stored row.
            var field = LearningFieldInternal.GetField("4", "0711", new System.Drawing.Rectangle(60, 1, 80, 10), "Tel.", 1, new System.Drawing.Rectangle(1, 1, 50, 10),
                "Muster", valreza.AF.Common.Recognition.Alignment.Right, "TelNo", table);

            Assert.Equal("7", field.Id);
        }

        [Fact]
        public void ValueListLinkSurvivesAnUnknownListNameAndRemovingTheListDeletesIt()
        {
            // Each test creates its own SQL CE file with a random name in the temp folder, holding
            // only the tables that the adapter calls touch.
            var database = new SqlCeDBConnection();
            database.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                foreach (var sql in new[] { "CREATE TABLE cado_Fields (Id INT, Fieldname NVARCHAR(100))", "INSERT INTO cado_Fields VALUES (4, 'Telefon')",
                    "CREATE TABLE cado_ValueLists (Id INT, Filename NVARCHAR(100))", "INSERT INTO cado_ValueLists VALUES (9, 'Orte')",
                    "CREATE TABLE cado_FieldValueLists (FieldId INT, ListId INT)", "INSERT INTO cado_FieldValueLists VALUES (4, 9)" })
                    using (var command = sql.GetCommand(connection))
                        command.ExecuteNonQuery();

                // "Unbekannt" names no row in cado_ValueLists, and the existing link from field 4
                // to list 9 must still be there afterwards.
                LearningDBAdapter.AddFieldListRelation("Unbekannt", "Telefon", connection.Connection);
                Assert.Equal(9, LearningDBAdapter.GetAssignedListId(4, connection.Connection));

                LearningDBAdapter.RemoveValueList("Orte", connection.Connection);
                // -1 is the value the test expects when no list has the given name, which shows
                // that removing "Orte" deleted its row.
                Assert.Equal(-1, LearningDBAdapter.GetValueListId("Orte", connection.Connection));
            }
        }

        /// <summary>
        /// A master-data source that the data-source mapping file (DataSourceName.mapping in the program's working
        /// folder) names is read from the CSV file of its mapped name, as the CSV sync reads it, and keeps its own name.
        /// </summary>
        [Fact]
        public void CsvSourceIsReadFromTheFileThatTheMappingFileNamesForIt()
        {
            RegisterModules();
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The mapping uses semicolons under the header Context;InputValue;OutputValue. Its
            // single row maps the source KOSTENSTELLEN to the CSV name Kostenstellen_Werk2.
            File.WriteAllText(Path.Combine(folder, "DataSourceName.mapping"), "Context;InputValue;OutputValue\r\nDataSourceName;KOSTENSTELLEN;Kostenstellen_Werk2\r\n");
            File.WriteAllText(Path.Combine(folder, "Kostenstellen_Werk2.csv"), "Kostenstelle;Beschriftung\r\n4711;Vertrieb\r\n");
            var profile = new Profile();
            // The prefix ends with the directory separator, so the mapped CSV name is looked up
            // inside the test folder.
            profile.CustomSettings[ProfileCustomSettingConstants.MasterDataSync_FilePrefix] = folder + Path.DirectorySeparatorChar;
            // The mapping file is read from the working folder, so the test switches to the test
            // folder and restores the old one in finally for later tests.
            var workingFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                var table = new RemoteCsvRepositoryFactory().CreateRemoteObjectRepository(profile).GetData("KOSTENSTELLEN", "", DateTime.MinValue, true);

                // The table keeps the requested source name, not the mapped file name, while its
                // rows come from the mapped CSV.
                Assert.Equal("KOSTENSTELLEN", table.TableName);
                Assert.Equal("Vertrieb", table.Rows[0]["Beschriftung"]);
            }
            finally
            {
                Environment.CurrentDirectory = workingFolder;
            }
        }

        [Fact]
        public void EventManagerTellsTheTrainingFlowWithoutDelay()
        {
            // The handler sets a local variable that is checked straight after the call without
            // waiting. That works only because the event is raised synchronously.
            var eventManager = new EventManager();
            TrainingDocumentFlowEventArgs raised = null;
            eventManager.TrainingDocumentFlowCompleted += (sender, e) => raised = e;
            var documentId = Guid.NewGuid();

            // Of the two numbers, only 40 is checked; it has to come back as NextStep.
            eventManager.OnTrainingDocumentFlowCompleted(documentId, 3, 40);

            Assert.Equal(documentId, raised.DocumentId);
            Assert.Equal(40, raised.NextStep);
            Assert.False(raised.IsDelayed);
        }

        [Fact]
        public void KeywordRulesStoreTheNamesOfTheirFieldTypeAndAlignment()
        {
            var database = new SqlCeDBConnection();
            database.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                foreach (var sql in new[] { "CREATE TABLE cado_Fields (Id INT, Fieldname NVARCHAR(100))", "INSERT INTO cado_Fields VALUES (4, 'Telefon')",
                    "CREATE TABLE cado_Fieldtable (Id INTEGER PRIMARY KEY AUTOINCREMENT, Type NVARCHAR(50), Regex NVARCHAR(100), Region NVARCHAR(100), Fieldregion NVARCHAR(100), Keywordvalue NVARCHAR(100), "
                    + "Identifier NVARCHAR(100), Counter INT, Alignment NVARCHAR(50), Startposition INT, FieldId INT, OnLineCounter INT, CustomValidator NVARCHAR(100), Page INT)" })
                    using (var command = sql.GetCommand(connection))
                        command.ExecuteNonQuery();

                // The field type and alignment are passed as enum values. The query below requires
                // their names, "TelNo" and "Bottom", to be stored as text rather than as numbers.
                LearningDBAdapter.CreateNewKeyword("Telefon", "Tel.", valreza.AF.Common.Recognition.FieldType.TelNo, new System.Drawing.Rectangle(1, 1, 5, 5), new System.Drawing.Rectangle(9, 1, 40, 5),
                    "", valreza.AF.Common.Recognition.Alignment.Bottom, "", 0, 1, connection.Connection);

                using (var command = "SELECT Type, Alignment FROM cado_Fieldtable".GetCommand(connection))
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("TelNo", reader.GetString(0));
                    Assert.Equal("Bottom", reader.GetString(1));
                }
            }
        }

        [Fact]
        public void FreeFormFieldMapperMapsTheGermanFieldNamesOfAnActiveProfile()
        {
            // The kernel is reset without modules, so the two mocks below are its only services
            // and Bind is enough where other tests need Rebind.
            Kernel.SearchModules = false;
            Kernel.Reset();
            var profile = new Profile { Id = 7 };
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetAllActiveProfiles()).Returns(new List<Profile> { profile });
            profiles.Setup(p => p.GetRelevantFieldIdsForProfile(profile)).Returns(new List<int> { 1, 2 });
            var fields = new Mock<IFieldService>();
            // Field 1 has a German name that the mapper must translate to "InvoiceNo". Field 2 has
            // a name it must pass through unchanged.
            fields.Setup(f => f.GetField(1)).Returns(new Field { Name = "Rechnungsnummer" });
            fields.Setup(f => f.GetField(2)).Returns(new Field { Name = "Lieferschein" });
            Kernel.Instance.Bind<IProfileService>().ToConstant(profiles.Object);
            Kernel.Instance.Bind<IFieldService>().ToConstant(fields.Object);
            var mapper = new FreeFormFieldMapper();

            mapper.InitializeMapping();

            Assert.Equal("InvoiceNo", mapper.GetFreeFormFieldNameByUserDefiniedName("Rechnungsnummer", profile));
            Assert.Equal("Lieferschein", mapper.GetFreeFormFieldNameByUserDefiniedName("Lieferschein", profile));
        }

        [Fact]
        public void DateNormalizationReadsDayMonthYearWithAnySeparator()
        {
            // Dots, slashes, dashes and spaces are all accepted as separators and give the same
            // result. A day of 32 yields null instead of a date.
            Assert.Equal(DateNormalizationLearning.Normalize("12.03.2020"), DateNormalizationLearning.Normalize("12 / 03 - 2020"));
            Assert.NotNull(DateNormalizationLearning.Normalize("12.03.2020"));
            Assert.Null(DateNormalizationLearning.Normalize("32.03.2020"));
        }
    }
}
