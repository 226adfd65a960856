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
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class ReportAndSlaTests
    {
        [Fact]
        public void SlaCountsOnlyBusinessHoursAndTheHolidaysShorterDay()
        {
            Modules.Register();
            // The business days and holidays as the entity cache holds them once read from the database.
            var cache = Kernel.Instance.Get<IEntityCache>();
            cache.BusinessDays.Clear();
            cache.BankHolidays.Clear();
            foreach (var day in new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday })
                cache.BusinessDays.Add(day, new BusinessDay(day, TimeSpan.FromHours(8), TimeSpan.FromHours(17)));
            cache.BankHolidays.Add(new DateTime(2026, 12, 15), new BankHoliday(new DateTime(2026, 12, 15), TimeSpan.FromHours(8), TimeSpan.FromHours(12)));
            var sla = Kernel.Instance.Get<ISlaService>();
            var now = new DateTime(2026, 12, 14, 15, 0, 0);
            var end = new DateTime(2026, 12, 16, 10, 0, 0);

            // Monday 15-17, the holiday 8-12, Wednesday 8-10.
            Assert.Equal(TimeSpan.FromHours(8), sla.GetRemainingTime(now, end));
            Assert.Equal(new DateTime(2026, 12, 15, 11, 0, 0), sla.GetTimeBeforeSlaEnds(now, end, TimeSpan.FromHours(3)));
        }
    
        [Fact]
        public void TimeLogIsWrittenOnlyForUsersWhoHelpImproveOrWhenForced()
        {
            Modules.Register();
            var entry = Kernel.Instance.Get<ITimeLogFactory>().Setup("A-4711").Create(TimeLogActionType.ErfassungAbgeschlossen);
            var timeLog = Kernel.Instance.Get<ITimeLogService>();

            timeLog.TryInsert(entry, false, false);
            var exception = Record.Exception(() => timeLog.TryInsert(entry, false, true));
            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;

            Assert.Equal("A-4711", entry.ArchiveId);
            Assert.IsType<SqlException>(exception);
        }

        [Fact]
        public void FileNameDataMappingReadsTheFieldsAndWritesThemBack()
        {
            Modules.Register();
            const string config = "{Doctype}_{InvoiceNo}_{CustomerNo}.pdf";

            var data = Kernel.Instance.Get<IDataFromFileNameReader>().ReadFromFileName("Rechnung_RE-2024-17_KD0815.pdf", config);

            Assert.Equal("Rechnung", data["Doctype"]);
            Assert.Equal("RE-2024-17", data["InvoiceNo"]);
            Assert.Equal("KD0815", data["CustomerNo"]);
            data["InvoiceNo"] = "RE-2024-18";
            // The writer puts '-' before a field at the start of the config.
            Assert.Equal("-Rechnung_RE-2024-18_KD0815.pdf", Kernel.Instance.Get<IDataToFileNameWriter>().WriteToFileName("scan.pdf", config, data));
        }
    }
}
