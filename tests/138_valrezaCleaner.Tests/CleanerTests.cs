/*
 * Calls the cleaner's internal Program type through reflection. One test calls the report writer
 * directly and checks which aged log files it prunes and that it writes a CSV named from the
 * report's start time. The other starts the whole program against an unreachable database and
 * looks for the connection failure and the final message.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Cleanup;
using valreza.Tests.Shared;
using Xunit;

namespace valreza.Cleaner.Tests
{
    public class CleanerTests
    {
        // Program ist internal: Zugriff über die Assembly des Programms.
        static readonly Type Program = Assembly.Load("valreza.Cleaner").GetType("valreza.Cleaner.Program", true);

        [Fact]
        public void WriteReport_DeletesOnlyReportFilesOlderThan28Days()
        {
            string logDir = LogHelper.GetLogDirectory();
            Directory.CreateDirectory(logDir);
            string oldReport = Path.Combine(logDir, "CleanupReport_old.log");
            string recentReport = Path.Combine(logDir, "CleanupReport_recent.log");
            string oldOther = Path.Combine(logDir, "OtherOld.log");
            foreach (var f in new[] { oldReport, recentReport, oldOther }) File.WriteAllText(f, "x");
            // The ages straddle the 28-day limit: 29 days is deleted and 27 is kept, while the
            // 40-day file stays because its name lacks the report prefix.
            File.SetLastWriteTime(oldReport, DateTime.Now.AddDays(-29));
            File.SetLastWriteTime(recentReport, DateTime.Now.AddDays(-27));
            File.SetLastWriteTime(oldOther, DateTime.Now.AddDays(-40));

            var report = new CleanupReport();
            report.Start();
            report.Finished();
            // WriteReport is static, so the target is null; calling Start and Finished beforehand
            // gives the report the StartDate that names the CSV.
            Program.GetMethod("WriteReport", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { report });

            Assert.False(File.Exists(oldReport));
            Assert.True(File.Exists(recentReport));
            Assert.True(File.Exists(oldOther));
            Assert.True(File.Exists(Path.Combine(logDir, $"CleanupReport_{report.StartDate.ToStringByDefaultLogFormat()}.csv")));
        }

        [Fact]
        public void Start_RunsThroughTheKernelIntoTheServicesUpToTheSqlServerConnection()
        {
            // No SQL Server here: a closed port on this machine.
            var result = ProgramRunner.Run(Program, null, "Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=x;Connect Timeout=3");

            string logDir = Path.Combine(Path.GetDirectoryName(new Uri(Program.Assembly.CodeBase).LocalPath), "log");
            // Takes the newest matching log by write time; Last throws if the folder holds none.
            string log = Directory.GetFiles(logDir, "*Cleaner*.log").OrderBy(File.GetLastWriteTime).Select(File.ReadAllText).Last();
            // The log and the captured output are searched together, so the failure text may
            // appear in either one.
            Assert.Contains("Cann't open connection", log + result.Output);
            Assert.Contains("finished!", result.Output);
        }
    }
}
