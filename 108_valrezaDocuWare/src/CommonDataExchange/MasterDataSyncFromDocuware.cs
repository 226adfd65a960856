/*
 * Imports master data from a Docuware-backed repository for a list of client numbers and collects
 * the outcome in a report. Run builds the import configuration from the profile when none is
 * given, and falls back to all active clients when the configuration lists no client numbers. For
 * each client it resolves or creates the client, initialises that client's address caches, and
 * runs the import between BeginUpdate and EndUpdate on the address caches. A failure for one
 * client is stored as an error entry and the loop moves on to the next client. PostImportTasks
 * runs once after every client has been handled, and then the report is finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.AF.Core;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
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

namespace valreza.DocuWare.CommonDataExchange
{
	[Programmability("Stammdaten aus Docuware API importieren", 999999)]
	public class MasterDataSyncFromDocuware : MasterDataSyncFromDataTableRepositoryBase, ISyncMasterData
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(MasterDataSyncFromDocuware));

		public override CommonDataExchangeReport Run(Profile profile, ImportMasterDataConfig importMasterDataConfig = null)
		{
			if (importMasterDataConfig == null)
			{
				importMasterDataConfig = BuildImportMasterDataConfigFromProfile(profile);
			}

			var dataToSync = new DataToSyncList();
			dataToSync.AddRange(importMasterDataConfig.DataToSync);
			var report = new CommonDataExchangeReport(dataToSync);
			report.Start();
			Log.InfoFormat("Run MasterData Sync");
			var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
			Log.InfoFormat("DataToSync: {0}", dataToSync);

			// The calculator is sized from the client count at this point, before an empty list is
			// filled with the active clients below.
			using (var remainingTimeCalculator = new RemainingTimeCalculator(importMasterDataConfig.ClientNumbersToSync.Count))
			{
				_log.InfoFormat("Init Caches started!");
				var cache = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
				var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

				cache.IgnoredFieldsForStatistic.BeginUpdate();
				addressService.InitAddressConfigMappingCache(true);

				IRemoteObjectRepository provider = null;
				// An empty list means every active client, added by its external number.
				if (importMasterDataConfig.ClientNumbersToSync.Count == 0)
				{
					importMasterDataConfig.ClientNumbersToSync.AddRange(clientService.GetClients().Where(x => x.IsActive).Select(c => c.ExternalNumber));
				}

				for (int i = 0; i < importMasterDataConfig.ClientNumbersToSync.Count; i++)
				{
					var stopwatch = new Stopwatch();
					stopwatch.Start();
					remainingTimeCalculator.NewTaskStarted();
					var clientNumber = importMasterDataConfig.ClientNumbersToSync[i];
					try
					{
						_log.InfoFormat("Mandant #{0} geladen", clientNumber);
						if (!importMasterDataConfig.ClientNumbersToSync.Contains(clientNumber))
						{
							_log.InfoFormat("Mandant #{0} wird nicht synchronisiert", clientNumber);
							continue;
						}
						_log.InfoFormat("Mandant #{0} wird synchronisiert", clientNumber);
						// clientNumber is passed by reference, so the log lines and error entries
						// below use whatever value GetOrCreateClient leaves in it.
						var ocrClient = GetOrCreateClient(profile, clientService, ref clientNumber);

						var innerStopwatch = new Stopwatch();
						innerStopwatch.Start();

						addressService.InitAddressMappingCache(true, ocrClient.Id);
						addressService.InitAddressCache(true, ocrClient.Id);

						innerStopwatch.Stop();
						_log.InfoFormat("Init Caches finished in {0}ms!", innerStopwatch.ElapsedMilliseconds);

						// The time for the cache initialization is already included in the log row above!
						cache.AddressMapping.BeginUpdate();
						cache.Address.BeginUpdate();

						// A new repository is built from the profile for each client.
						provider = new DocuwareRepository(profile);
						Import(report, ocrClient, provider, profile, dataToSync);

						var client = ocrClient;
						var reportEntry = new ReportEntry(client.ExternalNumber, "Abgleich abgeschlossen!");
						report.ReportEntries.Add(reportEntry);

						// Clearing after each client means the next client's
						// InitAddressMappingCache and InitAddressCache calls start from empty
						// caches.
						cache.AddressMapping.EndUpdate();
						cache.Address.EndUpdate();
						cache.AddressMapping.Clear();
						cache.Address.Clear();

						_log.InfoFormat("Mandant #{0} abgeschlossen", clientNumber);
					}
					catch (Exception ex)
					{
						// The exception is caught per client, so one failing client adds an error
						// entry and the loop continues.
						var reportEntry = new ReportEntry(clientNumber, ex.Message, ReportEntryType.Error, ex);
						_log.Fatal(ex);
						report.ReportEntries.Add(reportEntry);
						// The pause only happens in an interactive session, so a service run is
						// not delayed.
						if (Environment.UserInteractive)
						{
							Console.WriteLine("Warte 15 Sekunden!");
							Thread.Sleep(TimeSpan.FromSeconds(15));
						}
					}

					remainingTimeCalculator.TaskFinished();
					stopwatch.Stop();
					var timeRemainingText = "Estimated Rest:" + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(remainingTimeCalculator.RemainingTimeForTasksInSeconds());
					if (Environment.UserInteractive)
					{
						Console.WriteLine(timeRemainingText);
						// For example, with i = 2 and 8 clients, 3 / 8.0 * 100 shows as 37.50%.
						var percentFinished = (((i + 1) / (double)importMasterDataConfig.ClientNumbersToSync.Count)) * 100;
						var humanReadableTimeDuration = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed);
						Console.WriteLine("Abgleich für {0} in {1} ({2}/{3}={4:0.00}%)", clientNumber, humanReadableTimeDuration, i + 1, importMasterDataConfig.ClientNumbersToSync.Count, percentFinished);
						ConsoleTools.FillLineWithChar('#');
					}

					_log.InfoFormat(timeRemainingText);
					// A collection runs after every client, whether it succeeded or failed.
					GarbageCollectorHelper.Collect(false);
				}
			}

			// These tasks run once, after the loop and outside the per-client exception handling.
			PostImportTasks(profile, importMasterDataConfig, report);
			report.Finished();
			return report;
		}
	}
}
