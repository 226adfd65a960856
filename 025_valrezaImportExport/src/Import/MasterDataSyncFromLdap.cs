/*
 * Imports master data for the company organisation levels from an LDAP directory through
 * RemoteLdapRepository and records progress in a CommonDataExchangeReport. Run narrows the
 * requested sync list to the levels CleanDataToSyncForLdap keeps, warms shared caches and
 * optionally imports level 2. It then repeats the client work once per level-2 key, or once with a
 * null key if there are none. For each key it settles the client-number list, imports level 3 per
 * client, and runs the full Import only for clients whose level-3 row matches that key, with
 * per-client address caches loaded before and cleared after. A failing client becomes a Fatal
 * report entry without stopping the run, and PostImportTasks runs once at the end.
 */
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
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
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using valreza.Learning.Domain;
using System.Data;
using valreza.Learning.Core.IServices.ValueLists;

namespace valreza.ImportExport.Import
{
    [Programmability("Stammdaten aus LDAP Verzeichnis importieren", 999999)]
    public class MasterDataSyncFromLdap : MasterDataSyncFromDataTableRepositoryBase, ISyncMasterData
    {
        private static readonly ILog Log = LogManager.GetLogger(
            typeof(MasterDataSyncFromLdap));

        public override CommonDataExchangeReport Run(
            Profile profile,
            ImportMasterDataConfig importMasterDataConfig = null)
        {
            // Without an explicit config the settings are built from the profile, so a caller can
            // pass only the profile.
            if(importMasterDataConfig == null)
            {
                importMasterDataConfig = BuildImportMasterDataConfigFromProfile(profile);
            }
            // The entries are copied into a new list, so the cleaning below changes this copy and
            // leaves importMasterDataConfig.DataToSync as it was. After cleaning, "Clients" is
            // never present, so the later checks for it are decided by CompanyOrganizationvalreZa3
            // alone.
            var dataToSync = new DataToSyncList();
            dataToSync.AddRange(importMasterDataConfig.DataToSync);

            //remove IsActive
            CleanDataToSyncForLdap(dataToSync);

            //InitReport
            var commonDataExchangeReport = new CommonDataExchangeReport(dataToSync);
            commonDataExchangeReport.Start();

            Log.InfoFormat("Run MasterData Sync");

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Log.InfoFormat("DataToSync: {0}", dataToSync);

            //Mandant Firma Organisationsebene

            using (var processStatus =
                new RemainingTimeCalculator(importMasterDataConfig.ClientNumbersToSync.Count))
            {
                // The address config mapping cache is set up once for the whole run. The address
                // and address mapping caches are rebuilt for every client further down.
                _log.InfoFormat("Init Caches started!");
                var cacheContainerManager = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                cacheContainerManager.IgnoredFieldsForStatistic.BeginUpdate();
                addressService.InitAddressConfigMappingCache();


                // This first repository serves the level-2, client and level-3 imports; each
                // client's full import below gets a fresh instance.
                IRemoteObjectRepository remoteObjectRepository;

                //LDAPImport
                remoteObjectRepository =
                    new RemoteLdapRepository(profile);

                //Org 2 einlesen
                if (dataToSync.Contains("CompanyOrganizationvalreZa2"))
                {
                    // A failure in the level-2 import is logged and swallowed, and the run goes on
                    // with whatever level-2 rows already exist.
                    try
                    {
                        this.ImportCompanyOrganizationvalreZa2(
                            commonDataExchangeReport,
                            remoteObjectRepository,
                            profile);
                    }
                    catch(Exception exc)
                    {
                        _log.Error(exc);
                    }
                }

                //Loop Org2
                var companyOrganizationvalreZaService =
                    IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
                // Asks for the level-2 row keys under Client.ValbeNorlientId and takes the first
                // list among the returned dictionary's values. An empty dictionary yields null.
                var companyOrganizationvalreZa2s = companyOrganizationvalreZaService.GetValueRowKeysForLevel(new List<string>()
            {
                "CompanyOrganizationvalreZa2"
            }, Client.ValbeNorlientId).Values.FirstOrDefault();

                // With no level-2 keys the loop runs exactly once with a null key, logged below as
                // an import without level-2 dependency.
                if (companyOrganizationvalreZa2s == null || companyOrganizationvalreZa2s.Count <= 0)
                {
                    companyOrganizationvalreZa2s = new List<string>
                {
                    null
                };
                }

                foreach (var col2Key in companyOrganizationvalreZa2s)
                {
                    //Org 3 einlesen: eigentlich nicht CompanyOrganizationvalreZa2 abhängig; Relation kommt von ParentRelation
                    if (col2Key == null)
                    {
                        _log.InfoFormat("Import ohne Abhängigkeit zu Firmen Organisationsebene 2 ausführen");
                    }
                    else
                    {
                        _log.InfoFormat("Import für Firmen Organisationsebene 2 #{0} durchführen", col2Key);
                    }
                    if (dataToSync.Contains("Clients") || dataToSync.Contains("CompanyOrganizationvalreZa3"))
                    {
                        try
                        {
                            // Clients are imported from the source only when
                            // MASTERDATA_IMPORT_ALL_CLIENTS_FROM_SOURCE is true; false is passed
                            // as its fallback.
                            var importClient = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_IMPORT_ALL_CLIENTS_FROM_SOURCE, false);
                            if (importClient)
                            {
                                this.ImportClients(
                                remoteObjectRepository,
                                profile,
                                col2Key);
                            }
                        }
                        catch (Exception exc)
                        {
                            Log.Error(exc);
                        }
                    }

                    // The client-number list lives on the config and persists across level-2 keys.
                    // An empty list is filled with the external numbers of all active clients
                    // during the first key, so every later key takes the else branch. Example:
                    // with two level-2 keys and no configured numbers, key one fills the list and
                    // key two calls GetOrCreateClient for each number.
                    if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
                    {
                        importMasterDataConfig.ClientNumbersToSync
                            .AddRange(
                            clientService.GetClients()
                                .Where(x => x.IsActive)
                                .Select(c => c.ExternalNumber));
                    }
                    else
                    {
                        for (int index = 0;
                            index < importMasterDataConfig.ClientNumbersToSync.Count;
                            index++)
                        {
                            // clientNumber is a local copy, so whatever GetOrCreateClient does to
                            // it through ref is not written back into the list. The returned
                            // client is not kept in this branch.
                            var clientNumber = importMasterDataConfig.ClientNumbersToSync[index];
                            var client = this.GetOrCreateClient(
                                profile,
                                clientService,
                                ref clientNumber);
                        }
                    }

                    if(dataToSync.Contains("Clients") || dataToSync.Contains("CompanyOrganizationvalreZa3"))
                    { 
                        for (int index = 0;
                            index < importMasterDataConfig.ClientNumbersToSync.Count;
                            index++)
                        {
                            // Level 3 is imported once per client number, with the current level-2
                            // key passed along.
                            var clientNumber = importMasterDataConfig.ClientNumbersToSync[index];
                            var client = this.GetOrCreateClient(
                                profile,
                                clientService,
                                ref clientNumber);

                            this.ImportCompanyOrganizationvalreZa3(
                                commonDataExchangeReport,
                                client,
                                remoteObjectRepository,
                                profile,
                                col2Key);
                        }
                    }

                    // Keeps level-3 rows whose CompanyOrganizationalUnit2 field exists and is
                    // either null or equal, as text, to the current key; rows lacking the field
                    // are dropped. With key "A", rows holding "A" or null pass and rows holding
                    // "B" do not.
                    var vrOfCltNo = companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa3")
                        .Where(valueRow => valueRow.RowData.ContainsKey("CompanyOrganizationalUnit2") && (valueRow.RowData["CompanyOrganizationalUnit2"] == null ||  valueRow.RowData["CompanyOrganizationalUnit2"].ToString() == col2Key) ).ToList();

                    for (int index = 0;
                        index < importMasterDataConfig.ClientNumbersToSync.Count;
                        index++)
                    {
                        var clientNumber = importMasterDataConfig.ClientNumbersToSync[index];

                        // A client number with no level-3 row under this key is skipped before the
                        // task counter starts, so it is neither timed nor counted.
                        if (vrOfCltNo.FirstOrDefault(valueRow => valueRow.Key == clientNumber) == null)
                        {
                            //Den Mandanten gibt es ganz offensichtlich nicht, er passt zu einem anderen Org 2
                            continue;
                        }

                        Stopwatch taskStopWatch = new Stopwatch();
                        taskStopWatch.Start();

                        // NewTaskStarted and TaskFinished bracket each processed client for
                        // RemainingTimeCalculator. An exception inside the try still reaches
                        // TaskFinished because the catch does not rethrow.
                        processStatus.NewTaskStarted();
                        try
                        {
                            _log.InfoFormat(
                                "Mandant #{0} geladen",
                                clientNumber);

                            //Change Saga - Transaktionaler Abgleich von Stammdaten pro Mandant
                            if (!importMasterDataConfig.ClientNumbersToSync.Contains(clientNumber))
                            {
                                _log.InfoFormat(
                                    "Mandant #{0} wird nicht synchronisiert",
                                    clientNumber);
                                continue;
                            }

                            _log.InfoFormat(
                                "Mandant #{0} wird synchronisiert",
                                clientNumber);

                            var client = this.GetOrCreateClient(
                                profile,
                                clientService,
                                ref clientNumber);

                            Stopwatch stopWatch = new Stopwatch();
                            stopWatch.Start();

                            // Address mapping and address caches are loaded for this client only;
                            // the timing covers just these two loads.
                            addressService
                                .InitAddressMappingCache(
                                    clientId: client.Id);

                            //InitAddressCache
                            addressService.InitAddressCache(
                                clientId: client.Id);

                            stopWatch.Stop();

                            _log.InfoFormat(
                                "Init Caches finished in {0}ms!",
                                stopWatch.ElapsedMilliseconds);

                            // These BeginUpdate calls pair with the EndUpdate calls after Import.
                            cacheContainerManager.AddressMapping.BeginUpdate();
                            cacheContainerManager.Address.BeginUpdate();


                            //LDAPImport
                            remoteObjectRepository =
                                new RemoteLdapRepository(profile);

                            // Import receives the cleaned sync list rather than the config's own
                            // list, together with the current level-2 key.
                            this.Import(
                                commonDataExchangeReport,
                                client,
                                remoteObjectRepository,
                                profile,
                                dataToSync,
                                col2Key);

                            var reportEntry = new ReportEntry(
                                clientNumber: client.ExternalNumber,
                                message: "Abgleich abgeschlossen!",
                                entryType: ReportEntryType.Success);
                            commonDataExchangeReport.ReportEntries.Add(
                                reportEntry);

                            cacheContainerManager.AddressMapping.EndUpdate();
                            cacheContainerManager.Address.EndUpdate();
                            // Clearing after EndUpdate leaves none of this client's entries in
                            // either cache when the next client's caches are loaded.
                            cacheContainerManager.AddressMapping.Clear();
                            cacheContainerManager.Address.Clear();

                            _log.InfoFormat(
                                "Mandant #{0} abgeschlossen",
                                clientNumber);
                        }
                        catch(Exception e)
                        {
                            // A failure for one client becomes a Fatal report entry with the
                            // exception attached, and the loop continues with the next client
                            // number.
                            var reportEntry = new ReportEntry(
                                clientNumber: clientNumber,
                                message: e.Message,
                                entryType: ReportEntryType.Fatal,
                                exception: e);
                            _log.Fatal(e);
                            commonDataExchangeReport.ReportEntries.Add(reportEntry);
                            // In an interactive session the run pauses 15 seconds after a failure;
                            // otherwise it goes straight on.
                            if (Environment.UserInteractive)
                            {
                                //Nicht kopieren von hier
                                Console.WriteLine("Warte 15 Sekunden!");
                                Thread.Sleep(15000);
                            }
                        }

                        processStatus.TaskFinished();

                        taskStopWatch.Stop();
                        // The remaining-time estimate is logged for every processed client and, in
                        // interactive sessions, printed to the console together with a progress
                        // line.
                        string statusLocal = "Estimated Rest:" + processStatus.RemainingTimeForTasksInSeconds().ConvertToHumanReadableTimeDuration();
                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine(statusLocal);
                            string localStatusDetail = taskStopWatch.Elapsed.ConvertToHumanReadableTimeDuration();
                            // Progress is the position in the whole client-number list with
                            // skipped numbers included: index 4 of 20 gives (5 / 20) * 100 =
                            // 25.00%.
                            double proVal = ((index + 1) / (double) importMasterDataConfig.ClientNumbersToSync.Count) * 100;
                            string str = string.Format("Abgleich für {0} in {1} ({2}/{3}={4:0.00}%)", clientNumber, localStatusDetail, index + 1, importMasterDataConfig.ClientNumbersToSync.Count, proVal);
                            Console.WriteLine(str);
                            ConsoleTools.FillLineWithChar('#');
                        }
                        _log.InfoFormat(
                            statusLocal);
                        // Reached for each client not skipped by a continue, whether its import
                        // succeeded or failed.
                        GarbageCollectorHelper.Collect(false);
                    }
                }
            }
            // Post-import work runs once, after all level-2 keys and after the time calculator has
            // been disposed. It receives the config with its client-number list, which may have
            // been filled during the run.
            PostImportTasks(profile, importMasterDataConfig, commonDataExchangeReport);

