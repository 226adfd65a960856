/*
 * Runs one console master-data sync under a per-profile named lock. It checks the command line and
 * the database version, resolves the default profile, and then runs either only the jobs picked by
 * "Only..." switches or a full sync. A full sync imports through the configured external
 * datasources when any exist; otherwise it runs every ISyncMasterData type listed on each active
 * profile. Each report is written as log, CSV and HTML files in the log directory. Failures are
 * logged, mailed to administrators and written to the system log unless mailing is disabled by
 * switch.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.VersionUpdater;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;

namespace valreza.MasterDataSyncConsole
{
    /// <summary>
    /// Static entry point with no instance state: services are taken from the IoC kernel on each
    /// call, and switches are read from the process command line each time they are needed.
    /// </summary>
    public class SyncController
    {
        /// <summary>
        /// Shared logger for every method; WriteInfoMessage checks its info level to decide between
        /// the logger and the console writer.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SyncController));

        /// <summary>
        /// A null importMasterDataConfig is allowed and is passed on as null, except on the
        /// organization-texts path, which creates its own config. Every exception is caught here
        /// and turned into a fatal log entry plus an admin mail, so the caller never sees a throw.
        /// </summary>
        public static void SyncProfiles(ImportMasterDataConfig importMasterDataConfig = null)
        {
            try
            {
                // The arguments are read once here and reused for the lock and "Only..." switch
                // checks below; the helper methods read them again themselves.
                var args = Environment.GetCommandLineArgs();
                if (args.ArgumentExists("attachDebugger"))
                {
                    DebugCTTools.WaitForDebugger(false);
                }

                // All() on an empty DataToSync returns true, so an empty list is treated the same
                // as a list holding only "None".
                if (importMasterDataConfig != null &&
                    importMasterDataConfig.DataToSync.All(c => c == "None"))
                {
                    // The sync is not stopped here: after the log entry and an optional single
                    // debugger break, execution continues to the version check.
                    _log.ErrorFormat("No DATA to Sync by Parameter!");
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
                }

                // A failed version check throws OperationCanceledException, which lands in the
                // general catch below and is therefore logged and mailed.
                if (!DatabaseVersionHelper.IsDatabaseVersionOK())
                {
                    throw new OperationCanceledException("NeededUpdateApplicationClose");
                }

                // The default profile names the lock and the console title, and it is the profile
                // used by every "Only..." job; the full common sync instead loops over all active
                // profiles.
                var profileService = Kernel.Instance.Get<IProfileService>();
                var defaultProfile = profileService.GetDefaultProfile();

                // Show sync-profile name in console
                if (Environment.UserInteractive) { Console.Title += " Profile: " + defaultProfile.DisplayName; }

                // The lock name comes from the profile's display name, so runs for different
                // default profiles do not block one another.
                var lockFileName = GetLockFileName(defaultProfile);

                // The using disposes the lock on every exit from this block, including the early
                // returns and thrown exceptions.
                using (var mutexLock = new MutexTaskLock(lockFileName))
                {
                    // The timeout and retry count are passed straight to the lock helper; a false
                    // result means the lock was not obtained within those limits.
                    var isLockSet = mutexLock.TrySetLock(millisecondsTimeout: 1000, retryCount: 500);

                    if (!isLockSet)
                    {
                        // With /forceSync the run continues even though the lock is not held, so
                        // two syncs for the same profile can then overlap.
                        if (args.ArgumentExists("forceSync"))
                        {
                            _log.WarnFormat("Sync is already running -> new sync is forced by parameter.");
                        }
                        else
                        {
                            // A denied run returns quietly: no mail is sent and no system log
                            // entry is written, because the "Start DataSync" entry comes later.
                            _log.ErrorFormat("Sync is already running -> new sync is denied. Use /forceSync to force data sync");
                            return;
                        }
                    }

                    // Several "Only..." switches can be combined; they run in the fixed order
                    // below, and any one of them stops the full sync from running afterwards.
                    var executeSingleTypeOnly = false;
                    // Set by the receiver, goods-address and invoice-address jobs, so the
                    // recognition formats are rebuilt once after all of them rather than after
                    // each one.
                    bool addresseeRecognitionNeedsToBeUpdated = false;

                    if (args.ArgumentExists("OnlyCreateSenderGroups"))
                    {
                        // Sender groups are created before the "Start DataSync" system log entry,
                        // so this job alone is not preceded by that entry.
                        CreateSenderGroups(defaultProfile);
                        executeSingleTypeOnly = true;
                    }

                    WriteSystemLogEntry("Start DataSync", "Info");

                    if (args.ArgumentExists("OnlyCreatePersonalAccountData"))
                    {
                        CreatePersonalAccountData(defaultProfile);
                        executeSingleTypeOnly = true;
                    }

                    if (args.ArgumentExists("OnlyCreateReceiverData"))
                    {
                        CreateReceiverData(defaultProfile);
                        executeSingleTypeOnly = true;
                        addresseeRecognitionNeedsToBeUpdated = true;
                    }

                    if (args.ArgumentExists("OnlyCreateGoodsAddressData"))
                    {
                        CreateGoodsAddressData(defaultProfile);
                        executeSingleTypeOnly = true;
                        addresseeRecognitionNeedsToBeUpdated = true;
                    }

                    if (args.ArgumentExists("OnlyCreateInvoiceAddressData"))
                    {
                        CreateInvoiceAddressData(defaultProfile);
                        executeSingleTypeOnly = true;
                        addresseeRecognitionNeedsToBeUpdated = true;
                    }

                    if (args.ArgumentExists("OnlySynchronizeOrganizationvalreZaTexts"))
                    {
                        // This call replaces the DataToSync list of the config object it is given;
                        // it is safe here only because the single-type return follows.
                        SynchronizeOrganizationvalreZaTexts(importMasterDataConfig, defaultProfile);
                        executeSingleTypeOnly = true;
                    }

                    if (addresseeRecognitionNeedsToBeUpdated)
                    {
                        CreateAddresseeRecognitionFormats(defaultProfile);
                    }

                    if (executeSingleTypeOnly)
                    {
                        return;
                    }

                    // The choice is all-or-nothing: if even one datasource is configured, the
                    // external import runs and the per-profile ISyncMasterData types are not run
                    // at all.
                    var datasourceService = Kernel.Instance.Get<IDatasourceService>();
                    IList<IDatasource> datasources = datasourceService.GetAllDatasources();

                    if (datasources.Count > 0)
                    {
                        RunExternalDataImport(importMasterDataConfig, datasources);
                    }
                    else
                    {
                        RunCommonDataSync(importMasterDataConfig, profileService);
                    }
                }
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                // The more specific access-denied case is caught first, so its message can ask for
                // administrator rights; all other failures fall through to the general handler.
                var msg = "Abgleich wurde nicht wie erwartet ausgeführt. Bitte starten Sie die Anwendung mit Administratorrechten: " + unauthorizedAccessException.Message + ")";
                _log.Fatal(msg);
                SendMail(msg);
            }
            catch (Exception exeption)
            {
                var msg = $"Abgleich wurde nicht wie erwartet ausgeführt: {exeption.Message} (ERR: {exeption})";
                _log.Fatal(msg);
                SendMail(msg);
            }
        }

        /// <summary>
        /// Import data from external datasource
        /// </summary>
        private static void RunExternalDataImport(ImportMasterDataConfig importMasterDataConfig, IList<IDatasource> datasources)
        {
            // The external path works on import models converted from the datasources, filtered by
            // the skip switch before the import runs.
            var externalDataImportService = Kernel.Instance.Get<IExternalDataImportService>();
            var datasourceImportModels = DatasourceMapper.ConvertImportModel(datasources);
            RemoveDatasourcesToSkip(datasourceImportModels);
            var report = externalDataImportService.ImportExternalData(datasourceImportModels, importMasterDataConfig, true);
            // The report is marked finished before it is written, so the written files carry the
            // end of the run.
            report.Finished();
            WriteReport(report);

            // Report errors become an exception only after the files are written; SyncProfiles
            // then catches it and mails the error text.
            if (report.HasErrors)
            {
                var errorText = report.GetErrorText();
                throw new OperationCanceledException(errorText);
            }
        }

        /// <summary>
        /// Removes datasources (file) from sync by checking tool argument
        /// </summary>
        private static void RemoveDatasourcesToSkip(IList<IDatasourceImportModel> datasourceImportModels)
        {
            // Example: with a skip value of "Customers;Articles", a datasource titled "customers"
            // is removed, because titles are compared whole and case-insensitively. A title such
            // as "CustomersExtra" would not be removed.
            var syncTypesToSkip = GetArgumentValues("ISyncMasterDataToSkip");
            // The matches are collected into a separate list first, because removing items from
            // the list while enumerating it would throw.
            var datasourcesToSkip = datasourceImportModels
                .Where(datasource => syncTypesToSkip.Contains(datasource.Title, StringComparer.OrdinalIgnoreCase))
                .ToList();

            foreach (var datasourceToSkip in datasourcesToSkip)
            {
                datasourceImportModels.Remove(datasourceToSkip);
            }
        }

        private static void RunCommonDataSync(ImportMasterDataConfig importMasterDataConfig, IProfileService profileService)
        {
            // Per-type failures are collected here instead of thrown, so one failing type does not
            // stop the remaining types or profiles. The mails are sent only after every profile
            // has run.
            List<Exception> ExceptionList = new List<Exception>();
            try
            {
                foreach (var profile in profileService.GetAllActiveProfiles())
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    WriteInfoMessage("Run sync for Profile: " + profile.Name);
                    var sxMasterDataTypeNames = profile.SyncMasterDataTypeNames;
                    // A profile with no listed types still gets its timing messages and system log
                    // entry, showing a duration near zero.
                    if (sxMasterDataTypeNames != null && sxMasterDataTypeNames.Count > 0)
                    {
                        var assemblyService = Kernel.Instance.Get<IAssemblyService>();
                        // The switch values are re-read for each profile; they do not change
                        // during a run, so every profile is filtered the same way.
                        var syncTypesToSkip = GetArgumentValues("ISyncMasterDataToSkip");
                        var syncTypesToExecute = GetArgumentValues("ISyncMasterDataToExecute");
                        foreach (var syncMasterDataType in sxMasterDataTypeNames)
                        {
                            // The execute filter is applied before the skip filter, so a type
                            // named by both switches is skipped. An empty execute list means every
                            // type is allowed.
                            if (syncTypesToExecute.Length > 0)
                            {
                                var isTypeNameMatch = IsTypeNameMatch(syncTypesToExecute, syncMasterDataType);
                                if (!isTypeNameMatch)
                                {
                                    WriteInfoMessage("Do not Execute: " + syncMasterDataType + " by /ISyncMasterDataToExecute=...");
                                    continue;
                                }
                            }

                            if (syncTypesToSkip.Length > 0)
                            {
                                var isTypeNameMatch = IsTypeNameMatch(syncTypesToSkip, syncMasterDataType);
                                if (isTypeNameMatch)
                                {
                                    WriteInfoMessage("Skip: " + syncMasterDataType + " by /ISyncMasterDataToSkip=...");
                                    continue;
                                }
                            }

                            WriteInfoMessage("Run: " + syncMasterDataType);
                            try
                            {
                                // The type is created by name through the assembly service; a null
                                // result is turned into an exception so it is recorded like any
                                // other per-type failure.
                                var o = assemblyService.GetInterfaceObject<ISyncMasterData>(syncMasterDataType);
                                if (o == null)
                                {
                                    throw new ArgumentNullException("Fehler. ISyncMasterData Typ konnte nicht erstellt werden");
                                }
                                var report = o.Run(profile, importMasterDataConfig);
                                WriteReport(report);
                                if (report.HasErrors)
                                {
                                    var errorText = report.GetErrorText();
                                    // This throw is caught by the general catch just below, so a
                                    // report with errors becomes one more entry in the collected
                                    // list rather than ending the loop.
                                    throw new OperationCanceledException(errorText);
                                }
                            }
                            catch (SqlException sqlexeption)
                            {
                                // SQL errors get a shorter message without the stack text, while
                                // other errors append the full exception text.
                                var msg = $"Error '{sqlexeption.Message}' in ISyncMasterData '{syncMasterDataType}' for Profile '{profile}'";
                                _log.ErrorFormat(msg);
                                ExceptionList.Add(new OperationCanceledException(msg));
                            }
                            catch (Exception exeption)
                            {
                                var msg = $"Error '{exeption.Message}' in ISyncMasterData '{syncMasterDataType}' for Profile '{profile}' ({exeption})";
                                _log.ErrorFormat(msg);
                                ExceptionList.Add(new Exception(msg));
                            }
                        }
                    }

                    sw.Stop();
                    var logtext = string.Format("Finished DataSync in {0} Seconds", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed.TotalSeconds));
                    WriteInfoMessage(logtext);
                    WriteSystemLogEntry(logtext, "Info");
                }
                // Each collected failure is sent as its own mail, so three failing types produce
                // three mails.
                foreach (var exeption in ExceptionList)
                {
                    SendMail(exeption.Message);
                }
            }
            catch (Exception exeption)
            {
                // Reached only when something outside the per-type try fails, such as reading the
                // active profiles. In that case the failures collected so far are not mailed; only
                // this exception's message is.
                _log.FatalFormat("Abgleich ist nicht gelaufen! {0}", exeption);
                SendMail(exeption.Message);
            }
        }

        /// <summary>
        /// Schreibt eine Systemlogeintrag
        /// </summary>
        private static void WriteSystemLogEntry(string message, string logEntryType)
        {
            // Failures here are only logged, so a system log that cannot be reached never breaks
            // the sync or the error reporting that calls this.
            try
            {
                var svc_System = Kernel.Instance.Get<ISystemLogService>();
                svc_System.Insert("DataSync", message, logEntryType);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        private static string GetLockFileName (Profile defaultProfile)
        {
            // Lower-casing and stripping special characters before the name is used makes the lock
            // name depend only on the letters and digits that remain. Two display names differing
            // only in case or special characters therefore share one lock.
            var profileName = defaultProfile.DisplayName.ToLower().RemoveSpecialChars();
            string lockFileName =  "valreza.capturethis.synccontroller." + profileName + ".lock";
            return lockFileName;
        }

        private static void WriteReport(CommonDataExchangeReport report)
        {
            var logDirectory = LogHelper.GetLogDirectory();
            var filenamepart = report.StartDate.ToStringByDefaultLogFormat();
            // Despite the variable names, this name already ends in ".log"; ChangeExtension below
            // swaps that ending, so the log, CSV and HTML files share one base name.
            var filenameWithoutExtension = $"CommonDataExchangeReport_{filenamepart}.log";
            var logPathWithoutExtension = Path.Combine(logDirectory, filenameWithoutExtension);

            #region LOG-File

            // Each output is written in its own try, so a failure in one format still lets the
            // others and the cleanup run.
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine($"StartDate:{report.StartDate}");
                sb.AppendLine($"StopDate:{report.StopDate}");
                sb.AppendLine("Total:" + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration((report.StopDate - report.StartDate).TotalSeconds));
                // The full command line, including the executable path, is joined with "|" so the
                // report shows which switches produced it.
                var argsAsText = string.Join("|", Environment.GetCommandLineArgs());
                sb.AppendLine("Environment: " + argsAsText);
                sb.AppendLine();
                sb.AppendLine($"Has Errors: {report.HasErrors}");
                sb.AppendLine(report.GetFullText());
                var reportContent = sb.ToString();
                // WriteAllText overwrites an existing file, so two reports with the same formatted
                // start date keep only the later one.
                File.WriteAllText(logPathWithoutExtension, reportContent);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            #endregion

            #region CSV-File

            try
            {
                var logPathCsv = Path.ChangeExtension(logPathWithoutExtension, ".csv");
                var reportContent = report.GetAsCSV();
                File.WriteAllText(logPathCsv, reportContent);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            #endregion

            #region HTML-File

            try
            {
                var logPathHtml = Path.ChangeExtension(logPathWithoutExtension, ".html");
                var converter = new CommonDataExchangeReportToHtml();
                var reportContent = converter.GetAsHTML(report);
                File.WriteAllText(logPathHtml, reportContent);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            #endregion

            #region Delete old reports

            try
            {
                var deleteFileByDateHelper = new DeleteFileByDateHelper();
                // Old reports are removed from the log directory and all its subdirectories. Only
                // files matching the report name pattern are passed to the helper, with 28 as its
                // date limit.
                deleteFileByDateHelper.DeleteFilesByDate(logDirectory, 28, "CommonDataExchangeReport_*", SearchOption.AllDirectories);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            #endregion
        }

        private static string[] GetArgumentValues(string argumentName)
        {
            try
            {
                // Returns an empty array when the switch is absent, so callers can test Length
                // instead of null.
                var vals = Environment.GetCommandLineArgs().GetValueForArgument(argumentName);
                if (vals != null)
                {
                    // Example: a value of "A,B;;C" splits into "A", "B" and "C"; commas and
                    // semicolons both separate entries, and empty pieces are dropped.
                    var arr = vals.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    return arr;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            return new string[] { };
        }

        /// <summary>
        /// Matching is by ordinal, case-sensitive substring, unlike the whole-title match used for
        /// datasources. For example, "Supplier" matches "Sync.SupplierMasterData" but "supplier"
        /// does not. Blank entries are ignored, and one match is enough.
        /// </summary>
        private static bool IsTypeNameMatch(string[] syncTypesToSkip, string syncMasterDataType)
        {
            var result = false;
            foreach (var typeName in syncTypesToSkip)
            {
                if (!string.IsNullOrWhiteSpace(typeName))
                {
                    if (syncMasterDataType.Contains(typeName))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }


        private static void CreateSenderGroups(Profile profile)
        {
            _log.InfoFormat("Create Sendergroups started");
            var sw = new Stopwatch();
            sw.Start();
            // The report is set up for the "Supplier" data type only; its text is logged but not
            // written to report files.
            var config = new DataToSyncList { "Supplier" };
            var report = new CommonDataExchangeReport(config);
            var automaticSenderGroupCreator = new AutomaticSenderGroupCreator();
            automaticSenderGroupCreator.RunWithStoredProcedure(profile, report);
            _log.InfoFormat(report.GetFullText());
            sw.Stop();
            _log.InfoFormat("Create Sendergroups finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void CreateReceiverData(Profile profile)
        {
            _log.InfoFormat("Create Receiver Data started");
            var sw = new Stopwatch();
            sw.Start();
            // The four data-creation methods below resolve the same four services and differ only
            // in which creator class uses them.
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            var addressService = Kernel.Instance.Get<IAddressService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var receiverDataCreator = new ReceiverDataCreator(valueListService, valueListServiceTemp, addressService, clientService);
            receiverDataCreator.CreateData(profile);
            sw.Stop();
            _log.InfoFormat("Create Receiver Data finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void CreatePersonalAccountData(Profile profile)
        {
            _log.InfoFormat("Create PersonalAccount Data started");
            var sw = new Stopwatch();
            sw.Start();
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            var addressService = Kernel.Instance.Get<IAddressService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var personalAccountDataCreator = new PersonalAccountDataCreator(valueListService, valueListServiceTemp, addressService, clientService);
            personalAccountDataCreator.CreateData(profile);
            sw.Stop();
            _log.InfoFormat("Create PersonalAccount Data finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void CreateGoodsAddressData(Profile profile)
        {
            _log.InfoFormat("Create goods data started");
            var sw = new Stopwatch();
            sw.Start();
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            var addressService = Kernel.Instance.Get<IAddressService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var goodsAddressDataCreator = new GoodsAddressDataCreator(valueListService, valueListServiceTemp, addressService, clientService);
            goodsAddressDataCreator.CreateData(profile);
            sw.Stop();
            _log.InfoFormat("Create goods data finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void CreateInvoiceAddressData(Profile profile)
        {
            _log.InfoFormat("Create invoice data started");
            var sw = new Stopwatch();
            sw.Start();
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            var addressService = Kernel.Instance.Get<IAddressService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var invoiceAddressDataCreator = new InvoiceAddressDataCreator(valueListService, valueListServiceTemp, addressService, clientService);
            invoiceAddressDataCreator.CreateData(profile);
            sw.Stop();
            _log.InfoFormat("Create invoice data finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void CreateAddresseeRecognitionFormats(Profile profile)
        {
            // The recognition-format report covers both supplier and debitor data; like the
            // sender-group report, it is only logged.
            var config = new DataToSyncList
            {
                "Supplier",
                "Debitor"
            };
            var report = new CommonDataExchangeReport(config);
            var o = new AutomaticOrganizationLevelFormatCreator(report);
            o.CreateFormats(profile);
            _log.InfoFormat(report.GetFullText());
        }

        private static void SynchronizeOrganizationvalreZaTexts(ImportMasterDataConfig importMasterDataConfig, Profile defaultProfile)
        {
            _log.InfoFormat("Synchronize CompanyOrganizationvalreZaTexts started");
            var sw = new Stopwatch();
            sw.Start();

            // A null config is replaced by a new one, so this path works even when SyncProfiles
            // was called without a config.
            if (importMasterDataConfig == null)
            {
            importMasterDataConfig = new ImportMasterDataConfig();
            }
            // The existing DataToSync entries are discarded, so the synchronizer runs only on the
            // organization field names from the mapper, whatever was configured.
            importMasterDataConfig.DataToSync.Clear();
            importMasterDataConfig.DataToSync.AddRange(InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames());

            OrganizationvalreZaTextSynchronizer.Run(defaultProfile, importMasterDataConfig);
            sw.Stop();
            _log.InfoFormat("Synchronize CompanyOrganizationvalreZaTexts finished (in {0})", sw.Elapsed.ConvertToHumanReadableTimeDuration());
        }

        private static void SendMail(string message)
        {
            var args = Environment.GetCommandLineArgs();
            // With /SendMailDisabled neither the mail nor the "Error" system log entry is written;
            // only the console or log note remains.
            if (args.ArgumentExists("SendMailDisabled"))
            {
                _log.InfoFormatOrConsole("SendMailDisabled");
                return;
            }

            var svc_Mail = Kernel.Instance.Get<IMailService>();
            var subject = "Error in VALREZA-DATA SYNC";
            var body = subject + Environment.NewLine + message;
            // Every message goes out as an administrator-category mail with a fixed subject,
            // normal priority and the message appended below the subject in the body.
            svc_Mail.SendMail(subject, MailCategory.Administrator, body, true, MailPriority.Normal);

            WriteSystemLogEntry(message, "Error");
        }

        private static void WriteInfoMessage(string message)
        {
            //When logging to console, console is closed directly after execution, use console-writer
            if (_log.IsInfoEnabled)
            {
                // The message is passed as a format string, so braces in a profile or type name
                // are read as format markers by the logger.
                _log.InfoFormat(message);
            }
            else
            {
                //Use to console-writer if console-log not enabled in config
                ConsoleTools.WriteLine(message, true);
            }
        }
    }
}
