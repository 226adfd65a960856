/*
 * Builds per-supplier statistic overviews and refreshes stored statistic monitor results. Overview
 * data for one supplier comes from separate sender, doctype, field and table queries over a set of
 * archive ids, which CreateStatisticOverviewDataContainer then combines. GetArchiveIdsToAnalyze
 * chooses those ids from profile settings and caps them at 100 distinct entries. The refresh
 * methods load visible supplier monitor results for the default profile's clients, filter and
 * order them, and hand them to UpdateStatisticMonitorResult, which processes them one at a time
 * within an optional time budget. A separate export builds a DataTable of fingerprint keywords per
 * sender.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Workflow.Core.Exceptions;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Net.Mime;

namespace valreza.Learning.Core.Services
{
	// ReSharper disable once ClassCanBeSealed.Global
	public partial class StatisticService : ServiceBase.ServiceBase,
		IStatisticService
	{
		/// <summary>
		/// Gathers the sender, doctype, field and table lists for one monitor result and merges
		/// them into a container. Profile, client and address type are read from the monitor result
		/// rather than passed in. Field data covers only the header fields that
		/// GetStatisticHeaderFields returns for a list holding just senderFieldId.
		/// </summary>
		private StatisticOverviewDataContainer GetFieldOverviewData(
			StatisticMonitorResult statisticMonitorResult,
			Profile profile, Supplier supplier,
			int senderFieldId,
			List<string> archiveIds,
			IUnitOfWork uow,
			IStatisticRepository statisticRepository)
		{
			// The second argument, true, is passed as the fallback value for this profile setting.
			var showFreeformFieldInTraining = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.SHOW_FREEFORM_IN_TRAINING, true);

			var profileId = statisticMonitorResult.ProfileId;
			var clientId = statisticMonitorResult.ClientId;
			var addressType = statisticMonitorResult.AddressType;

			var dataForSender = GetStatisticOverviewDatasForSupplier(supplier, profileId, clientId, addressType, archiveIds, true);
			var dataForDoctype = GetStatisticOverviewDataForDoctype(supplier, profileId, clientId, addressType, archiveIds, true, null, true);

			var headerFieldIds = GetStatisticHeaderFields(uow, profile, new List<int> { senderFieldId }).ToList();
			var dataForFields = GetFieldOverviewDatas(statisticMonitorResult, archiveIds, headerFieldIds, statisticRepository, showFreeformFieldInTraining);
			var dataForTables = GetStatisticOverviewDataForTables(supplier, profileId, clientId, addressType, archiveIds);
			// The file count is archiveIds.Count, so it matches the number of ids passed in.
			StatisticOverviewDataContainer container = CreateStatisticOverviewDataContainer(dataForSender, dataForDoctype, dataForFields, dataForTables, archiveIds.Count);
			return container;
		}

		/// <summary>
		/// Public variant for the learning tool. It takes profile, client and address type as
		/// separate arguments, uses GetStatisticOverviewDataForSender for the sender part, and
		/// takes field data from the supplier instead of from a header field list.
		/// </summary>
		public StatisticOverviewDataContainer GetStatisticOverviewDataForLearningTool(Supplier supplier,
			int profileId, int clientId,
			AddressType addressType, List<string> archiveIds)
		{
			var dataForSender = GetStatisticOverviewDataForSender(supplier, profileId, clientId, addressType, archiveIds);
			var dataForDoctype = GetStatisticOverviewDataForDoctype(supplier, profileId, clientId, addressType, archiveIds, true, null, true);
			var dataForFields = GetStatisticOverviewDataForFields(supplier, profileId, clientId, addressType, archiveIds, true);
			var dataForTables = GetStatisticOverviewDataForTables(supplier, profileId, clientId, addressType, archiveIds);
			StatisticOverviewDataContainer container = CreateStatisticOverviewDataContainer(dataForSender, dataForDoctype, dataForFields, dataForTables, archiveIds.Count);
			return container;
		}

		/// <summary>
		/// Both overview builders funnel through here. SplittFieldOverviewData works on the
		/// container, so it runs only after Initialize has filled it.
		/// </summary>
		private StatisticOverviewDataContainer CreateStatisticOverviewDataContainer(
			List<StatisticOverviewData> dataForSender,
			List<StatisticOverviewData> dataForDoctype,
			List<StatisticOverviewData> dataForFields,
			List<StatisticOverviewData> dataForTables,
			int fileCount)
		{
			var container = new StatisticOverviewDataContainer();
			container.Initialize(dataForSender, dataForDoctype, dataForFields, dataForTables, fileCount);
			SplittFieldOverviewData(container);
			return container;
		}

		/// <summary>
		/// Returns the archive ids to evaluate. Ids are selected only for Classification and
		/// Inbasket. Every other address type keeps an empty list and can at most log a warning.
		/// Both settings are read with fallback arguments: 20 for the file quota and 0 for the day
		/// range.
		/// </summary>
		private List<string> GetArchiveIdsToAnalyze(Profile profile, AddressType addressType, IDocumentService documentService, Supplier supplier, IStatisticRepository statisticRepository)
		{
			var statisticEvaluationFileCount = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA, 20);
			var statisticDaysToAnalyse = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.STATISTIC_DAYS_TO_ANALYSE, 0);

			var archiveIds = new List<string>();
			if (addressType == AddressType.Classification || addressType == AddressType.Inbasket)
			{
				// A positive day range takes precedence over the file quota. For example, 7 days
				// selects ids since now minus 7 days, while 0 uses the quota path with 20 files.
				if (statisticDaysToAnalyse > 0)
				{
					var since = DateTime.Now.AddDays(-statisticDaysToAnalyse);
					archiveIds = documentService.GetArchiveIdsBySupplierId(supplier.Id, since);
				}
				else
				{
					archiveIds = GetArchiveIdsFieldIdsAndProfileForStatistic(
						supplier, statisticRepository, statisticEvaluationFileCount);
				}
			}

			// An empty result only logs a warning and never throws. Inbasket always warns on an
			// empty list. Other types warn only when the supplier is not in a sender group.
			if (addressType == AddressType.Inbasket)
			{
				if (!archiveIds.Any())
				{
					var msg = string.Format("Keine Belege für Absendergruppe {0} vorhanden", supplier);
					_log.WarnFormat(msg);
					DebugCTTools.WriteLine4Debug(msg);
				}
			}
			else
			{
				if (!supplier.IsInSenderGroup)
				{
					if (!archiveIds.Any())
					{
						var msg = string.Format("Keine Belege für Absender {0} vorhanden (ggf. gerade in der Erkennung)", supplier);
						_log.WarnFormat(msg);
						DebugCTTools.WriteLine4Debug(msg);
					}
				}
			}


			// Duplicates are removed before the cap, so 150 ids containing 60 repeats give 90.
			// With 250 unique ids, the first 100 in list order are kept.
			archiveIds = archiveIds.Distinct().Take(100).ToList();

			return archiveIds;
		}

		/// <summary>
		/// Produces one row per supplier fingerprint. Suppliers with ClientId &lt;= 0 are included
		/// whatever clientIds holds. The client name cell is null when no loaded client matches the
		/// supplier's ClientId.
		/// </summary>
		public DataTable GetClassificationKeywordsPerSender(List<int> clientIds)
		{
			var dt = new DataTable();
			var colClientName = dt.Columns.Add("Mandant");
			var colSenderName = dt.Columns.Add("Sender");
			var colSenderId = dt.Columns.Add("No");
			var colMatch = dt.Columns.Add("Matching Quote");
			// Holds the keyword columns in the order they were created and is shared by all rows,
			// so column "Keyword n" always holds the n-th keyword of each fingerprint.
			var cols = new List<DataColumn>();
			var fpSrvice = ServiceFactory.Get<IFingerprintService>();
			var clientService = ServiceFactory.Get<IClientService>();
			var clients = clientService.GetClients()
				.Where(x => clientIds.Contains(x.Id)).ToList();
			var supplierService = ServiceFactory.Get<ISupplierService>();

			_log.Info("Start Loading Suppliers");
			var suppliers = supplierService.GetSuppliers(true).OrderBy(x => x.Name).ToList();
			_log.Info("Loaded Suppliers");
			foreach (var supplier in suppliers)
			{
				if (supplier.ClientId <= 0 || clientIds.Contains(supplier.ClientId))
				{
					_log.Info("Load and Analyse Fingerprints for " + supplier.FullName);
					var fps = fpSrvice.GetSupplierFingerprintsForSupplier(supplier.Id);
					foreach (var fp in fps)
					{
						var row = dt.NewRow();
						var client = clients.FirstOrDefault(x => x.Id == supplier.ClientId);
						row[colClientName] = client?.FullName;
						row[colSenderName] = supplier.FullName;
						row[colSenderId] = fp.Id.ToString() ?? "";
						var k = fp.Data.Combinations.Select(x => x.RelatedItem.Text).ToList();
						// For example, a fingerprint whose MustMatchCount is 3 and which has 5
						// keywords shows "(3/5)".
						row[colMatch] = $"({fp.Data.MustMatchCount}/{k.Count})";
						for (var i = 0; i < k.Count; i++)
						{
							// Keyword columns are added lazily. If the first fingerprint has 2
							// keywords and a later one has 4, "Keyword 3" and "Keyword 4" appear
							// only when that later row is built. Earlier rows and rows with fewer
							// keywords leave those cells empty.
							if (cols.Count <= i)
							{
								var ii = i + 1;
								var newCol = dt.Columns.Add("Keyword " + ii);
								cols.Add(newCol);
							}

							var col = cols[i];
							var value = k[i];
							// Line breaks and tabs become spaces and semicolons are dropped, so
							// each keyword cell stays on one line and contains no semicolon.
							value = value.Replace("\r\n", " ")
								.Replace("\r", " ")
								.Replace("\n", " ")
								.Replace("\t", " ")
								.Replace(";", "");
							row[col] = value;
						}

						dt.Rows.Add(row);
					}
				}
			}

			return dt;
		}

		/// <summary>
		/// Copies the percentages and recognition counts only when the container has field entries.
		/// Otherwise the result keeps its previous values. FileCount is always overwritten with the
		/// number of archive ids.
		/// </summary>
		private void FillStatisticMonitorResult(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds, StatisticOverviewDataContainer statisticOverviewDataContainer)
		{
			var fields = statisticOverviewDataContainer.Fields;
			if (fields != null && fields.Any())
			{
				statisticMonitorResult.DocumentFieldPercent = statisticOverviewDataContainer.DocumentFieldPercent;
				statisticMonitorResult.RuleFieldPercent = statisticOverviewDataContainer.RuleFieldPercent;
				statisticMonitorResult.DocumentFieldValueCountRecognized = statisticOverviewDataContainer.DocumentFieldValueCountRecognized;
				statisticMonitorResult.DocumentFieldValueCountToRecognize = statisticOverviewDataContainer.DocumentFieldValueCountToRecognize;
				statisticMonitorResult.RuleFieldValueCountRecognized = statisticOverviewDataContainer.RuleFieldValueCountRecognized;
				statisticMonitorResult.RuleFieldValueCountToRecognize = statisticOverviewDataContainer.RuleFieldValueCountToRecognize;
			}

			statisticMonitorResult.FileCount = archiveIds.Count;
		}

		/// <summary>
		/// Counts automatic exports for the given archive ids inside a forced ADO unit of work and
		/// commits before returning.
		/// </summary>
		public int GetProcessedDark(List<string> archiveIds)
		{
			using (var uow = CreateUnitOfWork(UnitOfWorkType.ADOForced))
			{
				var s = RepositoryFactory.Get<IStatisticRepository>(uow);
				var processedDark = s.GetCountOfAutomaticExports(archiveIds);
				uow.Commit();
				return processedDark;
			}
		}



		/// <summary>
		/// Refreshes monitor results for the default profile's clients across three address types.
		/// A timeOutInSeconds of 0 disables the time budget.
		/// </summary>
		public void RefreshAllStatisticResults(int timeOutInSeconds = 0)
		{
			using (var uow = CreateUnitOfWork(UnitOfWorkType.ADOForced))
			{
				var profileService = ServiceFactory.Get<IProfileService>(uow);
				var clientService = ServiceFactory.Get<IClientService>(uow);
				var statisticService = ServiceFactory.Get<ISupplierStatisticService>(uow);
				var profile = profileService.GetDefaultProfile();
				var clients = clientService.GetClientsByProfile(profile.Id);
				var clientIds = clients.Select(x => x.Id).ToList();
				var statisticMonitorResults = statisticService.GetVisibleSuppliersWithoutQs(profile, clientIds, new List<AddressType>
				{
					AddressType.Inbasket,
					AddressType.Classification,
					AddressType.SenderWithinClassification
				}, 2000000);


				// Only results with history files are refreshed, largest first, so that when the
				// time budget runs out the suppliers with the most history have already been
				// handled.
				var updatableMonitorResults = statisticMonitorResults
					.Where(x => x.FileCountInHistory > 0)
					.OrderByDescending(x => x.FileCountInHistory)
					.ToArray();
				UpdateStatisticMonitorResult(timeOutInSeconds, updatableMonitorResults);

				uow.Commit();
			}
		}


		/// <summary>
		/// Does nothing for an empty array. Progress is computed before each item is processed, so
		/// 4 results report 0%, 25%, 50% and 75%.
		/// </summary>
		private void UpdateStatisticMonitorResult(int timeOutInSeconds, StatisticMonitorResult[] statisticMonitorResults)
		{
			if (statisticMonitorResults.Length > 0)
			{
				var stopWatch = Stopwatch.StartNew();
				var x = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
				x.OnProgressStarts("Start UpdateStatisticMonitorResults", false);
				for (var i = 0; i < statisticMonitorResults.Length; i++)
				{
					var result = statisticMonitorResults[i];

					var percent = (((double)i) / (double)statisticMonitorResults.Length) * 100d;

					var msg = $"UpdateStatisticMonitorResult: {percent:N}% {(i + 1)}/{statisticMonitorResults.Length}";
					DebugCTTools.WriteLine4Debug(msg);
					x.OnReportProgress(
						msg,
						(int)percent);
					// A failure for one result is logged and the loop moves on to the next entry.
					try
					{
						FillAndUpdateStatisticMonitorResult(ActionType.ANALYZING, result);
					}
					catch (Exception ex)
					{
						_log.Error(ex);
					}

					// The budget is checked after each item, so at least one result is always
					// processed and the last one may run past the limit.
					if (timeOutInSeconds > 0 && stopWatch.Elapsed.TotalSeconds > timeOutInSeconds)
					{
						_log.Warn($"Break UpdateStatisticMonitorResults after {stopWatch.Elapsed.TotalSeconds} Seconds");
						break;
					}
				}

				stopWatch.Stop();
				x.OnProgressEnds($"End UpdateStatisticMonitorResults in {stopWatch.ElapsedMilliseconds}ms");
			}
		}

		/// <summary>
		/// Runs at most once every 15 minutes per instance, based on
		/// _lastRefreshInvalidStatisticResults. If the named lock cannot be taken, it returns
		/// without touching the timestamp, so the next call tries again.
		/// </summary>
		public void RefreshInvalidStatisticResults()
		{
			if (_lastRefreshInvalidStatisticResults < DateTime.Now.AddMinutes(-15))
			{
				using (var mutexTaskLock = new MutexTaskLock("valreza.RefreshInvalidStatisticResults.lock"))
				{
					var result = mutexTaskLock.TrySetLock(timeout: 1000, waitTime: 500);
					if (!result)
					{
						_log.InfoFormatOrConsole($"RefreshInvalidStatisticResults can not get MutexTaskLock");
						return;
					}

					// The timestamp is set before the work starts, so a run that fails still
					// counts toward the 15-minute interval.
					_lastRefreshInvalidStatisticResults = DateTime.Now;
					var timeOutInSeconds = 30;
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ADOForced))
					{
						var profileService = ServiceFactory.Get<IProfileService>(uow);
						var profile = profileService.GetDefaultProfile();
						var isMigrated = profile.GetCustomSettingValue<bool>("StatisticMonitorResultsAreMigrated");
						if (isMigrated)
						{
							_log.InfoFormatOrConsole($"RefreshInvalidStatisticResults not required");
							// Setting the timestamp to DateTime.MaxValue makes the interval check
							// fail from then on, so later calls do nothing.
							_lastRefreshInvalidStatisticResults = DateTime.MaxValue;
							return;
						}
						else
						{
							var clientService = ServiceFactory.Get<IClientService>(uow);
							var statisticService = ServiceFactory.Get<ISupplierStatisticService>(uow);
							var clients = clientService.GetClientsByProfile(profile.Id);
							var clientIds = clients.Select(x => x.Id).ToList();
							var since = DateTime.Now.AddMinutes(-60);
							var statisticMonitorResults = statisticService.GetVisibleSuppliersWithoutQs(profile, clientIds, new List<AddressType>
							{
								AddressType.Inbasket,
								AddressType.Classification,
								AddressType.SenderWithinClassification
							}, 2000000);

							// Selects results unchanged for at least 60 minutes that are visible,
							// have history files, and have every listed counter and percentage at
							// zero. These are entries that look as if they were never filled. At
							// most 60 are processed per run, within a 30-second budget.
							var updatableMonitorResults = statisticMonitorResults
								.Where(x => x.LastChangeOn < since
										 && x.Visible
										 && x.RuleFieldPercent == 0
										 && x.FileCountNotExported == 0
										 && x.FileCountInSystem == 0
										 && x.DocumentFieldValueCountRecognized == 0
										 && x.DocumentFieldValueCountToRecognize == 0
										 && x.RuleFieldValueCountRecognized == 0
										 && x.RuleFieldValueCountToRecognize == 0
										 && x.FileCountInHistory > 0
								)
								.OrderByDescending(x => x.FileCountInHistory)
								.ThenByDescending(x => x.LastChangeOn)
								.Take(60)
								.ToArray();
							if (updatableMonitorResults.Length > 0)
							{
								_log.InfoFormatOrConsole($"RefreshInvalidStatisticResults: {updatableMonitorResults.Length} Entries");

								UpdateStatisticMonitorResult(timeOutInSeconds, updatableMonitorResults);
							}
							else
							{
								_log.InfoFormatOrConsole($"RefreshInvalidStatisticResults finished");
								profile.SetCustomSettingValue("StatisticMonitorResultsAreMigrated", true);
								profileService.Update(profile);
								_lastRefreshInvalidStatisticResults = DateTime.MaxValue;
							}
						}


						// The commit also persists the profile update from the branch that has no
						// candidates.
						uow.Commit();
					}
				}
			}
		}
	}
}
