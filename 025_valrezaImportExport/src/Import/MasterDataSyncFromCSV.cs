/*
 * Runs a master-data import whose source is a set of CSV files reached through network shares
 * mapped from the profile's custom settings. It first imports organisation level 2 when requested,
 * then repeats the remaining work for each level-2 key. For each key, that work is the optional
 * client import, the level-3 import per listed client, and then the per-client import of the rows
 * that belong to that key. The entity cache's IgnoredFieldsForStatistic stays in update mode for
 * the whole run. The address caches are filled, put in update mode, and cleared again around each
 * client.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.NetworkShares;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.ImportExport.RemoteObjectRepository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using Ninject;
using valreza.Learning.Core.IServices.ValueLists;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Spezialisierung für CSV Quellen
    /// </summary>
    [Programmability("Stammdaten aus CSV Ordner importieren (Orderpfad über Prefix, Dateiendung über Postfix setzen!)", 999999)]
    public class MasterDataSyncFromCSV : MasterDataSyncFromDataTableRepositoryBase, ISyncMasterData
    {

        #region Prepare Environment

        /// <summary>
        /// Entries from this class are written under the logger for the MasterDataSyncFromSQL type,
        /// not under this class's own type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MasterDataSyncFromSQL));

        /// <summary>
        /// Collects every step's outcome in one CommonDataExchangeReport and returns it after
        /// PostImportTasks has run and the report is marked finished. Exceptions from single steps
        /// or clients are logged and recorded rather than thrown, so one failing client does not
        /// stop the others.
        /// </summary>
        public override CommonDataExchangeReport Run(Profile profile,
                                                     ImportMasterDataConfig importMasterDataConfig = null)
        {
            // Without an explicit config, the DataToSync selection and client list come from the
            // profile.
            if (importMasterDataConfig == null)
                importMasterDataConfig = BuildImportMasterDataConfigFromProfile(profile);

            var dataToSync = importMasterDataConfig.DataToSync;
            var pDataExchangeReport = new CommonDataExchangeReport(dataToSync);

            // Start is called before any entry is added and is paired with Finished just before
            // the return.
            pDataExchangeReport.Start();

            pDataExchangeReport.ReportEntries.Add(new ReportEntry("", $"Start {typeof(MasterDataSyncFromCSV)}",
                                                                  ReportEntryType.Debug));

            // dieser sync arbeitet auf dem Dateisystem, verbinde die notwendigen Shares!
            var mapSharesController = new MapSharesController();
            // The shares must be mapped before either repository is created, because the
            // repositories read their CSV files from the file system.
            mapSharesController.MapShares(profile.CustomSettings);

            _log.InfoFormat("Run MasterData Sync");

            // Dienste für Aufbau einholen
            var clientsService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            _log.InfoFormat("DataToSync: {0}", dataToSync);

            // The estimator is sized by the client count read once at this point, before any
            // SelectClientsToSync call further down. If the list is still empty here, the
            // estimator starts with zero tasks.
            using (var taskTimeEstimator =
                   new RemainingTimeCalculator(importMasterDataConfig.ClientNumbersToSync.Count))
            {
                _log.InfoFormat("Init Caches started!");
                var cacheContainer = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                // This BeginUpdate is paired with the EndUpdate after the level-2 loop, so it
                // covers every level-2 key and every client.
                cacheContainer.IgnoredFieldsForStatistic.BeginUpdate();
                addressService.InitAddressConfigMappingCache();

                // This profile-wide repository serves level 2, the client import and the level-3
                // import. Per-client work uses a separate repository built further down.
                var remoteRepository = new RemoteCsvRepositoryFactory().CreateRemoteObjectRepository(profile);

                #region Import Company Org Col 2

                // prüfen ob diese Ebene für den Sync enabled ist
                if (dataToSync.Contains("CompanyOrganizationvalreZa2"))
                {
                    // A failed level-2 import is only logged, and the companies are still
                    // processed with whatever level-2 rows already exist.
                    try
                    {
                        // Build Level 2 first
                        ImportCompanyOrganizationvalreZa2(pDataExchangeReport, remoteRepository, profile);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }


                #endregion

                #region Import Companies

                var companyOrganizationvalreZaService = IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
                // Only the first list in the returned dictionary is used. It is asked for the
                // single level "CompanyOrganizationvalreZa2" under Client.ValbeNorlientId.
                var col2Keys = companyOrganizationvalreZaService
                              .GetValueRowKeysForLevel(new List<string>()
                                                       {
                                                               "CompanyOrganizationvalreZa2",
                                                       },
                                                       Client
                                                          .ValbeNorlientId)
                              .Values.FirstOrDefault();

                // With no level-2 keys, a list holding one null takes their place. The loop then
                // runs exactly once, matching only level-3 rows whose level-2 value is null.
                if (col2Keys == null || col2Keys.Count <= 0)
                {
                    col2Keys = new List<string>()
                               {
                                       null
                               };
                }

                // Everything below repeats for each level-2 key. With three keys, for example, the
                // level-3 import and the per-client loop each run three times over the same client
                // list.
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


                    if (dataToSync.Contains("Clients") ||
                        dataToSync.Contains("CompanyOrganizationvalreZa3"))
                    {
                        try
                        {
                            // Even when Clients or level 3 is selected, clients are pulled from
                            // the source only if the profile setting is true.
                            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants
                                                                   .MASTERDATA_IMPORT_ALL_CLIENTS_FROM_SOURCE))
                            {
                                ImportClients(remoteRepository, profile, col2Key);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }


                    // An empty client list is handed to SelectClientsToSync. Otherwise every
                    // listed number is passed to GetOrCreateClient. Because clientNumber is a
                    // local copy, any change made through ref stays out of the list.
                    if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
                    {
                        SelectClientsToSync(importMasterDataConfig, clientsService);
                    }
                    else
                    {
                        for (var clientIndex = 0;
                             clientIndex < importMasterDataConfig.ClientNumbersToSync.Count;
                             clientIndex++)
                        {
                            var clientNumber = importMasterDataConfig.ClientNumbersToSync[clientIndex];
                            var client = GetOrCreateClient(profile, clientsService, ref clientNumber);
                        }
                    }

                    // The level-3 rows are imported per client before the filter below reads them
                    // back from the service, so rows added here are visible to that filter.
                    if (dataToSync.Contains("Clients") ||
                        dataToSync.Contains("CompanyOrganizationvalreZa3"))
                    {
                        for (var clientIndex = 0;
                             clientIndex < importMasterDataConfig.ClientNumbersToSync.Count;
                             clientIndex++)
                        {
                            var clientNumber = importMasterDataConfig.ClientNumbersToSync[clientIndex];
                            var client = GetOrCreateClient(profile, clientsService, ref clientNumber);
                            ImportCompanyOrganizationvalreZa3(pDataExchangeReport,
                                                              client,
                                                              remoteRepository,
                                                              profile,
                                                              col2Key);
                        }
                    }


                    #region Rebuild Clients

                    var col3vRows =
                            companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa3");

                    // Keeps level-3 rows that have a CompanyOrganizationalUnit2 entry whose value
                    // is null or whose text equals col2Key. When col2Key is null, only rows with a
                    // null value pass, because ToString() of a non-null value never equals null.
                    // Rows lacking the entry are always dropped.
                    col3vRows = col3vRows.Where(valueRow =>
                                                        {
                                                            return
                                                                    valueRow.RowData.ContainsKey(
                                                                            "CompanyOrganizationalUnit2") &&
                                                                    (valueRow.RowData["CompanyOrganizationalUnit2"]
                                                                     == null ||
                                                                     valueRow.RowData["CompanyOrganizationalUnit2"]
                                                                             .ToString() ==
                                                                     col2Key);
                                                        })
                                         .ToList();

                    // Times the whole client loop for the current level-2 key, for the summary
                    // entry after the loop.
                    var watch = Stopwatch.StartNew();

                    for (var clientIndex = 0;
                         clientIndex < importMasterDataConfig.ClientNumbersToSync.Count;
                         clientIndex++)
                    {
                        var clientNumber = importMasterDataConfig.ClientNumbersToSync[clientIndex];

                        // A client is processed only if a filtered level-3 row has its number as
                        // Key. Without one, the client is skipped before its timer starts and
                        // before the estimator counts it.
                        var valueRow = col3vRows.FirstOrDefault(row =>
                                                                        row.Key == clientNumber);
                        if (valueRow == null) continue;

                        var sw = new Stopwatch();
                        sw.Start();

                        // NewTaskStarted is paired with TaskFinished after the try/catch, which
                        // also runs when the import throws.
                        taskTimeEstimator.NewTaskStarted();

                        try
                        {
                            _log.InfoFormat("Mandant #{0} geladen", clientNumber);
                            if (!importMasterDataConfig.ClientNumbersToSync.Contains(clientNumber))
                            {
                                _log.InfoFormat("Mandant #{0} wird nicht synchronisiert",
                                                clientNumber);
                                continue;
                            }

                            _log.InfoFormat("Mandant #{0} wird synchronisiert", clientNumber);


                            // The client is resolved again here, so its Id is available for the
                            // cache initialisation below.
                            var client = GetOrCreateClient(profile, clientsService, ref clientNumber);

                            pDataExchangeReport.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                                                                                  "Start for Client " +
                                                                                  client.ExternalNumber +
                                                                                  " sync",
                                                                                  ReportEntryType.Debug));

                            var sw2 = new Stopwatch();
                            sw2.Start();

                            // Both address caches are loaded for this client only, with true
                            // passed to each call. The time taken is measured separately in sw2.
                            addressService.InitAddressMappingCache(true, client.Id);
                            addressService.InitAddressCache(true, client.Id);

                            sw2.Stop();

                            _log.InfoFormat("Init Caches finished in {0}ms!", sw2.ElapsedMilliseconds);

                            // The address caches stay in update mode for this client's Import and
                            // leave it before they are cleared.
                            cacheContainer.AddressMapping.BeginUpdate();
                            cacheContainer.Address.BeginUpdate();

                            // Built for each company so the source prefix and postfix point at
                            // that company's CSV files. The profile-wide repository stays as it is
                            // for the next level-2 iteration.
                            var clientRemoteRepository = new RemoteCsvRepositoryFactory()
                                              .CreateRemoteObjectRepository(profile, clientNumber);

                            // The client's source folder is opened in Explorer only on a developer
                            // PC in an interactive session. A failure there is only a warning and
                            // does not affect the import.
                            if (DebugTools.IsDeveloperPC() && Environment.UserInteractive)
                            {
                                try
                                {
                                    var path = clientRemoteRepository.SourcePrefix;

                                    if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                                    {
                                        ExplorerController.OpenAndRememberExplorer(path);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    _log.Warn(exception);
                                }
                            }

                            // Records the file pattern as SourcePrefix, asterisks, then
                            // SourcePostfix, showing where the files for this client are expected.
                            pDataExchangeReport.Add(new ReportEntry(client.ExternalNumber,
                                                                    "Search for Datasource with " +
                                                                    clientRemoteRepository.SourcePrefix + "******" +
                                                                    clientRemoteRepository.SourcePostfix +
                                                                    " (Prefix******Postfix)",
                                                                    ReportEntryType.Debug));

                            // Runs the actual data import for the selected DataToSync entries. It
                            // uses the per-client repository and passes the current level-2 key.
                            Import(pDataExchangeReport,
                                   client,
                                   clientRemoteRepository,
                                   profile,
                                   dataToSync,
                                   col2Key);

                            // The duration is taken from sw, which started before the caches were
                            // loaded, so cache loading is included.
                            var reportEntry = new ReportEntry(client.ExternalNumber,
                                                              "Abgleich abgeschlossen in " +
                                                              HumanReadableTimeDuration
                                                                     .ConvertToHumanReadableTimeDuration(sw
                                                                              .Elapsed),
                                                              ReportEntryType.Debug);

                            pDataExchangeReport.Add(reportEntry);

                            cacheContainer.AddressMapping.EndUpdate();
                            cacheContainer.Address.EndUpdate();

                            // Clearing the caches after each client keeps one client's addresses
                            // from staying in memory while the next one runs.
                            cacheContainer.AddressMapping.Clear();
                            cacheContainer.Address.Clear();

                            _log.InfoFormat("Mandant #{0} abgeschlossen", clientNumber);
                        }
                        catch (Exception ex)
                        {
                            // The error is recorded under the client number, because the client
                            // object may not exist when the failure happened.
                            var reportEntry = new ReportEntry(clientNumber, ex.Message,
                                                              ReportEntryType.Error,
                                                              ex);
                            _log.Fatal(ex);

                            pDataExchangeReport.ReportEntries.Add(reportEntry);

                            // In an interactive session a failing client causes a 15-second pause
                            // before the loop goes on. Unattended runs continue at once.
                            if (Environment.UserInteractive)
                            {
                                Console.WriteLine("Warte 15 Sekunden!");
                                System.Threading.Thread.Sleep(15000);
                            }
                        }

                        // Counting the task as finished after either outcome keeps the
                        // remaining-time estimate based on all clients attempted.
                        taskTimeEstimator.TaskFinished();

                        sw.Stop();

                        var msg = "Estimated Rest:" +
                                  HumanReadableTimeDuration
                                         .ConvertToHumanReadableTimeDuration(taskTimeEstimator
                                                                                     .RemainingTimeForTasksInSeconds());

                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine(msg);

                            var calculateStatus = clientIndex + 1;
                            // The percentage is based on the loop position, not on clients
                            // actually imported. The double cast prevents integer division: at
                            // index 2 of 8 clients, 3 / 8.0 * 100 = 37.5, where integer division
                            // would give 0.
                            var progress = (calculateStatus /
                                            (double)importMasterDataConfig.ClientNumbersToSync
                                                                          .Count) *
                                           100;

                            var durationHumanReadable = HumanReadableTimeDuration
                                                       .ConvertToHumanReadableTimeDuration(sw.Elapsed);

                            Console.WriteLine(
                                    "Abgleich für {0} in {1} ({2}/{3}={4:0.00}%)",
                                    clientNumber,
                                    durationHumanReadable,
                                    clientIndex + 1,
                                    importMasterDataConfig.ClientNumbersToSync.Count,
                                    progress);
                            ConsoleTools.FillLineWithChar();
                        }

                        // The remaining-time estimate is logged in interactive and unattended runs
                        // alike.
                        _log.InfoFormat(msg);

                        // Two entries are added per processed client: its own duration and a
                        // running "n/total" count against the full list.
                        pDataExchangeReport.ReportEntries.Add(new ReportEntry("Firma " +
                                                                              clientNumber +
                                                                              " in " +
                                                                              HumanReadableTimeDuration
                                                                                     .ConvertToHumanReadableTimeDuration(sw
                                                                                              .Elapsed) +
                                                                              " importiert"));

                        pDataExchangeReport.ReportEntries.Add(new ReportEntry(
                                                                      string.Format(
                                                                              "{0}/{1} Firmen importiert",
                                                                              clientIndex + 1,
                                                                              importMasterDataConfig
                                                                                     .ClientNumbersToSync
                                                                                     .Count)));

                        // A collection is forced after each client to release the memory used
                        // during its import.
                        GarbageCollectorHelper.Collect();
                    }

                    #endregion

                    // The count is the full list length for this level-2 key, including numbers
                    // skipped for lack of a level-3 row.
                    pDataExchangeReport.ReportEntries.Add(new ReportEntry(
                                                                  string.Format(
                                                                          "{0} Firmen in {1} importiert",
                                                                          importMasterDataConfig.ClientNumbersToSync.Count,
                                                                          HumanReadableTimeDuration
                                                                                 .ConvertToHumanReadableTimeDuration(watch
                                                                                          .Elapsed))));
                }

                #endregion

                // Ends the update started before level 2, after all keys and clients are done.
                cacheContainer.IgnoredFieldsForStatistic.EndUpdate();
            }

            // Runs after the using block has disposed the estimator, once for the whole run and
            // not per level-2 key.
            PostImportTasks(profile, importMasterDataConfig, pDataExchangeReport);

            // Marks the report finished, pairing with Start, before it is returned to the caller.
            pDataExchangeReport.Finished();

            return pDataExchangeReport;
        }

        #endregion


    }
}
