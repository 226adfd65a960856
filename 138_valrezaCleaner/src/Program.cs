/*
 * Runs one database cleanup pass from the console. It points the connection factory at a
 * connection string from the arguments or a default, deletes documents older than a computed
 * cutoff date, runs further cleanup steps and refreshes indexes and statistics, then writes a text
 * and a CSV report to the log directory. Every service comes from the Ninject kernel. The
 * connection setup has to happen before any of them touches the database. Failures are caught at
 * several levels, so a failing step is recorded in the report and the report is still written.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Cleanup;
using Ninject;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using IoC = valreza.AF.Common.IoC_Kernel;

namespace valreza.Cleaner {
    class Program {
        static readonly ILog _log = LogManager.GetLogger(typeof(Program));
        static void Main(string[] args) {
            try {
                // The version switch prints the file version and returns before logging, the
                // connection or any service is set up.
                if (args.ArgumentExists("version")) {
                    Console.WriteLine(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat());
                    return;
                }
                LogHelper.InitLogger("consoleCleanerLog4net.config.xml");


                // Tools like dotPeek to attach to the process
                if (args.ArgumentExists("attachDebugger")) {
                    DebugCTTools.WaitForDebugger();
                }
                // This has to come before WriteSystemLogEntry and every service call, since those
                // rely on the connection factory configured here.
                InitSqlConnection(args);

                WriteSystemLogEntry("Start Cleanup", "Info");

                // The report collects each step name and any errors. Start and Finished set
                // StartDate and StopDate, which WriteReport later uses for the file name and the
                // total duration.
                var report = new valreza.Learning.Domain.ValueObjects.Cleanup.CleanupReport();
                report.Start();
                try {

                    // With RefreshIndexAndStatisticsOnly set, all deletion steps are skipped and
                    // only the maintenance block below runs, receiving the same flag.
                    bool refreshIndexAndStatisticsOnly = args.ArgumentExists("RefreshIndexAndStatisticsOnly");
                    if (!refreshIndexAndStatisticsOnly) {
                        DateTime maxDateTimeForCleanup = GetMaxDateTimeForCleanup(args);

                        var _cleanupService = IoC.Kernel.Instance.Get<ICleanupService>();

                        report.Add($"Clear older than {maxDateTimeForCleanup}");
                        // The out list holds the removed documents, and only its count is reported
                        // and printed.
                        _cleanupService.Cleanup(maxDateTimeForCleanup, out var loeschungen);
                        var msg = $"{loeschungen.Count} Documents deleted by Date or not in DB anymore";
                        report.Add(msg);
                        Console.WriteLine(msg);

                        var logEntryArchiveService = IoC.Kernel.Instance.Get<ILogEntryArchiveService>();
                        report.Add("Clear ArchiveOldLogEntries");
                        logEntryArchiveService.ArchiveOldLogEntries();

                        report.Add("CleanupOldRecognitionResults");
                        _cleanupService.CleanupOldRecognitionResults();

                        report.Add("CleanupOldTrainingMonitorStatistics");
                        _cleanupService.CleanupOldTrainingMonitorStatistics();

                        report.Add("CleanupOldAttachedFormats");
                        _cleanupService.CleanupOldAttachedFormats();

                        report.Add("RunCustomCleanup");
                        _cleanupService.RunCustomCleanup();
                    }

                    // The inner try records a maintenance failure in the report but still lets
                    // "Finished Cleanup" be written to the system log.
                    try {
                        var dataBaseMaintenanceService = IoC.Kernel.Instance.Get<IDataBaseMaintenanceService>();
                        report.Add("RefreshIndexAndStatistics");
                        dataBaseMaintenanceService.RefreshIndexAndStatistics(refreshIndexAndStatisticsOnly);
                        // ShrinkDatabase runs only when DebugTools identifies a developer PC.
                        if (DebugTools.IsDeveloperPC()) {
                            report.Add("ShrinkDatabase");
                            dataBaseMaintenanceService.ShrinkDatabase();
                        }
                    } catch (Exception ex) {
                        _log.Error(ex);
                        report.Add(ex.Message, ReportEntryType.Error, ex);
                    }

                    WriteSystemLogEntry("Finished Cleanup", "Info");
                } catch (Exception ex) {
                    _log.Error(ex);
                    report.Add(ex.Message, ReportEntryType.Error, ex);
                }
                report.Finished();
                WriteReport(report);
            } catch (Exception e) {
                try {
                    _log.Fatal(e);
                } catch (Exception e2) {
                    Console.WriteLine("Fehler beim Loggen: " + e2);
                    Console.WriteLine("Original Fehler:" + e);
                }
                WriteSystemLogEntry(e.ToString(), "Error");
                ConsoleTools.Countdown(30);
            }
            // The window stays open for a key press under a debugger or with DoNotCloseOnFinish;
            // otherwise it closes after a 5 second countdown.
            if (Debugger.IsAttached || args.ArgumentExists("DoNotCloseOnFinish")) {
                Console.WriteLine("Press any key!");
                Console.ReadKey(true);
            } else {
                ConsoleTools.Countdown(5);
            }
        }

        /// <summary>
        /// The day count comes from CLEANUP_DAYS_TO_KEEP, then DAYS_TO_KEEP, then the second
        /// positional argument. A named value that is not a number throws. A positional one that
        /// fails to parse is ignored and leaves 0. For example, arguments "conn 14" with no named
        /// values give 14.
        /// </summary>
        static DateTime GetMaxDateTimeForCleanup(string[] args) {
            //Erlaubt für das Datum gültigt ist wird bestimmt durch:
            // Arg-Parameter daysToKeep
            // erstes von optionalen Argumenten: daysToKeep

            int daysToKeep = 0;
            string daysToKeepString = args.GetValueForArgument("CLEANUP_DAYS_TO_KEEP");
            if (string.IsNullOrWhiteSpace(daysToKeepString)) {
                daysToKeepString = args.GetValueForArgument("DAYS_TO_KEEP");
            }
            if (!string.IsNullOrWhiteSpace(daysToKeepString)) {
                daysToKeep = int.Parse(daysToKeepString);
            } else {
                try {
                    if (args.Length >= 2) {
                        daysToKeep = int.Parse(args[1]);
                    }
                } catch (Exception) {
                }
            }

            // A result of 0, whether from no argument or an unparsable one, tells the overload to
            // take the profile setting instead.
            DateTime datumWert = GetMaxDateTimeForCleanup(daysToKeep);
            return datumWert;
        }

        /// <summary>
        /// The connection string is taken from the LearningDB value of the parser, then the
        /// connectionString argument, then the first positional argument. If all of these are
        /// blank, the overload falls back to DataBases.GetConnectionString.
        /// </summary>
        static void InitSqlConnection(string[] args) {
            var parser = new LearningArgumentParser(args);
            string connectionString = parser.LearningDB;
            if (string.IsNullOrWhiteSpace(connectionString)) {
                connectionString = args.GetValueForArgument("connectionString");
                if (string.IsNullOrWhiteSpace(connectionString)) {
                    if (args.Length >= 1) {
                        connectionString = args[0];
                    }
                }
            }
            InitSqlConnection(connectionString);
        }

        static void InitSqlConnection(string connectionString) {
            if (string.IsNullOrWhiteSpace(connectionString)) {
                connectionString = DataBases.GetConnectionString();
            }
            IDBConnectionFactory DBConnectionFactory = IoC.Kernel.Instance.Get<IDBConnectionFactory>();
            DBConnectionFactory.Setup(connectionString);
            Console.WriteLine("use: " + connectionString);
        }

        /// <summary>
        /// This turns a day count into the cutoff date. For example, daysToKeep 0 reads
        /// CLEANUP_DAYS_TO_KEEP from the default profile, which defaults to 28 when unset, so the
        /// result is now minus 28 days. The default profile is fetched even when a day count was
        /// passed in.
        /// </summary>
        private static DateTime GetMaxDateTimeForCleanup(int daysToKeep) {
            //Erlaubt für das Datum gültigt ist wird bestimmt durch:

            //Arg-Parameter
            //Profil-Einstellung
            //Datum Lower-LImit für SQL-Server
            DateTime datumWert;
            IProfileService service = IoC.Kernel.Instance.Get<Learning.Core.IServices.IProfileService>();
            Profile profile = service.GetDefaultProfile();

            if (daysToKeep == 0) {
                daysToKeep = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_DAYS_TO_KEEP, 28);
            }

            // Only 0 to 9998 days give a relative date. A negative count or 9999 and above gives
            // DateTime.MinValue, which the clamp below then raises.
            if (daysToKeep >= 0 && daysToKeep < 9999) {
                datumWert = DateTime.Now.AddDays(daysToKeep * -1);
            } else {
                datumWert = DateTime.MinValue;
            }
            // limit for sql server (SQL Server can't modify datetime value lower/equal System.Data.SqlTypes.SqlDateTime.MinValue.Value.AddDays(1)){
            //throw {"Bei Verwendung eines 'datetime'-Datentyps überschreitet der Wert für Abfragebeschränkung oder AFFECTED_ROWS aktuell den zu implementierenden Bereich."}
            DateTime datumFuerSQLServerMax = DateTimeMinMaxHelper.GetSmalldatetime();
            // Any date before the smalldatetime limit, including MinValue, is replaced by that
            // limit so the SQL Server query stays within range.
            if (datumWert < datumFuerSQLServerMax) {
                System.Console.WriteLine($"Change DateTimeLimit from {datumWert} to {datumFuerSQLServerMax} for SQL-Server");
                datumWert = datumFuerSQLServerMax;
            }

            Console.WriteLine($"Delete Documents before: {datumWert} (CLEANUP_DAYS_TO_KEEP={daysToKeep})");
            return datumWert;
        }

        /// <summary>
        /// A failure to write the system log entry is only logged, so it never aborts the cleanup.
        /// This matters because it is also called from the outer catch in Main.
        /// </summary>
        static void WriteSystemLogEntry(string message, string logEntryType) {
            try {
                var _histServ = IoC.Kernel.Instance.Get<ISystemLogService>();
                _histServ.Insert("Cleanup", message, logEntryType);
            } catch (Exception cx) {
                _log.Error(cx);
            }
        }

        /// <summary>
        /// Both report files share a base name built from the report start date, one with .log and
        /// one with .csv. Each write has its own try, so one failure does not stop the next.
        /// </summary>
        static void WriteReport(CleanupReport report) {
            string logDir = LogHelper.GetLogDirectory();
            string suffixDate = report.StartDate.ToStringByDefaultLogFormat();
            var csvFilename = $"CleanupReport_{suffixDate}.log";
            string filePath = Path.Combine(logDir, csvFilename);
            try {
                var sb = new StringBuilder();
                sb.AppendLine($"StartDate:{report.StartDate}");
                sb.AppendLine($"StopDate:{report.StopDate}");
                // The total is the seconds between StartDate and StopDate, which is why Finished
                // must be called before this method.
                sb.AppendLine($"Total:" + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration((report.StopDate - report.StartDate).TotalSeconds));
                string env = string.Join("|", Environment.GetCommandLineArgs());
                sb.AppendLine($"Environment: {env}");
                sb.AppendLine();
                sb.AppendLine($"Has Errors: {report.HasErrors}");
                sb.AppendLine(report.GetFullText());
                string text = sb.ToString();
                File.WriteAllText(filePath, text);
            } catch (Exception ex) {
                _log.Error(ex);
            }

            try {
                // ChangeExtension swaps .log for .csv, giving the CSV file the same base name.
                var csvFilepath = Path.ChangeExtension(filePath, ".csv");
                string text = report.GetAsCSV();
                File.WriteAllText(csvFilepath, text);
            } catch (Exception ex) {
                _log.Error(ex);
            }

            try {
                var deleteFileByDateHelper = new DeleteFileByDateHelper();
                // This deletes report files in the log directory older than 28 days. The pattern
                // covers both the .log and the .csv files.
                deleteFileByDateHelper.DeleteFilesByDate(logDir, toDaysToKeep: 28, filePattern: "CleanupReport_*");
            } catch (Exception ex) {
                _log.Error(ex);
            }
        }

        public Program() {
        }
    }
}
