/*
 * Collects machine, user, culture, hardware, process, build, database, revision and licensing
 * details and stores each one as an application setting whose key starts with "_SYSTEMINFO_".
 * WriteEnvironmentInfosToAppSettings resolves the settings service from the kernel and loads the
 * settings once. It then passes that object and the service to CreateOrUpdateSetting for every
 * value, so each value is set on the shared settings object and persisted on its own.
 * WriteRevision and WriteLicenseInfo run last and use the same pair. All work sits in one try
 * block, so a failure stops the remaining writes but keeps those already persisted.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using valreza.Learning.Core.IServices.Licensing;
using Ninject;


namespace valreza.Learning.Core.Services
{
    public static class AppSettingInfoWriter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AppSettingInfoWriter));

        public static void WriteEnvironmentInfosToAppSettings(bool force)
        {
            // Without force, the run happens only when one of the two environment checks returns
            // true; otherwise it logs that it is disabled and returns without touching any
            // setting.
            if (!force && !DebugTools.IsValrezaPC() && !DebugCTTools.IsAutomatedTestServer())
            {
                _log.InfoFormat("WriteEnvironmentInfosToAppSettings=Disabled");
                return;
            }

            // Any exception from here on is logged and swallowed, so callers never see a failure;
            // settings written before the failing step remain stored while later ones are skipped.
            try
            {

                _log.InfoFormat("WriteEnvironmentInfosToAppSettings");

                var appSettingsService = Kernel.Instance.Get<IAppSettingsService>();
                var appSettings = appSettingsService.GetSettings();

                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_MachineName", Environment.MachineName);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_UserDomainName", Environment.UserDomainName);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_UserName", Environment.UserName);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_OSVersion", Environment.OSVersion);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_CurrentCulture", Thread.CurrentThread.CurrentCulture);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_CurrentUICulture", Thread.CurrentThread.CurrentUICulture);

                var totalSpaceInGbForRootDrive = SystemInfo.TotalSpaceInGBForRootDrive;
                // CPU and RAM are stored as readable text with units, e.g. 8 processors give "8
                // Cores", and the disk entry below combines root drive and size as "drive=size
                // GB".
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_CPU", $"{SystemInfo.ProcessorCount} Cores");
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_RAM", $"{SystemInfo.TotalPhysicalMemoryInMB} MB");

                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_DISK", $"{SystemInfo.RootDrive}={totalSpaceInGbForRootDrive} GB");
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_ProcessName", Process.GetCurrentProcess().ProcessName);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_ExecutablePath", SystemInfo.RootPath);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_AssemblyFileVersion", VersionHelper.GetAssemblyFileVersion());
                // Build date and capture time share the pattern "yyyy.MM.dd HH:mm": a dotted date
                // with four-digit year and 24-hour time to the minute.
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_Builddate", BuildDateTool.RetrieveLinkerTimestamp().ToString("yyyy.MM.dd HH:mm"));
                // Arguments are joined with single spaces and no quoting, so an argument that
                // itself contains spaces cannot be told apart in the stored text.
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_CommandLineArgs", string.Join(" ", Environment.GetCommandLineArgs()));

                var dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                // Server and catalog come from the connection the factory last set up, not from a
                // new query against the database.
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_DatabaseServer", dbConnectionFactory.LastSetupDbConnection.Server);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_DatabaseCatalog", dbConnectionFactory.LastSetupDbConnection.Catalog);
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_DateOfSystemInfo", DateTime.Now.ToString("yyyy.MM.dd HH:mm"));

                // Revision and licence info are written after all environment values, so a failure
                // in the licensing service cannot prevent those values from being stored.
                WriteRevision(appSettings, appSettingsService);
                WriteLicenseInfo(appSettings, appSettingsService);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// Writes the licence status, storing "OK" when the check has no message; interval and
        /// document counters are added only for limited licences, and the check timestamp is
        /// written in both cases.
        /// </summary>
        private static void WriteLicenseInfo(AppSettings appSettings, IAppSettingsService appSettingsService)
        {
            var licensingService = Kernel.Instance.Get<ILicensingService>();
            var licensingStatus = licensingService.GetLicensingStatus();
            var ovCheckResult = licensingStatus.LicenseOveruseCheckResult;

            if (ovCheckResult.IsUnlimited)
            {
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_STATUS", ovCheckResult.Message ?? "OK");
            }
            else
            {
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_STATUS", ovCheckResult.Message ?? "OK");
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_INTERVAL", $"{ovCheckResult.IntervalStart}-{ovCheckResult.IntervalEnd}");
                // "N0" formats with culture-specific thousands grouping and no decimals, e.g.
                // 12345 becomes "12,345" under an English culture.
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_SIZE_TOTAL_PER_INTERVAL", licensingStatus.CurrentIntervalCounter.ToString("N0"));
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_SIZE_USED_IN_INTERVAL", ovCheckResult.DocumentsUsedInInterval.ToString("N0"));
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_SIZE_REMAINING_IN_INTERVAL", ovCheckResult.DocumentsRemainingInInterval.ToString("N0"));
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_DAILY_DOCUMENT_RATIO", ovCheckResult.DailyDocumentRatio.ToString());
                // The yearly estimate is nullable; when it has no value, null is passed on as the
                // setting value.
                CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_ESTIMATED_DOCUMENTS_PER_YEAR", ovCheckResult.EstimatedDocumentsPerYear?.ToString("N0"));
            }

            CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_LIC_DATE", DateTime.Now.ToString("yyyy.MM.dd HH:mm"));
        }

        /// <summary>
        /// Reads REVISION.log relative to the process's current working directory; a missing, empty
        /// or whitespace-only file writes nothing and leaves any earlier revision setting
        /// untouched. The text is stored exactly as read, including any trailing line break.
        /// </summary>
        private static void WriteRevision(AppSettings appSettings, IAppSettingsService appSettingsService)
        {
            var filename = "REVISION.log";

            if (File.Exists(filename))
            {
                var revision = File.ReadAllText(filename);
                if (!string.IsNullOrWhiteSpace(revision))
                {
                    CreateOrUpdateSetting(appSettings, appSettingsService, "_SYSTEMINFO_REVISION", revision);
                }
            }
        }

        /// <summary>
        /// Sets the value on the in-memory settings object, then persists the returned setting
        /// through the service, so both the local object and the stored settings carry each value.
        /// </summary>
        private static void CreateOrUpdateSetting(AppSettings appSettings, IAppSettingsService appSettingsService, string key, object value)
        {
            var appSetting = AppSettingsExtension.SetAppSettingValue(appSettings, key, value);
            appSettingsService.InsertOrUpdate(appSetting);
        }

    }
}
