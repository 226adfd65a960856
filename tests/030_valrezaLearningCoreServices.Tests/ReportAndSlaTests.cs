/*
 * Tests for the learning core services. Each test calls Modules.Register and resolves real
 * implementations from the shared IoC kernel. Where a database or time-log store would be needed,
 * it replaces single bindings with a temporary SQL CE file or a Moq mock. The tests cover
 * business-hour SLA arithmetic over cached business days and holidays, when a time-log entry is
 * written, mapping between file names and field values, the document monitor query, and the global
 * training-time report. Rebind changes the one kernel every test uses, so the tests run together
 * in the Kernel collection.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.SLA;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.SLA;
using System.Linq;
using valreza.CaptureThis.Common.DocumentMonitor;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Learning.Core.Services.Reports;
using valreza.Learning.Core.Services.Reports.StandardReport;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other. This matters because
    /// these tests rebind services on the single Kernel.Instance.
    /// </summary>
    [Collection("Kernel")]
    public class ReportAndSlaTests
    {
        [Fact]
        public void SlaCountsOnlyBusinessHoursAndTheHolidaysShorterDay()
        {
            // Registers the module bindings before any service is resolved; later lines may Rebind
            // single services over them.
            Modules.Register();
            // The business days and holidays as the entity cache holds them once read from the database.
            var cache = Kernel.Instance.Get<IEntityCache>();
            // Emptied first so the SLA sees exactly the days set up here, whatever an earlier test
            // or database read left in the shared cache.
            cache.BusinessDays.Clear();
            cache.BankHolidays.Clear();
            // Monday to Friday, each from 8:00 to 17:00. Saturday and Sunday get no entry, so they
            // add no business time.
            foreach (var day in new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday })
                cache.BusinessDays.Add(day, new BusinessDay(day, TimeSpan.FromHours(8), TimeSpan.FromHours(17)));
            // The Tuesday of this week is a holiday with the shorter hours 8:00 to 12:00, which
            // count for that day instead of the normal 8 to 17.
            cache.BankHolidays.Add(new DateTime(2026, 12, 15), new BankHoliday(new DateTime(2026, 12, 15), TimeSpan.FromHours(8), TimeSpan.FromHours(12)));
            var sla = Kernel.Instance.Get<ISlaService>();
            // Starts Monday at 15:00 and ends Wednesday at 10:00, so the span crosses the holiday.
            var now = new DateTime(2026, 12, 14, 15, 0, 0);
            var end = new DateTime(2026, 12, 16, 10, 0, 0);

            // Monday 15-17, the holiday 8-12, Wednesday 8-10.
            Assert.Equal(TimeSpan.FromHours(8), sla.GetRemainingTime(now, end));
            // Trace: walking 3 business hours back from Wednesday 10:00 uses 2 hours down to
            // Wednesday 8:00. The last hour is taken back from the holiday's 12:00 end, giving
            // 11:00 on the holiday.
            Assert.Equal(new DateTime(2026, 12, 15, 11, 0, 0), sla.GetTimeBeforeSlaEnds(now, end, TimeSpan.FromHours(3)));
        }
    
        [Fact]
        public void TimeLogIsWrittenOnlyForUsersWhoHelpImproveOrWhenForced()
        {
            Modules.Register();
            // Setup fixes the archive id on the factory and Create builds an entry for the
            // completed-capture action type. The last assertion checks that the id was carried
            // into the entry.
            var entry = Kernel.Instance.Get<ITimeLogFactory>().Setup("A-4711").Create(TimeLogActionType.ErfassungAbgeschlossen);
            var timeLog = Kernel.Instance.Get<ITimeLogService>();

            // With both flags false the entry must not reach the database. Any exception here
            // fails the test, and the forced call below shows that a database write ends in a
            // SqlException.
            timeLog.TryInsert(entry, false, false);
            // With the last flag true the write is attempted; Record.Exception captures what it
            // throws instead of failing the test.
            var exception = Record.Exception(() => timeLog.TryInsert(entry, false, true));
            // The SqlException may arrive wrapped in other exceptions, so the chain is walked
            // through InnerException until one is found or the chain ends in null.
            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;

            Assert.Equal("A-4711", entry.ArchiveId);
            Assert.IsType<SqlException>(exception);
        }

        [Fact]
        public void FileNameDataMappingReadsTheFieldsAndWritesThemBack()
        {
            Modules.Register();
            // Each brace pair names a field, and the literal parts '_' and '.pdf' separate the
            // fields when reading.
            const string config = "{Doctype}_{InvoiceNo}_{CustomerNo}.pdf";

            // Trace: the name splits at the underscores, so the hyphens inside the invoice number
            // stay part of that value.
            var data = Kernel.Instance.Get<IDataFromFileNameReader>().ReadFromFileName("Rechnung_RE-2024-17_KD0815.pdf", config);

            Assert.Equal("Rechnung", data["Doctype"]);
            Assert.Equal("RE-2024-17", data["InvoiceNo"]);
            Assert.Equal("KD0815", data["CustomerNo"]);
            // Only one value changes. The expected name is built from the template and all three
            // values and contains nothing of the passed name 'scan.pdf'.
            data["InvoiceNo"] = "RE-2024-18";
            // The writer puts '-' before a field at the start of the config.
            Assert.Equal("-Rechnung_RE-2024-18_KD0815.pdf", Kernel.Instance.Get<IDataToFileNameWriter>().WriteToFileName("scan.pdf", config, data));
        }

        [Fact]
        public void TheDocumentMonitorShowsEveryStatusWhenAllStatusesAreChosen()
        {
            Modules.Register();
            // Each run gets its own SQL CE file under a random name in the temp folder, so no
            // earlier schema or data gets in the way.
            var database = new valreza.AF.Data.Tests.SqlCeDBConnection();
            database.Setup("Data Source=" + System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                // Creates V_DocumentMonitor as a table with the columns the monitor reads, and
                // adds one document with status 9 at processing step 40.
                foreach (var sql in new[] { "CREATE TABLE V_DocumentMonitor (Id NVARCHAR(40), Barcode NVARCHAR(50), CreationTime DATETIME, LastChangeOn DATETIME, DocumentFormat NVARCHAR(20), DocumentInputType NVARCHAR(20), "
                    + "PersonalAccount NVARCHAR(20), PersonalAccountText NVARCHAR(50), SenderNumber NVARCHAR(20), SenderName NVARCHAR(50), Status INT, NextStep INT, DocumentIssue NVARCHAR(50))",
                    "INSERT INTO V_DocumentMonitor (Id, Barcode, Status, NextStep) VALUES ('d1', 'B-1', 9, 40)" })
                    using (var command = valreza.Data.Statics.GetCommand(sql, connection))
                        command.ExecuteNonQuery();
            }
            // From here the kernel hands this file database to the monitor in place of the
            // registered connection factory.
            Kernel.Instance.Rebind<valreza.Data.IDBConnectionFactory>().ToConstant(database);
            var profiles = new Moq.Mock<IProfileService>();
            // The mocked profile service reports no relevant fields for any profile.
            profiles.Setup(p => p.GetRelevantFieldsForProfile(Moq.It.IsAny<Profile>())).Returns(new List<Field>());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            // Every status chosen writes no status condition, so a status that no member names (9) is shown too.
            var filter = new DocumentMonitorFilter { AdvancedSearchEnabled = true, TimeSpan = DocumentMonitorTimeFilter.Value.Any, ProcessingSteps = { 40 },
                States = Enum.GetValues(typeof(DocumentStatus)).Cast<int>().Distinct().ToList() };

            // The filter's step 40 matches the row's NextStep, so only the status handling could
            // drop the row.
            var table = new FillDocumentMonitorByDocumentsTable().FillMonitor(new Profile(), new User(), new List<string>(), filter, new List<string>(), false);

            // Single fails on zero or on several rows, so the document must come back exactly
            // once.
            Assert.Equal("B-1", table.Rows.Cast<System.Data.DataRow>().Single()["Barcode"]);
        }

        [Fact]
        public void TheDocumentMonitorLoadsWhenOnlyASearchColumnWithoutSqlColumnIsChosen()
        {
            Modules.Register();
            var database = new valreza.AF.Data.Tests.SqlCeDBConnection();
            database.Setup("Data Source=" + System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".sdf"));
            using (var connection = database.Create())
            {
                connection.Open();
                // Same temporary table as in the test above, this time with the document at status
                // 1 and step 40.
                foreach (var sql in new[] { "CREATE TABLE V_DocumentMonitor (Id NVARCHAR(40), Barcode NVARCHAR(50), CreationTime DATETIME, LastChangeOn DATETIME, DocumentFormat NVARCHAR(20), DocumentInputType NVARCHAR(20), "
                    + "PersonalAccount NVARCHAR(20), PersonalAccountText NVARCHAR(50), SenderNumber NVARCHAR(20), SenderName NVARCHAR(50), Status INT, NextStep INT, DocumentIssue NVARCHAR(50))",
                    "INSERT INTO V_DocumentMonitor (Id, Barcode, Status, NextStep) VALUES ('d1', 'B-1', 1, 40)" })
                    using (var command = valreza.Data.Statics.GetCommand(sql, connection))
                        command.ExecuteNonQuery();
            }
            Kernel.Instance.Rebind<valreza.Data.IDBConnectionFactory>().ToConstant(database);
            var profiles = new Moq.Mock<IProfileService>();
            profiles.Setup(p => p.GetRelevantFieldsForProfile(Moq.It.IsAny<Profile>())).Returns(new List<Field>());
            Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            // Custom info field 6 has no column in the view, so the text is searched in memory only.
            var filter = new DocumentMonitorFilter { AdvancedSearchEnabled = true, TimeSpan = DocumentMonitorTimeFilter.Value.Any, ProcessingSteps = { 40 }, States = { 1 },
                SearchText = "Mueller", SearchColumns = { DocumentMonitorColumnFilter.Value.CustomInfoField6 } };

            // The row matches step 40 and status 1. The test requires that a search on a column
            // missing from the view neither fails nor loses the row.
            var table = new FillDocumentMonitorByDocumentsTable().FillMonitor(new Profile(), new User(), new List<string>(), filter, new List<string>(), false);

            Assert.Equal("B-1", table.Rows.Cast<System.Data.DataRow>().Single()["Barcode"]);
        }

        [Fact]
        public void TheGlobalTrainingTimeAddsUpEachCompletionFromStartToEnd()
        {
            Modules.Register();
            var start = new DateTime(2026, 12, 14, 10, 0, 0);
            // One user's capture of one archive: started at 10:00, a rule trained at 10:02,
            // completed at 10:05.
            var entries = new List<TimeLogEntry>
            {
                new TimeLogEntry { UserId = 1, ArchiveId = "A-1", ActionType = TimeLogActionType.ErfassungGestartet, TimeStamp = start },
                new TimeLogEntry { UserId = 1, ArchiveId = "A-1", ActionType = TimeLogActionType.RegelTrainiert, TimeStamp = start.AddMinutes(2) },
                new TimeLogEntry { UserId = 1, ArchiveId = "A-1", ActionType = TimeLogActionType.ErfassungAbgeschlossen, TimeStamp = start.AddMinutes(5) },
            };
            // The time log is in SQL Server: the service hands back the entries of the asked action types.
            var timeLog = new Moq.Mock<ITimeLogService>();
            // The mock ignores the date range and returns only the entries whose action type is
            // among those the report asks for.
            timeLog.Setup(t => t.GetTimeLogEntries(Moq.It.IsAny<DateTime>(), Moq.It.IsAny<DateTime>(), Moq.It.IsAny<List<TimeLogActionType>>()))
                .Returns((DateTime from, DateTime to, List<TimeLogActionType> types) => entries.Where(e => types.Contains(e.ActionType)).ToList());
            Kernel.Instance.Rebind<ITimeLogService>().ToConstant(timeLog.Object);

            // The settings span the whole day of the entries. The test expects the report to hold
            // exactly one GlobalTrainingTime.
            var report = (GlobalReport)Kernel.Instance.Get<IReportGenerator>().CreateReport(new ReportSettings(start.Date, start.Date.AddDays(1)), ReportType.GlobalTrainingTime);

            var trainingTime = (GlobalTrainingTime)report.Reports.Single();
            // Trace: one completion, counted from the start at 10:00 to the completion at 10:05,
            // gives count 1 and 5 minutes. The training entry at 10:02 does not split the span.
            Assert.Equal(new object[] { 1, TimeSpan.FromMinutes(5) }, new object[] { trainingTime.count, trainingTime.TimeSpan });
        }

        // A name is written for a file without extension, and FILENAME keeps the dots inside the name.
        [Fact]
        public void FileNameDataMappingTakesNamesWithoutExtensionOrWithDots()
        {
            Modules.Register();
            var data = new Dictionary<string, string> { ["Doctype"] = "Rechnung", ["InvoiceNo"] = "RE-1" };

            // Trace: neither the name nor the template has an extension, so the result is the
            // filled template with the leading '-' and nothing appended.
            Assert.Equal("-Rechnung_RE-1", Kernel.Instance.Get<IDataToFileNameWriter>().WriteToFileName("scan", "{Doctype}_{InvoiceNo}", data));
            // Only the final '.pdf' is cut off, so 'Rechnung.2024' stays one value.
            Assert.Equal("Rechnung.2024", Kernel.Instance.Get<IDataFromFileNameReader>().ReadFromFileName("Rechnung.2024.pdf", "{Name=FILENAME}")["Name"]);
        }
    }
}
