/*
 * Synchronizes master data from SQL sources into the local client, address and organization-level
 * stores, and returns a report of the run. Run imports level-2 organization values once through a
 * profile-wide SQL unit of work. It then repeats the client work once per level-2 key, or once
 * with a null key when there are none. For each key it may import clients and level-3 values,
 * keeps the level-3 value rows belonging to that key, and syncs every matching client through its
 * own SQL unit of work, with address caches filled for that client and reset afterwards. The
 * ignored-fields statistic cache stays in update mode across all keys, and PostImportTasks runs
 * only after the profile-wide unit of work is disposed.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.ValueLists;
namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Marks the class as a programmable master-data import; all of its own logic is in Run, which
    /// relies on helpers from the base class.
    /// </summary>
    [Programmability("Stammdaten aus SQL Datenbank importieren", 999999)]
    public class MasterDataSyncFromSQL : MasterDataSyncFromDataTableRepositoryBase, valreza.Learning.Core.IServices.Programmability.ISyncMasterData
    {
        /// <summary>
        /// Shared by every run of this class; messages for the console go through the OrConsole
        /// variants.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MasterDataSyncFromSQL));

        /// <summary>
        /// Builds the config from the profile when none is passed. The returned report has been
        /// started and finished and holds info and fatal entries for each step and client.
        /// Exceptions from the level-2 import, the client import and each client's sync are caught,
        /// logged and recorded, so one failing client does not stop the others.
        /// </summary>
        public override CommonDataExchangeReport Run(Profile profile, ImportMasterDataConfig importMasterDataConfig = null)
        {
            if (importMasterDataConfig == null)
                importMasterDataConfig = this.BuildImportMasterDataConfigFromProfile(profile);
            // Contains on this value decides which parts run, for example "Clients" or the
            // organization level names.
            var dataToSync = importMasterDataConfig.DataToSync;

            var report = new CommonDataExchangeReport(dataToSync);
            report.Start();

            report.ReportEntries.Add(new ReportEntry("", $"Start {typeof(MasterDataSyncFromSQL)}", ReportEntryType.Info));

            _log.InfoFormat("Run MasterData Sync");

            // Resolved once and shared by SelectClientsToSync and every GetOrCreateClient call
            // below.
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();


            _log.InfoFormat("DataToSync: {0}", dataToSync);

            // Sized by the configured client count at this point. Each processed client calls
            // NewTaskStarted and TaskFinished, and the remaining-time estimate is read after each
            // one.
            using (var progress = new RemainingTimeCalculator(importMasterDataConfig.ClientNumbersToSync.Count))
            {
                _log.InfoFormat("Init Caches started!");

                var cache = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                // Matched by the EndUpdate after the level-2 loop, so this cache stays in update
                // mode for every key and client.
                cache.IgnoredFieldsForStatistic.BeginUpdate();
                // The address config mapping cache is loaded once per run, while the address
                // mapping and address caches are loaded per client inside the loop.
                addressService.InitAddressConfigMappingCache(true);


                // get clients from sql-source
                var remoteSqlRepositoryFactory = new RemoteSqlRepositoryFactory();
                // Created with an empty second argument, whereas the per-client factories below
                // receive the client number. This connection serves the level-2, client and
                // level-3 imports.
                var valbeNorlientUnitOfWorkFactory =
                    remoteSqlRepositoryFactory.CreateUnitOfWorkFactory(profile, ""); //SQL-Profile

                using (var unitOfWorkValbeNorlient = valbeNorlientUnitOfWorkFactory.Create())
                {
                    var valbeNorlientSqlRepository = new SimpleSQLRepositoryFactory().CreateSimpleSQLRepository(unitOfWorkValbeNorlient, profile,
                        "");

                    // Runs once per run, before the level-2 keys are read below. A failure is
                    // logged and the run continues without committing.
                    if (dataToSync.Contains("CompanyOrganizationvalreZa2"))
                    {
                        try
                        {
                            this.ImportCompanyOrganizationvalreZa2(report, valbeNorlientSqlRepository, profile);
                            unitOfWorkValbeNorlient.Commit();
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }

                    var col2Repo = IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
                    // Only the first value list returned for the level under ValbeNorlientId is
                    // used.
                    var col2Keys = col2Repo
                        .GetValueRowKeysForLevel(new List<string> { "CompanyOrganizationvalreZa2" }, Client.ValbeNorlientId).Values
                        .FirstOrDefault();
                    if (col2Keys == null || col2Keys.Count <= 0)
                    {
                        // A single null key makes the loop below run once, without a level-2
                        // dependency.
                        col2Keys = new List<string> { null };
                    }

                    foreach (var col2Key in col2Keys)
                    {

                        if (col2Key == null)
                        {
                            _log.InfoFormat("Import ohne Abhängigkeit zu Firmen Organisationsebene 2 ausführen");
                        }
                        else
                        {
                            _log.InfoFormat("Import für Firmen Organisationsebene 2 #{0} durchführen", col2Key);
                        }

                        // The client import needs one of these data names and also the profile
                        // setting. After success it commits; on failure it only logs, so the steps
                        // below still run.
                        if ((dataToSync.Contains("Clients") ||
                             dataToSync.Contains("CompanyOrganizationvalreZa3")))
                        {
                            try
                            {
                                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_IMPORT_ALL_CLIENTS_FROM_SOURCE, false))
                                {
                                    this.ImportClients(valbeNorlientSqlRepository, profile, col2Key);
                                    unitOfWorkValbeNorlient.Commit();
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }

                        // With no configured numbers, SelectClientsToSync receives the config and
                        // the service. Otherwise GetOrCreateClient is called per number.
                        // clientNumber is a local copy passed by ref, so a change made by the call
                        // never reaches the list entry.
                        if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
                            SelectClientsToSync(importMasterDataConfig, clientService);
                        else
                            for (var i = 0; i < importMasterDataConfig.ClientNumbersToSync.Count; i++)
                            {
                                var clientNumber = importMasterDataConfig.ClientNumbersToSync[i];
                                var client =
                                    this.GetOrCreateClient(profile, clientService, ref clientNumber);
                            }

                        if ((dataToSync.Contains("Clients") ||
                             dataToSync.Contains("CompanyOrganizationvalreZa3")))
                        {
                            // Imports level-3 values for each configured client, scoped to the
                            // current level-2 key.
                            for (var i = 0; i < importMasterDataConfig.ClientNumbersToSync.Count; i++)
                            {
                                var clientNumber = importMasterDataConfig.ClientNumbersToSync[i];
                                var client =
                                    this.GetOrCreateClient(profile, clientService, ref clientNumber);
                                this.ImportCompanyOrganizationvalreZa3(report, client, valbeNorlientSqlRepository, profile, col2Key);
                            }
                        }

                        // A row whose CompanyOrganizationalUnit2 is "7" is kept for key "7". A row
                        // with a null value is kept for every key, null included. A row without
                        // the field is never kept. With a null key, a non-null value's ToString is
                        // compared with null and fails, so only null-valued rows remain.
                        var level3ValueRows = col2Repo.GetValueRowsForLevel("CompanyOrganizationvalreZa3").ToList()
                            .Where(valueRow => valueRow.RowData.ContainsKey("CompanyOrganizationalUnit2") &&
                                               (valueRow.RowData["CompanyOrganizationalUnit2"] == null ||
                                                valueRow.RowData["CompanyOrganizationalUnit2"].ToString() == col2Key)).ToList();

                        // Only logged; the client loop below then runs zero times.
                        if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
                        {
                            _log.Error("Keine Firmen für Import gesetzt");
                        }

                        if (level3ValueRows.Count == 0)
                        {
                            if (col2Key == null)
                            {
                                _log.WarnFormatOrConsole("Keine OE3-Werte ohne Firmen Organisationsebene 2");
                            }
                            else
                            {
                                _log.WarnFormatOrConsole("Keine OE3-Werte für Firmen Organisationsebene 2 #{0}", col2Key);
                            }
                        }

                        // Times the whole client loop for this key; clientsw times a single
                        // client.
                        Stopwatch sw = Stopwatch.StartNew();
                        // each client
                        for (var i = 0; i < importMasterDataConfig.ClientNumbersToSync.Count; i++)
                        {
                            var clientNumber = importMasterDataConfig.ClientNumbersToSync[i];
                            // Leading zeros are ignored on both sides, so client "00123" matches a
                            // row keyed "123". An unmatched client is skipped before
                            // NewTaskStarted, so it adds no progress task and no per-client report
                            // entries.
                            if (level3ValueRows.FirstOrDefault(valueRow => valueRow.Key.TrimStart('0') == clientNumber.TrimStart('0')) == null)
                            {
                                _log.Warn("Skip Company: " + clientNumber + " - Not found in CompanyOrganizationvalreZa3-ValueList");
                                continue;
                            }

                            var clientsw = new Stopwatch();
                            clientsw.Start();
                            // Stays false if an exception occurs before both BeginUpdate calls, so
                            // finally then skips EndUpdate but still clears.
                            var addressCachesInUpdate = false;

                            progress.NewTaskStarted();
                            try
                            {
                                // log client
                                _log.InfoFormat("Mandant #{0} geladen", clientNumber);

                                // skip client if unnecessary
                                if (!importMasterDataConfig.ClientNumbersToSync.Contains(clientNumber))
                                {
                                    _log.InfoFormat("Mandant #{0} wird nicht synchronisiert", clientNumber);
                                    continue;
                                }

                                _log.InfoFormat("Mandant #{0} wird synchronisiert", clientNumber);

                                // each data source per client
                                var clientNumberSqlUnitOfWorkFactory =
                                    remoteSqlRepositoryFactory.CreateUnitOfWorkFactory(profile, clientNumber); //SQL-Profile

                                using (var remoteVfpUnitOfWork = clientNumberSqlUnitOfWorkFactory.Create())
                                {
                                    // Because clientNumber is passed by ref, the logs and report
                                    // entries below use whatever value the call leaves in it.
                                    var client = this.GetOrCreateClient(profile, clientService, ref clientNumber);

                                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Start for Client " + client.ExternalNumber + "!",
                                        ReportEntryType.Info));

                                    var swsw = new Stopwatch();
                                    swsw.Start();
                                    // Loaded for this client's id before update mode begins.
                                    // finally clears both caches, so addresses from one client
                                    // never reach the next.
                                    addressService.InitAddressMappingCache(true, client.Id);
                                    addressService.InitAddressCache(true, client.Id);
                                    swsw.Stop();
                                    _log.InfoFormat("Init Caches finished in {0}ms!", swsw.ElapsedMilliseconds);

                                    cache.AddressMapping.BeginUpdate();
                                    cache.Address.BeginUpdate();
                                    addressCachesInUpdate = true;

                                    // Bound to this client's unit of work, so the commit below
                                    // covers what Import does through it.
                                    var clientSqlRepository = remoteSqlRepositoryFactory.CreateRemoteObjectRepository(profile, clientNumber, remoteVfpUnitOfWork);


                                    _log.InfoFormat("MasterDataSync_SQL_CommandTimeoutInSeconds: {0}", clientSqlRepository.CommandTimeoutInSeconds);

                                    this.Import(report, client, clientSqlRepository, profile, dataToSync, col2Key);


                                    var reportEntry =
                                        new ReportEntry(client.ExternalNumber,
                                            "Abgleich abgeschlossen in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(clientsw.Elapsed),
                                            ReportEntryType.Info);
                                    report.ReportEntries.Add(reportEntry);

                                    // Reached only if Import and the report entry succeed. On an
                                    // exception, using disposes the unit of work without a commit.
                                    remoteVfpUnitOfWork.Commit();
                                }

                                // log finish
                                _log.InfoFormatOrConsole(string.Format("Mandant #{0} abgeschlossen {1}/{2}", clientNumber, i + 1,
                                    importMasterDataConfig.ClientNumbersToSync.Count));
                            }
                            catch (SqlException ex)
                            {
                                // SQL errors are recorded as fatal with their message, and only
                                // the message is logged. The loop then goes on to the next client,
                                // first waiting 15 seconds when the session is interactive.
                                var reportEntry = new ReportEntry(clientNumber, ex.Message, ReportEntryType.Fatal, ex);
                                _log.Fatal(ex.Message);
                                report.ReportEntries.Add(reportEntry);

                                if (System.Environment.UserInteractive)
                                {
                                    Console.WriteLine("Warte 15 Sekunden!");
                                    Thread.Sleep(15000);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any other exception is handled the same way, except that the
                                // whole exception is logged.
                                var reportEntry = new ReportEntry(clientNumber, ex.Message, ReportEntryType.Fatal, ex);
                                _log.Fatal(ex);
                                report.ReportEntries.Add(reportEntry);

                                if (System.Environment.UserInteractive)
                                {
                                    Console.WriteLine("Warte 15 Sekunden!");
                                    Thread.Sleep(15000);
                                }
                            }
                            finally
                            {
                                // The address caches are ended and cleared on success and on
                                // errors, so the next client starts empty.
                                if (addressCachesInUpdate)
                                {
                                    cache.AddressMapping.EndUpdate();
                                    cache.Address.EndUpdate();
                                }

                                cache.AddressMapping.Clear();
                                cache.Address.Clear();
                            }

                            // Reached after success and after a caught error, so a failed client
                            // still counts as finished for the estimate.
                            progress.TaskFinished();

                            clientsw.Stop();

                            var logText = "Estimated Rest:" +
                                          HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(progress.RemainingTimeForTasksInSeconds());

                            if (System.Environment.UserInteractive)
                            {
                                ConsoleTools.WriteLine(logText);
                                // Converting to double avoids integer division, which would give 0
                                // for 3/8. With i = 2 and 8 clients: 3 / 8 * 100 = 37.5, printed
                                // as "3/8=37.50%".
                                var currentStateInPercent = Convert.ToDouble(i + 1) / Convert.ToDouble(importMasterDataConfig.ClientNumbersToSync.Count) * 100;
                                var humanReadableString = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(clientsw.Elapsed);
                                Console.WriteLine("Abgleich für {0} in {1} ({2}/{3}={4:0.00}%)",
                                    clientNumber, humanReadableString, i + 1, importMasterDataConfig.ClientNumbersToSync.Count,
                                    currentStateInPercent);
                                ConsoleTools.FillLineWithChar('#');
                            }

                            _log.InfoFormatOrConsole(logText);

                            // Each processed client adds two info entries: its duration and a
                            // running count i + 1 of the total. The total includes clients skipped
                            // above.
                            report.ReportEntries.Add(new ReportEntry(
                                "Firma " + clientNumber + " in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(clientsw.Elapsed) +
                                " importiert", ReportEntryType.Info));

                            report.ReportEntries.Add(new ReportEntry($"{i + 1}/{importMasterDataConfig.ClientNumbersToSync.Count}" + " Firmen importiert",
                                ReportEntryType.Info));

                            // Collection runs after every client, once its caches have been
                            // cleared.
                            GarbageCollectorHelper.Collect();
                        } //importMasterDataConfig.ClientNumbersToSync

                        // One summary per level-2 key. The count is the full configured list,
                        // skipped clients included, and the time is from sw, started before this
                        // key's client loop.
                        report.ReportEntries.Add(new ReportEntry(
                            $"{importMasterDataConfig.ClientNumbersToSync.Count} Firmen in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}" +
                            " importiert", ReportEntryType.Info));

                    } //foreach col2Key

                    // Ends the update mode begun before the level-2 loop, once every key has been
                    // processed.
                    cache.IgnoredFieldsForStatistic.EndUpdate();
                } //unitOfWorkValbeNorlient
            }

            // Runs after both using blocks are disposed, with the same config and report. Finished
            // then closes the report before it is returned.
            MasterDataSyncFromSQL.PostImportTasks(profile, importMasterDataConfig, report);

            report.Finished();

            return report;
        }
    }
}
