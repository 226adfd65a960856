/*
 * Pulls orders, order lines, delivery notes and lines, posting accounts, projects, cost objects
 * and accounting attributes for one client from a remote repository, and writes them into value
 * lists. Each import follows the same path. It checks the profile with CheckCoe2GlobalField and
 * CheckGlobalField, reads the last run from IDataSyncHistoryService, fetches rows changed since
 * then, and narrows them with the two FilterByCompanyOrganizationalUnit methods. It then hands the
 * rows and the client's existing keys to CreateValueListUpdater(...).SyncRowData and records a new
 * successful run. When the order or delivery-note table comes back empty, both are rebuilt by
 * grouping their line tables. Every error is logged and added to the report rather than thrown,
 * and the history entry is written only after the sync succeeds.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common.Helpers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.ImportExport.RemoteObjectRepository;

namespace valreza.ImportExport.Import
{
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        #region Import Orders

        /// <summary>
        /// Imports order headers, with the order number as the key. When the remote order table is
        /// empty, it builds headers from the order lines.
        /// </summary>
        private void ImportOrders(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            try
            {
                // Both profile checks must report the field as present, or the import ends here.
                // In that case nothing is fetched and the history entry stays unchanged.
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("OrderNo", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("OrderNo", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;

                // The new history timestamp is taken before the fetch. The next run then starts
                // from a point no later than this read, so rows that change during the fetch are
                // picked up again.
                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var lastSync = dataSyncHistoryService.GetLastRun(client.Id, "Orders");
                var lastSyncDate = DateTime.Now;

                // The third-level flag from CheckGlobalField is passed to both the remote query
                // and the third filter. The second-level flag controls only the second filter.
                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.BESTELLUNGEN, client.ExternalNumber, lastSync, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                // A null table and a table with zero rows both trigger the fallback. A table with
                // rows bypasses it, even if those rows lack totals.
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    try
                    {
                        // Order lines are read with the stored last run of the order sync, so
                        // this fallback sees the lines changed since the previous order sync.
                        var tableOrderpositions = remoteObjectRepository.GetData(TableViewOrFileNames.BESTELLPOSITIONEN, client.ExternalNumber, lastSync, includeCoe3Level);
                        tableOrderpositions = FilterByCompanyOrganizationalUnit2(coe2Key, tableOrderpositions, includeCoe2Level);
                        tableOrderpositions = FilterByCompanyOrganizationalUnit3(client, tableOrderpositions, includeCoe3Level);
                        if (tableOrderpositions != null && tableOrderpositions.Rows.Count > 0)
                        {
                            // The synthetic table gets only the four columns that can be derived
                            // from the lines. Its name matches the remote order table, so later
                            // steps treat it like fetched data.
                            dataTable = new DataTable(TableViewOrFileNames.BESTELLUNGEN);
                            dataTable.Columns.Add("Absender", typeof(string));
                            dataTable.Columns.Add("Bestellnummer", typeof(string));
                            dataTable.Columns.Add("Gesamt Netto", typeof(decimal));
                            dataTable.Columns.Add("WKZ", typeof(string));

                            // Columns that are absent in the line table contribute string.Empty to
                            // the group key. Without a WKZ column, for example, lines group by
                            // sender and order number alone, and every header gets an empty WKZ.
                            var containsSender = tableOrderpositions.Columns.Contains("Absender");
                            var containsBestellnummer = tableOrderpositions.Columns.Contains("Bestellnummer");
                            var containsWKZ = tableOrderpositions.Columns.Contains("WKZ");
                            var containsEinzelpreisNetto = tableOrderpositions.Columns.Contains("Einzelpreis Netto");
                            // Each distinct combination of sender, order number and WKZ becomes
                            // one order. Its net total is the sum of the parsed "Einzelpreis
                            // Netto" values. Two lines for order 4711 at 10.00 and 5.50 give one
                            // header with 15.50.
                            var results = from dataRow in tableOrderpositions.AsEnumerable()
                                          group dataRow by new { Absender = containsSender ? dataRow["Absender"] : string.Empty, Bestellnummer = containsBestellnummer ? dataRow["Bestellnummer"] : string.Empty, WKZ = containsWKZ ? dataRow["WKZ"] : string.Empty }
                                          into g
                                          select new { Absender = g.Key.Absender, Bestellnummer = g.Key.Bestellnummer, WKZ = g.Key.WKZ, Gesamt_Netto = containsEinzelpreisNetto ? g.Sum(dataRow => DecimalNullParser.Parse(dataRow["Einzelpreis Netto"])): (decimal?)null };

                            foreach (var result in results)
                            {
                                var dataRow = dataTable.NewRow();
                                dataRow["Absender"] = result.Absender;
                                dataRow["Bestellnummer"] = result.Bestellnummer;
                                // Without an "Einzelpreis Netto" column the total is null and is
                                // stored as DBNull.Value. A DataRow cannot hold a null reference
                                // directly.
                                dataRow["Gesamt Netto"] = result.Gesamt_Netto.HasValue ? result.Gesamt_Netto : (object)DBNull.Value;
                                dataRow["WKZ"] = result.WKZ;
                                dataTable.Rows.Add(dataRow);
                            }
                            // AcceptChanges marks the built rows as unchanged, like rows that were
                            // loaded from the source.
                            dataTable.AcceptChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure in the fallback is reported here, and the order import
                        // continues with whatever dataTable holds at this point. The outer method
                        // does not stop.
                        Log.ErrorFormat("Error at Import of Orderpositions: {0}", e);
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                    }
                }

                // An empty but non-null remote table still reaches this block. It is synced with
                // zero rows and recorded as a successful run.
                if (dataTable != null)
                {
                    var watch = Stopwatch.StartNew();

                    // The order number is the key used for matching. If a missing column makes
                    // this check throw, the outer catch reports it and the history entry is not
                    // advanced.
                    DataTableColumnCheck.CheckForRequiredColumns(dataTable, new[] { "Bestellnummer" });
                    // The new history timestamp comes from GetMaxLastChangeOnFromDataTable, which
                    // receives the rows, the time taken before the fetch and the profile.
                    lastSyncDate = GetMaxLastChangeOnFromDataTable(dataTable, lastSyncDate, profile);

                    // The keys that already exist for the client are matched on "Bestellnummer".
                    // They let SyncRowData tell new rows from updates, and find the rows that no
                    // longer exist.
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.BESTELLUNGEN, client.ExternalNumber, includeCoe3Level, new[] { "Bestellnummer" });
                    // The profile stores a "do not delete" setting, so the value is negated. If
                    // the setting is absent for both the client and the global level, it defaults
                    // to false, which means deletion is on.
                    var deleteNonExistingRecords = !profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingOrderData, false, client.ExternalNumber);

                    // The negated CheckCreatedAndUpdated flag and the final null are passed the
                    // same way in every import in this file.
                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "OrderNo", client, !CheckCreatedAndUpdated, existingRecords, deleteNonExistingRecords, null);

                    watch.Stop();

                    // The N0 format groups thousands and drops decimals. Under an English culture,
                    // 12345 rows appear as "12,345".
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Bestellungen in {watch.Elapsed.ConvertToHumanReadableTimeDuration()} importiert", ReportEntryType.Information));
                    // This runs only after the sync and the report entry. Any exception above
                    // leaves the previous last run in place, and the same range is fetched again
                    // next time.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Orders", lastSyncDate);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and also put into the report with the client's external
                // number, so callers see it without an exception.
                Log.ErrorFormat("Error at Import of Orders: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import Orders

        #region Import OrderPositions

        /// <summary>
        /// Imports order lines as their own value list, keyed by the unique line number. Unlike
        /// orders, an empty result has no fallback.
        /// </summary>
        private void ImportOrderPositions(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            try
            {
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("OrderPositionData", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("OrderPositionData", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // The current time is the starting value. GetMaxLastChangeOnFromDataTable may
                // replace it once the data has been read.
                var lastSyncDate = DateTime.Now;
                var lastSync = dataSyncHistoryService.GetLastRun(client.Id, "OrderPositions");

                // This reads the same line table that the order fallback uses, but with the
                // "OrderPositions" history entry instead of "Orders". The two imports therefore
                // track their progress separately.
                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.BESTELLPOSITIONEN, client.ExternalNumber, lastSync, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                // Only a null table skips the sync. Zero rows still count as a successful run and
                // move the history timestamp.
                if (dataTable != null)
                {
                    var watch = Stopwatch.StartNew();

                    // The timestamp is derived before the sync. A sync failure still leaves
                    // history unchanged, because SetSuccessfulRun comes later.
                    lastSyncDate = GetMaxLastChangeOnFromDataTable(dataTable, lastSyncDate, profile);

                    // Existing lines are matched on "Eindeutige Bestellpositionsnummer". There is
                    // no required-column check for this key here, unlike the order header import.
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.BESTELLPOSITIONEN, client.ExternalNumber,
                            includeCoe3Level, new[] { "Eindeutige Bestellpositionsnummer" });
                    var deleteNonExistingRecords = !profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingOrderData, false, client.ExternalNumber);

                    // Order lines share the order setting
                    // MasterDataSync_DoNotDeleteNonExistingOrderData, so one setting controls
                    // deletion for both headers and lines.
                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "OrderPositionData", client, !CheckCreatedAndUpdated, existingRecords, deleteNonExistingRecords, null);

                    // The elapsed time is read from the still-running stopwatch, so it covers
                    // everything from the start of the sync up to this line.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Bestellpositionen in {watch.Elapsed.ConvertToHumanReadableTimeDuration()} importiert", ReportEntryType.Information));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "OrderPositions", lastSyncDate);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of Orderpositions: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import OrderPositions

        #region Import DeliveryNotes

        /// <summary>
        /// Import external deliverynotes(and deliverynote positions) to internal application. 
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportDeliveryNotes(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            // Delivery lines are imported first, then delivery notes. A note table that comes back
            // empty is rebuilt from those same lines. Both steps share one try block, so an
            // exception in the lines part skips the notes entirely.
            try
            {
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("DeliveryNoteNumber", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;
                // The delete setting is read before the third-level check. It applies to both the
                // lines and the notes below.
                var deleteNonExistingRecords = !profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingDeliveryData, false, client.ExternalNumber);

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("DeliveryNoteNumber", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;


                // The stopwatch starts before the line fetch, so the lines report includes the
                // remote read time. It is restarted later for the notes.
                var watch = Stopwatch.StartNew();

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // One timestamp, taken before either fetch, is later written to both the
                // "DeliveryNotePositions" and the "DeliveryNotes" history entries.
                var lastSyncDate = DateTime.Now;
                var lastSync = dataSyncHistoryService.GetLastRun(client.Id, "DeliveryNotePositions");

                // The table stays in dataTable after the sync, because the note fallback below
                // groups these filtered lines.
                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.LIEFERPOSITIONEN, client.ExternalNumber, lastSync, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                if (dataTable != null)
                {
                    // Existing lines are matched on their unique line number, "Eindeutige
                    // Lieferpositionsnummer".
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.LIEFERPOSITIONEN,
                            client.ExternalNumber, includeCoe3Level, new[] { "Eindeutige Lieferpositionsnummer" });

                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "DeliveryPositionData", client, !CheckCreatedAndUpdated, existingRecords, deleteNonExistingRecords, null);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Lieferpositionen in {watch.Elapsed.ConvertToHumanReadableTimeDuration()} importiert", ReportEntryType.Information));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "DeliveryNotePositions", lastSyncDate);
                }

                // Notes have their own history entry, so a lines run can succeed while the notes
                // still start from an older point.
                var lastSyncDeliveryNotes = dataSyncHistoryService.GetLastRun(client.Id, "DeliveryNotes");

                var deliveryNotesTable = remoteObjectRepository.GetData(TableViewOrFileNames.LIEFERUNGEN, client.ExternalNumber, lastSyncDeliveryNotes, includeCoe3Level);
                deliveryNotesTable = FilterByCompanyOrganizationalUnit2(coe2Key, deliveryNotesTable, includeCoe2Level);
                deliveryNotesTable = FilterByCompanyOrganizationalUnit3(client, deliveryNotesTable, includeCoe3Level);
                // The fallback runs only for a null or empty note table. It also needs delivery
                // lines from this run: without lines, a null note table stays null and the notes
                // step is skipped.
                if (deliveryNotesTable == null || deliveryNotesTable.Rows.Count == 0)
                {
                    try
                    {
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // The synthetic note table adds "Lieferscheinnummer" to the
                            // order-style columns. Lines of several delivery notes for the same
                            // order therefore produce separate notes.
                            deliveryNotesTable = new DataTable(TableViewOrFileNames.LIEFERUNGEN);
                            deliveryNotesTable.Columns.Add("Absender", typeof(string));
                            deliveryNotesTable.Columns.Add("Bestellnummer", typeof(string));
                            deliveryNotesTable.Columns.Add("Lieferscheinnummer", typeof(string));
                            deliveryNotesTable.Columns.Add("Gesamt Netto", typeof(decimal));
                            deliveryNotesTable.Columns.Add("WKZ", typeof(string));

                            var containsSender = dataTable.Columns.Contains("Absender");
                            var containsBestellnummer = dataTable.Columns.Contains("Bestellnummer");
                            var containsLieferscheinnummer = dataTable.Columns.Contains("Lieferscheinnummer");
                            var containsWKZ = dataTable.Columns.Contains("WKZ");
                            var containsEinzelpreisNetto = dataTable.Columns.Contains("Einzelpreis Netto");
                            // Lines are grouped by sender, order number, delivery note number and
                            // WKZ, and the net line prices are summed. Two lines of note L1 for
                            // order 4711 at 3.00 and 7.00 give one note with 10.00. A missing key
                            // column contributes string.Empty to every group.
                            var results = from dataRow in dataTable.AsEnumerable()
                                          group dataRow by new { Absender = containsSender ? dataRow["Absender"] : string.Empty, Bestellnummer = containsBestellnummer ? dataRow["Bestellnummer"] : string.Empty, Lieferscheinnummer = containsLieferscheinnummer ? dataRow["Lieferscheinnummer"] : string.Empty, WKZ = containsWKZ ? dataRow["WKZ"] : string.Empty }
                                          into g
                                          select new { Absender = g.Key.Absender, Bestellnummer = g.Key.Bestellnummer, Lieferscheinnummer = g.Key.Lieferscheinnummer, WKZ = g.Key.WKZ, Gesamt_Netto = containsEinzelpreisNetto ? g.Sum(dataRow => DecimalNullParser.Parse(dataRow["Einzelpreis Netto"])) : (decimal?)null };

                            foreach (var result in results)
                            {
                                var dataRow = deliveryNotesTable.NewRow();
                                dataRow["Absender"] = result.Absender;
                                dataRow["Bestellnummer"] = result.Bestellnummer;
                                dataRow["Lieferscheinnummer"] = result.Lieferscheinnummer;
                                dataRow["WKZ"] = result.WKZ;
                                dataRow["Gesamt Netto"] = result.Gesamt_Netto.HasValue ? result.Gesamt_Netto : (object)DBNull.Value;
                                deliveryNotesTable.Rows.Add(dataRow);
                            }
                            deliveryNotesTable.AcceptChanges();
                        }
                    }
                    catch (Exception e)
                    {
                        // A fallback failure is reported without ending the import. The notes step
                        // then continues with whatever deliveryNotesTable holds at this point.
                        MasterDataSyncBase._log.ErrorFormat("Error at Import of Deliverypositions: {0}", e);
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                    }
                }

                // A note table with zero rows that has no lines to rebuild from still passes this
                // check. It is synced empty and its history entry is advanced.
                if (deliveryNotesTable != null)
                {
                    // The stopwatch restarts so that the notes report measures only the notes
                    // sync, not the line import before it.
                    watch.Restart();

                    DataTableColumnCheck.CheckForRequiredColumns(deliveryNotesTable, new[] { "Lieferscheinnummer" });

                    // Existing notes are matched on the combination of delivery note number, order
                    // number and sender. The same note number under another order or sender
                    // therefore counts as a different record.
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.LIEFERUNGEN, client.ExternalNumber,
                            includeCoe3Level, new[] { "Lieferscheinnummer", "Bestellnummer", "Absender" });

                    CreateValueListUpdater(profile)
                        .SyncRowData(report, deliveryNotesTable, "DeliveryNoteNumber", client, !CheckCreatedAndUpdated, existingRecords, deleteNonExistingRecords, null);

                    watch.Stop();

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{deliveryNotesTable.Rows.Count:N0} Lieferungen in {watch.Elapsed.ConvertToHumanReadableTimeDuration()} importiert", ReportEntryType.Information));
                    // Unlike the order imports, the notes timestamp is the time taken before the
                    // line fetch. It is not derived from the rows.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "DeliveryNotes", lastSyncDate);

                }
            }
            catch (Exception ex)
            {
                MasterDataSyncBase._log.ErrorFormat("Error at Import of Deliveries: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import DeliveryNotes

        #region Import Sachkonten

        /// <summary>
        /// Import external posting accounts to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportSachkonten(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            // Imports posting accounts. The key column is chosen from a profile setting, and
            // records missing from the source are always passed on for deletion.
            try
            {
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("PostingAccount", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("PostingAccount", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var lastSyncValue = dataSyncHistoryService.GetLastRun(client.Id, "Sachkonten");
                // The time is taken right after the history read and before the fetch, and it is
                // written back only on success.
                var lastSyncDate = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.SACHKONTEN, client.ExternalNumber, lastSyncValue, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                if (dataTable != null)
                {
                    // By default the account is identified by "Konto". When the profile setting
                    // CAN_USE_QUANETRO is true (default false), "ExportWert" is used instead, both
                    // for the required-column check and for matching existing keys.
                    var accountNumber = "Konto";
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false))
                    {
                        accountNumber = "ExportWert";
                    }

                    DataTableColumnCheck.CheckForRequiredColumns(dataTable, new[] { accountNumber });
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.SACHKONTEN, client.ExternalNumber,
                            includeCoe3Level, new[] { accountNumber });
                    // The literal true replaces the profile delete setting. Posting accounts,
                    // projects and cost objects ignore the "do not delete" settings that orders
                    // and deliveries honour.
                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "PostingAccount", client, !CheckCreatedAndUpdated, existingRecords, true, null);

                    // This report entry has no duration, and none is measured, unlike the order
                    // and delivery imports.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Sachkonten importiert", ReportEntryType.Information));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Sachkonten", lastSyncDate);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of PostingAccounts: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import Sachkonten

        #region Import Project

        /// <summary>
        /// Import external projects to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportProjects(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            // Imports projects keyed by "Projekt", following the same flow as the posting accounts
            // with a fixed key column.
            try
            {
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("Project", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("Project", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var lastSyncValue = dataSyncHistoryService.GetLastRun(client.Id, "Project");
                var lastSyncDate = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.PROJEKTE, client.ExternalNumber, lastSyncValue, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                if (dataTable != null)
                {
                    // The key column must be present before the existing keys are requested under
                    // the same name. A failure here skips the sync and keeps the old history
                    // timestamp.
                    DataTableColumnCheck.CheckForRequiredColumns(dataTable, new[] { "Projekt" });
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.PROJEKTE, client.ExternalNumber, includeCoe3Level, new[] { "Projekt" });
                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "Project", client, !CheckCreatedAndUpdated, existingRecords, true, null);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Projekte importiert", ReportEntryType.Information));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Project", lastSyncDate);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of Projects: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import Project

        #region Import CostObject

        /// <summary>
        /// Import external cost objects to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportCostObjects(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository,
            Learning.Domain.Entities.Profiles.Profile profile, string coe2Key)
        {
            // Imports cost objects keyed by "Kostentraeger". The source table name is written with
            // an umlaut, while the column name spells it as "ae".
            try
            {
                bool includeCoe2Level;
                bool hasCoe2Level;
                CheckCoe2GlobalField("CostObject", profile, out includeCoe2Level, out hasCoe2Level);
                if (!hasCoe2Level)
                    return;

                bool includeCoe3Level;
                bool hasCoe3Level;
                CheckGlobalField("CostObject", profile, out includeCoe3Level, out hasCoe3Level);
                if (!hasCoe3Level)
                    return;

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var lastSyncValue = dataSyncHistoryService.GetLastRun(client.Id, "CostObject");
                var lastSyncDate = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.KOSTENTRÄGER, client.ExternalNumber, lastSyncValue, includeCoe3Level);
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, includeCoe2Level);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, includeCoe3Level);
                if (dataTable != null)
                {
                    // The same key name is used both for the required-column check and for
                    // fetching existing keys, so the two stay aligned.
                    DataTableColumnCheck.CheckForRequiredColumns(dataTable, new[] { "Kostentraeger" });
                    var existingRecords =
                        remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KOSTENTRÄGER, client.ExternalNumber, includeCoe3Level, new[] { "Kostentraeger" });
                    CreateValueListUpdater(profile)
                        .SyncRowData(report, dataTable, "CostObject", client, !CheckCreatedAndUpdated, existingRecords, true, null);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{dataTable.Rows.Count:N0} Kostenträger importiert", ReportEntryType.Information));
                    // The history entry "CostObject" is separate from the other imports, so each
                    // value list advances on its own schedule.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "CostObject", lastSyncDate);
                }

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of CostObjects: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        #endregion Import CostObject

        #region Import AccountingAttribute1

        /// <summary>
        /// Import external accounting attributes type one to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportAccountingAttribute1(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository,
            Learning.Domain.Entities.Profiles.Profile profile, string companyLevel2Key)
        {
            // All work is done by the shared ImportAccountingAttribute. This wrapper passes the
            // profile field name, the first attribute table and a further name argument.
            ImportAccountingAttribute(report, client, remoteObjectRepository, profile, companyLevel2Key, "AccountingAttribute1", TableViewOrFileNames.KONTIERUNGSMERKMALE1, "AccountingAttribute1");
        }

        #endregion Import AccountingAttribute1

        #region Import AccountingAttribute2

        /// <summary>
        /// Import external accounting attributes type two to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportAccountingAttribute2(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository,
            Learning.Domain.Entities.Profiles.Profile profile, string companyLevel2Key)
        {
            // Delegates to ImportAccountingAttribute with the second attribute field and table.
            // The final argument is the same string that the first wrapper passes.
            ImportAccountingAttribute(report, client, remoteObjectRepository, profile, companyLevel2Key, "AccountingAttribute2", TableViewOrFileNames.KONTIERUNGSMERKMALE2, "AccountingAttribute1");
        }

        #endregion Import AccountingAttribute2

        #region Import AccountingAttribute3

        /// <summary>
        /// Import external accounting attributes type three to internal application.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="client">The client.</param>
        /// <param name="remoteObjectRepository">The remote object repository.</param>
        private void ImportAccountingAttribute3(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository,
            Learning.Domain.Entities.Profiles.Profile profile, string companyLevel2Key)
        {
            // Delegates to ImportAccountingAttribute with the third attribute field and table. The
            // final argument again matches the one in the first wrapper.
            ImportAccountingAttribute(report, client, remoteObjectRepository, profile, companyLevel2Key, "AccountingAttribute3", TableViewOrFileNames.KONTIERUNGSMERKMALE3, "AccountingAttribute1");
        }

        #endregion Import AccountingAttribute3
    }
}