            commonDataExchangeReport.Finished();
            return commonDataExchangeReport;
        }

        /// <summary>
        /// Replaces the sync list with only the levels the directory import supports; Clients is
        /// folded into CompanyOrganizationvalreZa3, everything else is dropped.
        /// </summary>
        private void CleanDataToSyncForLdap(DataToSyncList dataToSync)
        {
            // Each check looks at the new list, which starts empty, so every level is added at
            // most once and the result is ordered 2, 3, 4, 5, 6, 7. Example:
            // {CompanyOrganizationvalreZa5, Clients, CompanyOrganizationvalreZa2} becomes
            // {CompanyOrganizationvalreZa2, CompanyOrganizationvalreZa3,
            // CompanyOrganizationvalreZa5}.
            var dataToSyncCleaned = new DataToSyncList();
            if (dataToSync.Contains("CompanyOrganizationvalreZa2") && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa2"))
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa2");
            }
            if ((dataToSync.Contains("Clients") || dataToSync.Contains("CompanyOrganizationvalreZa3"))
                && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa3")
)
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa3");
            }
            if (dataToSync.Contains("CompanyOrganizationvalreZa4") && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa4"))
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa4");
            }
            if (dataToSync.Contains("CompanyOrganizationvalreZa5") && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa5"))
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa5");
            }
            if (dataToSync.Contains("CompanyOrganizationvalreZa6") && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa6"))
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa6");
            }
            if (dataToSync.Contains("CompanyOrganizationvalreZa7") && !dataToSyncCleaned.Contains("CompanyOrganizationvalreZa7"))
            {
                dataToSyncCleaned.Add("CompanyOrganizationvalreZa7");
            }

            // The caller's list object is emptied and refilled in place, so Run's reference sees
            // the result. An input holding none of these names ends up empty.
            dataToSync.Clear();
            dataToSync.AddRange(dataToSyncCleaned);
        }
    }
}
