/*
 * Runs a master-data import client by client and collects the results in a report. It takes or
 * builds an import config, and fills an empty client list with the external numbers of all active
 * clients. For each client it gets or creates the client record, refreshes that client's address
 * caches and hands a fresh AmadeusRepository to the inherited Import. The address and
 * address-mapping caches are in update mode during each import and are cleared afterwards. A
 * failure for one client is logged and reported, and the loop goes on to the next client.
 * PostImportTasks then runs once, and the report is closed and returned.
 */
namespace valreza.DatexAmadeus.CommonDataExchange;

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Formatting;
using CaptureThis.Common.Assemblies;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.DatexAmadeus.Shared;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Workflow.Core;
using Ninject;
using Client = valreza.Learning.Domain.Entities.Addresses.Clients.Client;

/// <summary>
/// <p>Add a general hook to sync master data from Amadeus</p>
/// </summary>
[Programmability("Stammdaten aus DATEX Amadeus RestAPI importieren", 999999)]
public class MasterDataSyncFromAmadeus : MasterDataSyncFromDataTableRepositoryBase, ISyncMasterData
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(MasterDataSyncFromAmadeus));

    /// <inheritdoc />
    public override CommonDataExchangeReport Run(Profile profile, ImportMasterDataConfig importMasterDataConfig = null)
    {
        // A null config is built from the profile; a passed config is used as given, and its
        // client list may be extended below.
        importMasterDataConfig ??= BuildImportMasterDataConfigFromProfile(profile);
        var dataToSync = new DataToSyncList();
        // Report and Import both get this one list built from the config's entries.
        dataToSync.AddRange(importMasterDataConfig.DataToSync);
        var report = new CommonDataExchangeReport(dataToSync);
        report.Start();
        _log.InfoFormat("Run MasterData Sync");
        var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

        _log.InfoFormat("DataToSync: {0}", dataToSync);
        using var remainingTimeCalculatorClients = new RemainingTimeCalculator(importMasterDataConfig.ClientNumbersToSync.Count);

        _log.InfoFormat($"Init Caches started!");
        var cache = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
        var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
        cache.IgnoredFieldsForStatistic.BeginUpdate();
        // The mapping-config cache is refreshed once per run; the per-client caches are refreshed
        // inside the loop.
        addressService.InitAddressConfigMappingCache(refresh: true);
        IRemoteObjectRepository repository = null;

        // Wenn der ClientNumbersToSync leer ist dann alle (aktiven) Clients synchronisieren.
        // Anmerkung: Über den Web-UI wird diese Liste mit den Clients gefüllt welche für die DataToSync definiert sind. Dieser Aufruf hier kommt aus der ScheduledTask Service.
        if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
        {
            // Only active clients are taken, and their ExternalNumber values become the loop's
            // client numbers.
            importMasterDataConfig.ClientNumbersToSync.AddRange(clientService.GetClients().Where(x => x.IsActive).Select(c => c.ExternalNumber));
        }

        #region MandantenSync
        for (var index = 0; index < importMasterDataConfig.ClientNumbersToSync.Count; index++)
        {
            var clientSyncTimer = new Stopwatch();
            clientSyncTimer.Start();
            remainingTimeCalculatorClients.NewTaskStarted();
            var clientNumber = importMasterDataConfig.ClientNumbersToSync[index];
            try
            {
                _log.InfoFormat("Mandant #{0} geladen", clientNumber);
                if (!importMasterDataConfig.ClientNumbersToSync.Contains(clientNumber))
                {
                    _log.InfoFormat("Mandant #{0} wird nicht synchronisiert", clientNumber);
                    continue;
                }
                _log.InfoFormat("Mandant #{0} wird synchronisiert", clientNumber);
                // clientNumber is passed by ref, so later log lines and the error entry use the
                // number as GetOrCreateClient leaves it.
                var client = GetOrCreateClient(profile, clientService, ref clientNumber);
                var initClientCachesTimer = new Stopwatch();
                initClientCachesTimer.Start();
                // Refreshing both caches for this client's Id before the import lets lookups
                // during Import see this client's current addresses.
                addressService.InitAddressMappingCache(refresh: true, clientId: client.Id);
                addressService.InitAddressCache(refresh: true, clientId: client.Id);
                initClientCachesTimer.Stop();
                _log.InfoFormat("Init Caches finished in {0}ms!", initClientCachesTimer.ElapsedMilliseconds);
                cache.AddressMapping.BeginUpdate();
                cache.Address.BeginUpdate();
                // A new repository per client starts with an empty per-source table cache, so keys
                // loaded for one client are not read for another.
                repository = new AmadeusRepository(profile);
                Import(report, client, repository, profile, dataToSync);
                var cdReport = new ReportEntry(client.ExternalNumber, "Abgleich abgeschlossen!");
                report.ReportEntries.Add(cdReport);
                // EndUpdate comes before Clear, so the cached addresses of this client are dropped
                // before the next client starts.
                cache.AddressMapping.EndUpdate();
                cache.Address.EndUpdate();
                cache.AddressMapping.Clear();
                cache.Address.Clear();
                _log.InfoFormat("Mandant #{0} abgeschlossen", clientNumber);
            }
            catch (Exception ex)
            {
                // The error entry carries the client number and the exception; the catch swallows
                // it so the remaining clients still run.
                var mapEntry = new ReportEntry(clientNumber, ex.Message, ReportEntryType.Error, ex);
                _log.Fatal(ex);
                report.ReportEntries.Add(mapEntry);
                // Only when running with a console does a failure pause the run for 15 seconds.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine("Warte 15 Sekunden!");
                    System.Threading.Thread.Sleep(15000);
                }
            }

            // Runs for both success and failure, so the remaining-time estimate counts every
            // client.
            remainingTimeCalculatorClients.TaskFinished();
            clientSyncTimer.Stop();

            var info = "Estimated Rest:" + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(remainingTimeCalculatorClients.RemainingTimeForTasksInSeconds());
            if (Environment.UserInteractive)
            {
                System.Console.WriteLine(info);
                // Progress is based on the 1-based position; with 8 clients, index 2 gives 3/8*100
                // = 37.50%.
                var percent = (double)(index + 1) / importMasterDataConfig.ClientNumbersToSync.Count * 100;
                var timeAsString = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(clientSyncTimer.Elapsed);
                System.Console.WriteLine("Abgleich für {0} in {1} ({2}/{3}={4:0.00}%)", clientNumber, timeAsString, index + 1, importMasterDataConfig.ClientNumbersToSync.Count, percent);
                ConsoleTools.FillLineWithChar();
            }
            _log.InfoFormat(info);
            // Forces a collection after each client, after the caches were cleared.
            GarbageCollectorHelper.Collect();
        }
        #endregion MandantenSync

        // Runs once after all clients, also when some of them failed.
        PostImportTasks(profile, importMasterDataConfig, report);

        report.Finished();
        return report;
    }
}
