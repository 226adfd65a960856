/*
 * Checks the SQL in the learning repositories against a database built for each test. Each case
 * hands SqlRepositoriesTests.NewLearningDatabase the CREATE TABLE statements, and sometimes INSERT
 * rows, for the tables the tested method touches. It then calls one repository method and inspects
 * the result. Count reads table sizes through the unit of work's own connection, so a check does
 * not depend on the repository's reading methods. Each repository shares its test's unit of work,
 * and the using block disposes it at the end.
 */
using System;
using System.IO;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.Repositories.SpellCheck;
using valreza.Learning.Data.Repositories.Tasks;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Tasks;
using Xunit;

namespace valreza.Learning.Data.Repositories.Tests
{
    /// <summary>Repositories' own SQL on the SQL Server Compact stand-in, as in SqlRepositoriesTests.</summary>
    public class TaskLogAndStatisticRepositoriesTests
    {
        /// <summary>
        /// Counts rows with raw SQL on the given unit of work's connection. The cast throws
        /// InvalidCastException unless the unit of work derives from UnitOfWorkBase. The table name
        /// is joined into the text as it stands, so pass only fixed table names.
        /// </summary>
        private static long Count(IUnitOfWork uow, string table)
        {
            // The scalar is unboxed to long, which only works if the provider returns COUNT(*) as
            // a 64-bit integer; an Int32 result would throw InvalidCastException.
            using (var command = ("SELECT COUNT(*) FROM " + table).GetCommand(((UnitOfWorkBase)uow).Connection))
                return (long)command.ExecuteScalar();
        }

        [Fact]
        public void LastRunOfATaskIsItsNewestProtocol()
        {
            // The table holds only the columns the protocol insert and query use, and its
            // autoincrement Id gives each protocol a new key.
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE TaskProtokolls (Id INTEGER PRIMARY KEY AUTOINCREMENT, TaskId INT, StartDate DATETIME, StopDate DATETIME, LastChangeOn DATETIME)"))
            {
                var repository = new TaskRepository(uow);
                // The older protocol goes in first and starts a day earlier, so insertion order
                // and start date both point at the second row; the test cannot tell which of the
                // two GetLastTaskProtokoll sorts by.
                repository.InsertTaskProtokoll(new TaskProtokoll(0) { TaskId = 4, StartDate = DateTime.Today.AddDays(-1) });
                var newest = new TaskProtokoll(0) { TaskId = 4, StartDate = DateTime.Today };
                repository.InsertTaskProtokoll(newest);

                // Comparing Ids relies on InsertTaskProtokoll writing the generated key back into
                // newest.
                Assert.Equal(newest.Id, repository.GetLastTaskProtokoll(4).Id);
            }
        }

        [Fact]
        public void IssuesOfADocumentLoggedWithoutRevisionAreFoundForAllStationsAndRetyped()
        {
            // The columns follow the LogEntry properties, but there is no Barcode column and the
            // entry leaves Revision unset, which is the case the test name describes.
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE LogEntries (Id INTEGER PRIMARY KEY AUTOINCREMENT, ArchiveId NVARCHAR(40), Message NVARCHAR(2000), TimeStamp DATETIME, OtherInfo NVARCHAR(255), LogType NVARCHAR(100), "
                + "Stationname NVARCHAR(100), Username NVARCHAR(100), MessageParameter NVARCHAR(255), MessagePrefix NVARCHAR(255), DocumentIssue NVARCHAR(50), DocumentIssueResolveAction NVARCHAR(512), Revision INT, ProcessId INT)"))
            {
                // As at the program's start: the log keeps the barcodes of documents in the entity cache.
                Kernel.Instance.Rebind<IEntityCache>().To<EntityCache>();
                var repository = new LogRepository(uow);
                repository.Insert(new LogEntry { ArchiveId = "A1", Barcode = "B-1", Message = "Absender fehlt", MessageParameter = "70001", LogType = LogEntryType.Warning, Stationname = "Erkennung", DocumentIssue = "ABS", TimeStamp = DateTime.Now });

                // An empty station array still finds the issue logged by station "Erkennung", so
                // passing no stations applies no station filter here.
                Assert.Single(repository.GetAllDocumentIssuesByArchiveId("A1", new string[0]));
                // The update entry carries only ArchiveId, Message and the new type, with no Id.
                repository.UpdateLogType(new LogEntry { ArchiveId = "A1", Message = "Absender fehlt", LogType = LogEntryType.Error });
                // After the retyping, the single-issue query still returns exactly one entry, so
                // the update left no second matching entry.
                Assert.Single(repository.GetDocumentIssueByArchiveId("A1", new string[0]));
            }
        }

        [Fact]
        public void TrainingStatisticOfANumberWithoutClientIsDeleted()
        {
            // The seeded row has a NULL ClientId and AddressType 2.
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE TrainingMonitorStatistics (Number NVARCHAR(50), AddressType INT, ClientId INT, ProfileId INT)",
                "INSERT INTO TrainingMonitorStatistics VALUES ('70001', 2, NULL, 1)"))
            {
                // Client 0 is passed for that NULL client, and the count below shows the delete
                // matched the row, so the seeded 2 also matched AddressType.Sender.
                new SupplierStatisticRepository(uow).DeleteTrainingMonitorStatistic("70001", 0, AddressType.Sender, 1);

                Assert.Equal(0, Count(uow, "TrainingMonitorStatistics"));
            }
        }

        [Fact]
        public void DeletingAWordByItsTextMovesTheDictionarysChangeDate()
        {
            // The word table holds one word, and the date table holds one row with an old change
            // date that the delete's effect is measured against.
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE SpellCheckDictionaryLex (Id INTEGER PRIMARY KEY AUTOINCREMENT, Word NVARCHAR(255), LastChangeOn DATETIME)",
                "CREATE TABLE SpellCheckDictionaryLexDate (Id INTEGER PRIMARY KEY AUTOINCREMENT, LastChangeOn DATETIME)",
                "INSERT INTO SpellCheckDictionaryLex (Word) VALUES ('Rechnung')", "INSERT INTO SpellCheckDictionaryLexDate (LastChangeOn) VALUES ('2020-01-01 00:00:00')"))
            {
                var repository = new SpellCheckDictionaryRepository(uow);
                repository.DeleteWord("Rechnung");

                Assert.Equal(0, Count(uow, "SpellCheckDictionaryLex"));
                // Only "later than the seeded value" is checked, because the test does not know
                // the exact value the delete writes.
                Assert.True(repository.GetLastChangeDate() > new DateTime(2020, 1, 1));
            }
        }

        [Fact]
        public void InsertedWordsAndChangeDatesReturnTheirNewRowsIds()
        {
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE SpellCheckDictionaryLex (Id INTEGER PRIMARY KEY AUTOINCREMENT, Word NVARCHAR(255), LastChangeOn DATETIME)",
                "CREATE TABLE SpellCheckDictionaryLexDate (Id INTEGER PRIMARY KEY AUTOINCREMENT, LastChangeOn DATETIME)"))
            {
                var repository = new SpellCheckDictionaryRepository(uow);

                // Ids come from autoincrement columns of tables created empty in this test. The
                // expected values therefore count every row inserted earlier into the same table,
                // including any that a word insert writes into the date table.
                Assert.Equal(1, repository.InsertWord("Rechnung"));
                Assert.Equal(2, repository.InsertWord("Lieferschein"));
                Assert.Equal(2, repository.InsertLastChangeDate(DateTime.Now));
            }
        }
    }
}
