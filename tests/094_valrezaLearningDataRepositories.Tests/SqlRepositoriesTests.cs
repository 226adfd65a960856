/*
 * Runs the SQL repositories of the learning database against a new .sdf file in the temporary
 * folder for each test, holding just the tables the test creates. NewLearningDatabase creates
 * those tables over a connection of its own and returns a begun transaction unit of work; the
 * other repository test class uses it, along with MailboxConfiguration. The tests cover split
 * profiles, scripts uploaded once and unpacked at a client, client email configurations, plugin
 * assemblies, permissions and file counts, documents, the per-document cleanup, and fingerprint
 * locks. Several checks pass odd text as a column name or id to confirm it is refused rather than
 * run.
 */
using System;
using System.IO;
using System.Linq;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.Learning.Data.Repositories.SplitThis;
using valreza.Learning.Data.Repositories.Addresses.Clients;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Data.Repositories.Authentication;
using valreza.CaptureThis.Common.Assemblies;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.SplitThis.Configuration;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Learning.Data.Repositories.Tests
{
    /// <summary>
    /// SQL Server is not on this machine: the repositories run their SQL on the SQL Server Compact
    /// stand-in (an SQLite file) holding the tables that they read and write.
    /// </summary>
    public class SqlRepositoriesTests
    {
        /// <summary>
        /// The returned unit of work has already begun its transaction, and callers dispose it with
        /// using.
        /// </summary>
        internal static IUnitOfWork NewLearningDatabase(params string[] createTables)
        {
            return new UnitOfWorkFactory(NewLearningDatabaseFactory(createTables)).Create(UnitOfWorkType.Transaction).Begin();
        }

        /// <summary>
        /// A random file name gives every call a database of its own, so tests share no rows. The
        /// table statements run in the given order over a separate connection, which is closed
        /// again before the factory is returned.
        /// </summary>
        private static IDBConnectionFactory NewLearningDatabaseFactory(params string[] createTables)
        {
            var factory = new SqlCeDBConnection();
            factory.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = factory.Create())
            {
                connection.Open();
                foreach (var sql in createTables)
                {
                    using (var command = sql.GetCommand(connection))
                        command.ExecuteNonQuery();
                }
            }
            return factory;
        }

        [Fact]
        public void SplitThisProfilesAreStoredWithTheirSettingsAndFoundByName()
        {
            using (var uow = NewLearningDatabase("CREATE TABLE SplitThisProfiles (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100), Data BLOB, Description NVARCHAR(255), LastChangeOn DATETIME, CreateExportFile BIT)"))
            {
                ISplitThisRepository repository = new SplitThisRepository(uow);
                var profile = new SplitThisProfile { Name = "Eingang", Comment = "Rechnungen" };

                repository.Insert(profile);

                // Insert is expected to write the generated Id back into the profile object.
                Assert.True(profile.Id > 0);
                var read = repository.GetProfileByName("Eingang");
                Assert.Equal(profile.Id, read.Id);
                Assert.Equal("Rechnungen", read.Comment);
                // Deleting the profile read back by name leaves no profile at all.
                repository.Delete(read);
                Assert.Empty(repository.GetProfiles());
            }
        }

        [Fact]
        public void ScriptFolderIsUploadedToTheDatabaseAndUnpackedAtTheClientOnce()
        {
            // Two temporary folders: the script source, and the client storage it is unpacked
            // into.
            var scriptFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var storage = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(scriptFolder, "Freigabe.vb"), "Sub Main()");
            // The factory is kept rather than one unit of work, so the two units of work below
            // open the same database file.
            var database = NewLearningDatabaseFactory("CREATE TABLE Scripts (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100), Data BLOB, ActDate DATETIME, LastChangeOn DATETIME)");
            var script = new Script { Name = "Freigabe" };
            // As the script service does, each call runs in a unit of work of its own.
            using (var uow = new UnitOfWorkFactory(database).Create())
                new ScriptRepository(uow).UploadScript(scriptFolder, script);

            using (var uow = new UnitOfWorkFactory(database).Create())
            {
                IScriptRepository repository = new ScriptRepository(uow);
                Assert.Equal(new[] { "Freigabe" }, repository.GetAllScripts().Select(s => s.Name));
                // Nothing has been unpacked into storage yet, so an update is due. Once it has
                // run, the same call answers false.
                Assert.True(repository.MustUpdateScriptAtClient(storage, script.Id, 3));
                repository.UpdateScriptAtClient(storage, script.Id, 3);
                // The unpacked files lie in the folder of the script file path, where the uploaded
                // Freigabe.vb is expected with its text.
                var unpacked = Path.GetDirectoryName(repository.GetScriptFilePath(storage, script.Id, 3));
                Assert.Equal("Sub Main()", File.ReadAllText(Path.Combine(unpacked, "Freigabe.vb")));
                Assert.False(repository.MustUpdateScriptAtClient(storage, script.Id, 3));
            }
        }

        /// <summary>
        /// Marked serializable; the table keeps the configurations in a Data BLOB column.
        /// </summary>
        [Serializable]
        internal class MailboxConfiguration : EmailConfigurationBase
        {
        }

        [Fact]
        public void EmailConfigurationsOfAClientReplaceTheStoredOnes()
        {
            using (var uow = NewLearningDatabase("CREATE TABLE ClientEmailConfigurations (Id INTEGER PRIMARY KEY AUTOINCREMENT, ClientId INT, Data BLOB)"))
            {
                var repository = new ClientEmailRepository(uow);
                // The second save for client 7 is expected to replace the first, leaving one
                // configuration with the new address, while client 8 has none.
                repository.Save(new List<IEmailConfiguration> { new MailboxConfiguration { Name = "alt" } }, 7);
                repository.Save(new List<IEmailConfiguration> { new MailboxConfiguration { Name = "Eingang", EmailaddressOfMailbox = "rechnung@example.org" } }, 7);

                var stored = repository.GetConfigs(7).Single();
                Assert.Equal("rechnung@example.org", stored.EmailaddressOfMailbox);
                Assert.Empty(repository.GetConfigs(8));
            }
        }

        [Fact]
        public void PluginAssembliesAreStoredInTheDatabase()
        {
            using (var uow = NewLearningDatabase("CREATE TABLE Assemblies (Id INTEGER PRIMARY KEY AUTOINCREMENT, AssemblyName NVARCHAR(255), Data BLOB, FullName NVARCHAR(500))"))
            {
                IAssemblyRepository repository = new AssemblyRepository(uow);
                var assembly = new LearningAssembly { Name = "Kunde.Plugin", FullName = "Kunde.Plugin, Version=1.0.0.0" };

                // The bytes serve only as content for the Data column.
                repository.Insert(assembly, new byte[] { 77, 90 });

                // Assemblies are looked up by FullName, so another full name is not found.
                Assert.True(repository.AssemblyExists("Kunde.Plugin, Version=1.0.0.0"));
                Assert.False(repository.AssemblyExists("Anderes.Plugin, Version=1.0.0.0"));
                Assert.Equal("Kunde.Plugin", repository.GetAll().Single().Name);
                // An assembly without a FullName is refused with ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => repository.Insert(new LearningAssembly { Name = "x" }, new byte[1]));
            }
        }

        [Fact]
        public void PermissionsAndFileCountsAreFoundUnderTheNamesTheDatabaseHolds()
        {
            // Root is stored before the loop, so it holds Id 1.
            using (var uow = NewLearningDatabase("CREATE TABLE Permissions (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100))", "INSERT INTO Permissions (Name) VALUES ('Root')",
                "CREATE TABLE FileCountHistory (ExternalNumber NVARCHAR(50), ProfileId INT, ClientId INT, FileCount INT, AddressType NVARCHAR(50), SupplierId INT)",
                "INSERT INTO FileCountHistory VALUES ('70001', 1, 2, 7, 'Sender', 3)"))
            {
                var permissions = new PermissionLoginRepository(uow);
                // As the login service's default data does: every name of the enum.
                foreach (string name in Enum.GetNames(typeof(Permissions)))
                    permissions.InsertPermission((Permissions)Enum.Parse(typeof(Permissions), name));
                Assert.Equal(1, permissions.GetPermissionId(Permissions.Root));
                Assert.Single(permissions.GetAllPermissions(), p => p.Name == "Admin");

                // The arguments match the row's ExternalNumber 70001, ClientId 2, AddressType
                // Sender and ProfileId 1, so its FileCount 7 is returned.
                Assert.Equal(7, new StatisticRepository(uow).GetFileCountHistory("70001", 2, AddressType.Sender, 1).FileCount);
            }
        }

        [Fact]
        public void DocumentsAreStoredTrainedAndCountedByStatusAndStep()
        {
            // Every column the document repository maps must exist, even those the test never
            // sets.
            using (var uow = NewLearningDatabase("CREATE TABLE Documents (Id NVARCHAR(40) PRIMARY KEY, Status INT, Lock INT, NextStep INT, StorageLocation NVARCHAR(255), AssignedProfileName NVARCHAR(100), Prio1 INT, Prio2 INT, PageNumber INT, "
                + "ImportBatchNumber NVARCHAR(50), Description NVARCHAR(255), Workflow NVARCHAR(50), Doctype INT, DocCustomType NVARCHAR(50), DocumentInputType NVARCHAR(50), CreationTime DATETIME, LastChangeOn DATETIME, ClientId INT, "
                + "ActiveStationId NVARCHAR(50), ResetCounter INT, Barcode NVARCHAR(50), ExternalArchiveKey NVARCHAR(50), SenderNumber NVARCHAR(50), ProcessedDark BIT, CanProcessDark BIT, AvailableForTraining BIT, Trained BIT, "
                + "DocumentExportSource NVARCHAR(50), CompletionUser NVARCHAR(50), SupplierId INT, LicCounted NVARCHAR(50), LastTrainedOn DATETIME, LastRecognizedForTrainingOn DATETIME, DocumentIssue NVARCHAR(255), Revision INT)"))
            {
                IDocumentRepository repository = new DocumentRepository(uow);
                var id = Guid.NewGuid().ToString();
                repository.Insert(new Document { Id = id, Status = (int)DocumentStatus.Ready, NextStep = ProcessingStepConstants.Completion, Barcode = "B-1", SenderNumber = "70001", ClientId = 2, AvailableForTraining = true, CreationTime = DateTime.Now });

                Assert.Equal("70001", repository.GetByBarcode("B-1").SenderNumber);
                // With one document ready for completion, it is the next one in ascending order.
                Assert.Equal(id, repository.GetNextArchiveIdForCompletion("asc"));
                Assert.Equal(1, repository.GetDocumentCount(new[] { DocumentStatus.Ready }, new[] { ProcessingStepConstants.Completion }));

                repository.UpdateTrained(id, true);
                Assert.True(repository.IsTrained(id));
                // Trained after its last recognition for training (never): it must be recognized again.
                Assert.Equal(new[] { id }, repository.MustRecognize(new List<string> { id, Guid.NewGuid().ToString() }, 2, "70001"));
                Assert.Equal(1, repository.GetCountForTraining("70001", 2, true, true));

                // Once exported, the document no longer counts as Ready.
                repository.SetStatus(id, DocumentStatus.Exported);
                Assert.Equal(0, repository.GetDocumentCount(new[] { DocumentStatus.Ready }, new int[0]));
                // A column name that is not a plain column name must be refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => repository.UpdateColumnValue(id, "Status; DROP TABLE Documents", "1"));
            }
        }

        [Fact]
        public void CleanupDeletesTheRowsOfOneDocumentFromAllItsTables()
        {
            // These tables are keyed by ArchiveId, while DocumentFiles uses DocumentId and
            // Documents uses Id, so the cleanup must use the right column for each.
            var archiveTables = new[] { "RecognitionFieldResults", "RecognitionDocResults", "RecognitionResults", "RecognitionDocuments", "RecognizedLineItems", "SenderFreeformProposals",
                "LogEntryRevisionForDocuments", "LogEntries", "ProcessedDocuments", "ProcessedDocumentsDms", "StatisticServiceQueueDocuments", "OCR_Files", "DocumentExports" };
            var create = archiveTables.Select(t => "CREATE TABLE " + t + " (ArchiveId NVARCHAR(40))")
                .Concat(new[] { "CREATE TABLE DocumentFiles (DocumentId NVARCHAR(40))", "CREATE TABLE Documents (Id NVARCHAR(40))",
                    "INSERT INTO Documents VALUES ('old')", "INSERT INTO Documents VALUES ('new')", "INSERT INTO LogEntries VALUES ('old')", "INSERT INTO RecognitionResults VALUES ('new')" });
            using (var uow = NewLearningDatabase(create.ToArray()))
            {
                ICleanupRepository repository = new CleanupRepository(uow);

                Assert.True(repository.Cleanup("old"));
                // An id holding a quote and SQL must make Cleanup answer false. The read below
                // shows that the Documents table and the new document are still there.
                Assert.False(repository.Cleanup("o'; DROP TABLE Documents; --"));

                Assert.Equal("new", new DocumentRepository(uow).GetDocuments().Single().Id);
                // The expected value is a long, the type this provider returns for COUNT.
                // Assert.Equal compares the boxed values, so 0 as an int would not equal it.
                using (var command = "SELECT COUNT(*) FROM LogEntries".GetCommand(((UnitOfWorkBase)uow).Connection))
                    Assert.Equal(0L, command.ExecuteScalar());
            }
        }

        [Fact]
        public void FingerprintLockIsHeldByOneOwnerUntilReleased()
        {
            using (var uow = NewLearningDatabase("CREATE TABLE FingerprintLocks (FingerprintId INT, LockedBy NVARCHAR(255), LockedUntil DATETIME)"))
            {
                IFingerprintLockRepository repository = new FingerprintLockRepository(uow);
                // An id without a lock still yields an object, with LockedBy null.
                Assert.Null(repository.GetById(5).LockedBy);

                // The same owner locks twice with a later end, and this is expected to leave one
                // lock holder, not two.
                repository.Lock(5, "PC1/anna", DateTime.Now.AddMinutes(10));
                repository.Lock(5, "PC1/anna", DateTime.Now.AddMinutes(20));

                Assert.Equal("PC1/anna", repository.GetById(5).LockedBy);
                Assert.Equal(1, repository.GetNumberOfActiveUserWithLocks());
                // Releasing by owner name clears the lock of fingerprint 5.
                repository.ReleaseLocks("PC1/anna");
                Assert.Null(repository.GetById(5).LockedBy);
            }
        }
    }
}
