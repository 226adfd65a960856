/*
 * Pulls master data for one client from a remote object repository and writes it into value lists
 * (cost centres, second cost centres, cost types, household service types, tax keys) or into
 * address records (debitors or customers, and Formulare). Most imports follow the same path: get
 * the time of the last successful run from the data sync history service, fetch only rows changed
 * since then, filter them by organisational unit 2 and then 3, fetch the complete key list for the
 * client, and hand both to a sync step. The run time is recorded only after that step succeeds.
 * Address imports also prefix each number, insert or update the rows one by one, and then hand the
 * prefixed full key list to a cleanup helper that deletes addresses missing from it. Every import
 * catches its own exceptions and turns them into Failed report entries, so one failing import
 * leaves the report usable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

using Ninject;
using valreza.CaptureThis.Common.Tools;

namespace valreza.ImportExport.Import
{
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        /// <summary>
        /// Syncs the client's cost centres into the "CostCentre" value list, fetching only rows
        /// changed since the last successful run. A failed field check returns without a report
        /// entry and without touching the run history.
        /// </summary>
        private void ImportCostCenter(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                #region Check Co.E2

                // The coe2 check yields fieldExistsInCoeDb, which is used only by the
                // organisational unit 2 filter below.
                CheckCoe2GlobalField("CostCentre", profile, out var fieldExistsInCoeDb, out var coe2ValidationSucceded);
                if (!coe2ValidationSucceded)
                {
                    return;
                }

                #endregion

                // fieldExistsInClientDb from this check is passed to GetData, GetKeysForClient and
                // the organisational unit 3 filter, so all three agree on whether the client field
                // is used.
                CheckGlobalField("CostCentre", profile, out var fieldExistsInClientDb, out var validationSucceded);

                if (!validationSucceded)
                {
                    return;
                }

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // Run history is keyed by client id and the string "CostCentre"; SetSuccessfulRun
                // below must use the same string or each run would start from an old or empty
                // timestamp.
                var since = dataSyncHistoryService.GetLastRun(client.Id, "CostCentre");

                // Taken before the fetch and stored only on success, so the next run's since value
                // lies before the moment this run read its data.
                var now = DateTime.Now;

                var costCentreTableName = TableViewOrFileNames.KOSTENSTELLEN;
                // Tries KOSTENSTELLEN first; only a null result, not an empty table, triggers the
                // second table.
                var data = remoteObjectRepository.GetData(costCentreTableName, client.ExternalNumber, since, fieldExistsInClientDb);

                if (data == null)
                {
                    // costCentreTableName is reassigned, not just the data, so the key list below
                    // is read from the same table that delivered the rows.
                    costCentreTableName = TableViewOrFileNames.KOSTENSTELLEN1;
                    data = remoteObjectRepository.GetData(costCentreTableName, client.ExternalNumber, since, fieldExistsInClientDb);
                }

                #region Filter für Unternehmen Org 2

                // Both filters receive the result of the fetch as is, which may still be null if
                // neither table returned data; org unit 2 is applied before org unit 3.
                data = FilterByCompanyOrganizationalUnit2(coe2Key, data, fieldExistsInCoeDb);

                #endregion

                #region Filter für Unternehmen Org 3

                data = FilterByCompanyOrganizationalUnit3(client, data, fieldExistsInClientDb);

                #endregion


                // When no data is left, nothing is synced or reported and the history is not
                // advanced, so the next run asks again from the same since value.
                if (data != null)
                {
                    // "Kostenstelle" is required because it is also the key column read by
                    // GetKeysForClient below.
                    DataTableColumnCheck.CheckForRequiredColumns(data, "Kostenstelle");

                    //Includes only customer relevant modifications for data
                    var allKeysForClient = remoteObjectRepository.GetKeysForClient(costCentreTableName, client.ExternalNumber, fieldExistsInClientDb, "Kostenstelle");

                    // SyncRowData gets both the changed rows and the complete key list of the
                    // client; the create/update flag passed is the negation of
                    // CheckCreatedAndUpdated.
                    CreateValueListUpdater(profile).SyncRowData(report, data, "CostCentre", client, !CheckCreatedAndUpdated, allKeysForClient, true);
                    // The count is taken after both filters and formatted with N0, e.g. 1234 rows
                    // give "1,234" or "1.234" depending on the current culture.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{data.Rows.Count:N0} Kostenstellen importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "CostCentre", now);
                }
            }
            catch (Exception ex)
            {
                // The full exception is logged, while the report keeps only its message plus the
                // exception object.
                Log.ErrorFormat("Error at Import of CostCenter: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Same flow as ImportCostCenter, but reads only KOSTENSTELLEN2 with no fallback table. The
        /// field check and the value list use "CostCentre2", while the run history uses
        /// "CostCenter2".
        /// </summary>
        private void ImportCostCenter2(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                #region Check Co.E2

                CheckCoe2GlobalField("CostCentre", profile, out var fieldExistsInCoeDb, out var coe2ValidationSucceded);
                if (!coe2ValidationSucceded)
                {
                    return;
                }

                #endregion

                CheckGlobalField("CostCentre2", profile, out var fieldExistsInClientDb, out var validationSucceded);

                if (!validationSucceded)
                {
                    return;
                }

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // GetLastRun and SetSuccessfulRun both use "CostCenter2". Changing only one of
                // them would break the link between reading and storing the run time.
                var since = dataSyncHistoryService.GetLastRun(client.Id, "CostCenter2");

                var now = DateTime.Now;

                // No second table is tried here; a null result ends the import with no report
                // entry.
                var data = remoteObjectRepository.GetData(TableViewOrFileNames.KOSTENSTELLEN2, client.ExternalNumber, since, fieldExistsInClientDb);

                #region Filter für Unternehmen Org 2

                data = FilterByCompanyOrganizationalUnit2(coe2Key, data, fieldExistsInCoeDb);

                #endregion

                #region Filter für Unternehmen Org 3

                data = FilterByCompanyOrganizationalUnit3(client, data, fieldExistsInClientDb);

                #endregion

                if (data != null)
                {
                    // Key column is "Kostenstelle", the same one read by GetKeysForClient below.
                    DataTableColumnCheck.CheckForRequiredColumns(data, "Kostenstelle");

                    //Includes only customer relevant modifications for data
                    var allKeysForClient = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KOSTENSTELLEN2, client.ExternalNumber, fieldExistsInClientDb, "Kostenstelle");

                    CreateValueListUpdater(profile).SyncRowData(report, data, "CostCentre2", client, !CheckCreatedAndUpdated, allKeysForClient, true);
                    // The success entry counts the rows after filtering.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{data.Rows.Count:N0} Kostenstellen2 importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "CostCenter2", now);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of CostCenter2: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Same flow as the cost centre import, reading KOSTENARTEN into the "CostType" value list,
        /// keyed by the "Kostenart" column. Field check, value list and run history all use
        /// "CostType".
        /// </summary>
        private void ImportCostType(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                #region Check Co.E2

                CheckCoe2GlobalField("CostType", profile, out var fieldExistsInCoeDb, out var coe2ValidationSucceded);
                if (!coe2ValidationSucceded)
                {
                    return;
                }

                #endregion

                CheckGlobalField("CostType", profile, out var fieldExistsInClientDb, out var validationSucceded);

                if (!validationSucceded)
                {
                    return;
                }

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var since = dataSyncHistoryService.GetLastRun(client.Id, "CostType");

                var now = DateTime.Now;

                // Only this one table is tried; there is no fallback.
                var data = remoteObjectRepository.GetData(TableViewOrFileNames.KOSTENARTEN, client.ExternalNumber, since, fieldExistsInClientDb);

                #region Filter für Unternehmen Org 2

                data = FilterByCompanyOrganizationalUnit2(coe2Key, data, fieldExistsInCoeDb);

                #endregion

                #region Filter für Unternehmen Org 3

                data = FilterByCompanyOrganizationalUnit3(client, data, fieldExistsInClientDb);

                #endregion


                if (data != null)
                {
                    // "Kostenart" must exist because it is the key column used for the client key
                    // list below.
                    DataTableColumnCheck.CheckForRequiredColumns(data, "Kostenart");

                    //Includes only customer relevant modifications for data
                    var allKeysForClient = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KOSTENARTEN, client.ExternalNumber, fieldExistsInClientDb, "Kostenart");

                    CreateValueListUpdater(profile).SyncRowData(report, data, "CostType", client, !CheckCreatedAndUpdated, allKeysForClient, true);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"{data.Rows.Count:N0} Kostenarten importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "CostType", now);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of CostType: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Same flow as the other value list imports, reading HAUSHALTSNAHEDIENSTLEISTUNGEN into
        /// "HouseholdServiceType". Unlike them, it does not check for required columns and its
        /// success entry carries no row count.
        /// </summary>
        private void ImportHouseholdServiceType(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                #region Check Co.E2

                CheckCoe2GlobalField("HouseholdServiceType", profile, out var fieldExistsInCoeDb, out var coe2ValidationSucceded);
                if (!coe2ValidationSucceded)
                {
                    return;
                }

                #endregion

                CheckGlobalField("HouseholdServiceType", profile, out var fieldExistsInClientDb, out var validationSucceded);

                if (!validationSucceded)
                {
                    return;
                }

                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var since = dataSyncHistoryService.GetLastRun(client.Id, "HouseholdServiceType");

                var now = DateTime.Now;

                // A single table with no fallback; a null result ends the method silently.
                var data = remoteObjectRepository.GetData(TableViewOrFileNames.HAUSHALTSNAHEDIENSTLEISTUNGEN, client.ExternalNumber, since, fieldExistsInClientDb);


                #region Filter für Unternehmen Org 2

                data = FilterByCompanyOrganizationalUnit2(coe2Key, data, fieldExistsInCoeDb);

                #endregion

                #region Filter für Unternehmen Org 3

                data = FilterByCompanyOrganizationalUnit3(client, data, fieldExistsInClientDb);

                #endregion


                // No CheckForRequiredColumns call here, so a table without "Schlüssel" reaches
                // GetKeysForClient and SyncRowData unchecked.
                if (data != null)
                {
                    //Includes only customer relevant modifications for data
                    var allKeysForClient = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.HAUSHALTSNAHEDIENSTLEISTUNGEN, client.ExternalNumber, fieldExistsInClientDb, "Schlüssel");

                    CreateValueListUpdater(profile).SyncRowData(report, data, "HouseholdServiceType", client, !CheckCreatedAndUpdated, allKeysForClient, true);
                    // Fixed text without a count, unlike the cost centre and cost type entries.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Haushaltsnahe Dienstleistungen importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "HouseholdServiceType", now);
                }
            }
            catch (Exception ex)
            {
                // Logs only the exception, without the text prefix the other imports add.
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Imports tax keys into the "TaxRateKey" value list and into three more lists, one for
        /// each tax rate pair of the client's tax rate container. Table reads can fall back to a
        /// second table, and the run is recorded as "TaxKeys" only after all four syncs succeed.
        /// </summary>
        private void ImportTaxKeys(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                #region Check Co.E2

                CheckCoe2GlobalField("TaxRateKey", profile, out var fieldExistsInCoeDb, out var coe2ValidationSucceded);
                if (!coe2ValidationSucceded)
                {
                    return;
                }

                #endregion

                CheckGlobalField("TaxRateKey", profile, out var fieldExistsInClientDb, out var validationSucceded);

                if (!validationSucceded)
                {
                    return;
                }

                // Declared outside the inner try because both the first read and the fallback
                // below assign them.
                DataTable dataSteuerschlüssel = null;
                List<string> allKeysForClient = null;
                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // The history key "TaxKeys" differs from the field name "TaxRateKey"; GetLastRun
                // and SetSuccessfulRun both use "TaxKeys".
                var since = dataSyncHistoryService.GetLastRun(client.Id, "TaxKeys");

                var now = DateTime.Now;

                // A SqlException from either first read is only logged as a warning, so the
                // fallback table still gets a chance. Any other exception goes to the outer catch
                // and ends the import.
                try
                {
                    dataSteuerschlüssel = remoteObjectRepository.GetData(TableViewOrFileNames.STEUERSCHLUESSEL, client.ExternalNumber, since, fieldExistsInClientDb);
                    allKeysForClient = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.STEUERSCHLUESSEL, client.ExternalNumber, fieldExistsInClientDb, "Schlüssel");
                }
                catch (SqlException ex)
                {
                    Log.Warn(ex);
                }

                // Unlike the cost centre import, an empty result also triggers the fallback, not
                // just null or a swallowed SqlException; both the data and the key list are then
                // replaced from the second table.
                if (dataSteuerschlüssel == null || dataSteuerschlüssel.Rows.Count == 0)
                {
                    // The fallback reads are outside the inner try, so a SqlException here goes to
                    // the outer catch and is reported as Failed.
                    dataSteuerschlüssel = remoteObjectRepository.GetData(TableViewOrFileNames.STEUERSCHLÜSSEL, client.ExternalNumber, since, fieldExistsInClientDb);
                    allKeysForClient = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.STEUERSCHLÜSSEL, client.ExternalNumber, fieldExistsInClientDb, "Schlüssel");
                }

                // An empty table from the fallback is not null and goes on; only null stops here,
                // with no report entry and no history update.
                if (dataSteuerschlüssel == null)
                {
                    return;
                }

                // "Schlüssel" is also the column from which both key lists were read.
                DataTableColumnCheck.CheckForRequiredColumns(dataSteuerschlüssel, "Schlüssel");

                // This is only a debugging aid: with a debugger attached it breaks when there are
                // fewer keys than changed rows, e.g. Keys:5 < Data:8. It runs before the org unit
                // filters, so it compares unfiltered counts.
                if (allKeysForClient.Count < dataSteuerschlüssel.Rows.Count)
                {
                    DebugCTTools.BreakIfDebuggerIsAttached($"Weniger Keys als Daten vorhanden (Keys:{allKeysForClient.Count} < Data:{dataSteuerschlüssel.Rows.Count:N0})");
                }

                #region Filter für Unternehmen Org 2

                // Filtering comes after the count check above, so that check never sees the
                // reduced table.
                dataSteuerschlüssel = FilterByCompanyOrganizationalUnit2(coe2Key, dataSteuerschlüssel, fieldExistsInCoeDb);

                #endregion

                #region Filter für Unternehmen Org 3

                dataSteuerschlüssel = FilterByCompanyOrganizationalUnit3(client, dataSteuerschlüssel, fieldExistsInClientDb);

                #endregion

                // Es sind max 3 Steuersätze (Steuergruppen) beim Vorsteuerabzug mit jeweils 2 zulässigen(!) Steuersätzen (std/alt, vollabzugsfähig/nicht-vollabzugsfähig, ...) möglich
                // Wenn mehr als ein zulässiger(!) Steuersatz tatsächlich im Einsatz ist, wird diese eindeutige Zuordnung aber auch im Valueliste gefüllt (falls vorhanden, war bislang immer), eine ggf vorhandene zweite Steuer wird eigentlich gar nicht benötigt
                var taxRateHelper = new TaxRateHelper();

                //Es kann sein, dass der Steuersatz beispielsweise "0.19" ist und gebraucht wird um die eindeutige Zuordnung zu erzeugen
                //Bei der vollständigen Synchronisation handelt es sich aber um den Wert "19" (da hinter dem Feld keine Tabelle liegt, sondern nur der numerische Wert angegeben ist)
                //Es darf hier also nicht der Wert in der Valueliste als Vorgabe verwendet (Ausnahme TaxRateKeysSearcher), sondern der Wert aus dem Feld gelesen werden.
                taxRateHelper.FormatTaxRateValue(dataSteuerschlüssel);

                // The container is resolved per profile and client and logged, so the rates used
                // in a run can be traced in the log.
                var taxRateService = Kernel.Instance.Get<ITaxRateService>();
                var taxRateContainer = taxRateService.GetTaxRateContainer(profile, client);
                Log.InfoFormat("Use TaxRateContainer: {0}", taxRateContainer);

                // Runs after FormatTaxRateValue on the same table, so it works on the reformatted
                // rate values.
                taxRateHelper.UpdateTaxRates(taxRateContainer, dataSteuerschlüssel);

                // One updater is built here instead of using CreateValueListUpdater, and it is
                // reused for all four syncs below.
                var valueListFactory = new ValueListRowAdapterFactory();

                var updater = new ValueListUpdater(valueListFactory, profile);
                // The full filtered table goes to "TaxRateKey"; the three derived tables below go
                // to the numbered lists.
                updater.SyncRowData(report, dataSteuerschlüssel, "TaxRateKey", client, !CheckCreatedAndUpdated, allKeysForClient, true);

                // Each derived table is built from the same filtered rows and one rate pair of the
                // container (main and alternative). All four syncs share the same
                // allKeysForClient.
                var steuerschlüssel1 = taxRateHelper.CreateTableWithExpectedTaxRates(dataSteuerschlüssel, taxRateContainer.TaxRate1, taxRateContainer.TaxRate1Alternative);
                updater.SyncRowData(report, steuerschlüssel1, "TaxRateKey1", client, !CheckCreatedAndUpdated, allKeysForClient, true);

                var steuerschlüssel2 = taxRateHelper.CreateTableWithExpectedTaxRates(dataSteuerschlüssel, taxRateContainer.TaxRate2, taxRateContainer.TaxRate2Alternative);
                updater.SyncRowData(report, steuerschlüssel2, "TaxRateKey2", client, !CheckCreatedAndUpdated, allKeysForClient, true);

                var steuerschlüssel3 = taxRateHelper.CreateTableWithExpectedTaxRates(dataSteuerschlüssel, taxRateContainer.TaxRate3, taxRateContainer.TaxRate3Alternative);
                updater.SyncRowData(report, steuerschlüssel3, "TaxRateKey3", client, !CheckCreatedAndUpdated, allKeysForClient, true);

                // Reached only when all four syncs finish; an exception in any of them skips this
                // and the history update, so the next run repeats all four from the same since
                // value.
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Steuerschlüssel importiert", ReportEntryType.Success));
                dataSyncHistoryService.SetSuccessfulRun(client.Id, "TaxKeys", now);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error at Import of TaxCodes: {0}", ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Imports debitors (or customers, for post distributor profiles) as addresses. It skips
        /// the global field checks of the value list imports and passes false for every field flag.
        /// </summary>
        private void ImportDebitors(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, bool doNotOverrideExistingValuesWithNull, Profile profile, string coe2Key)
        {
            try
            {
                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                var since = dataSyncHistoryService.GetLastRun(client.Id, "Debitor");

                var now = DateTime.Now;

                // Set in both branches below; stays null only if a read throws, and then the outer
                // catch has already taken over.
                List<string> allDebitorNumbersForClientInDataSource = null;


                DataTable datenDBasic;
                // Post distributor profiles read KUNDEN, all others DEBITOREN; both use "Nummer"
                // as the key column.
                if (profile.IsPostDistributorProduct())
                {
                    datenDBasic = remoteObjectRepository.GetData(TableViewOrFileNames.KUNDEN, client.ExternalNumber, since, false);
                    allDebitorNumbersForClientInDataSource = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KUNDEN, client.ExternalNumber, false, "Nummer");
                }
                else
                {
                    datenDBasic = remoteObjectRepository.GetData(TableViewOrFileNames.DEBITOREN, client.ExternalNumber, since, false);
                    // The key list is read before the org unit filters, so it covers every number
                    // the client has in the source, not just the rows imported here.
                    allDebitorNumbersForClientInDataSource = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.DEBITOREN, client.ExternalNumber, false, "Nummer");
                }

                #region Filter für Unternehmen Org 2

                // false is passed as the field flag to both filters, the same as for the reads
                // above.
                datenDBasic = FilterByCompanyOrganizationalUnit2(coe2Key, datenDBasic, false);

                #endregion

                #region Filter für Unternehmen Org 3

                datenDBasic = FilterByCompanyOrganizationalUnit3(client, datenDBasic, false);

                #endregion

                // With no data, nothing is imported or deleted and the run history keeps its old
                // timestamp.
                if (datenDBasic != null)
                {
                    // The stopwatch starts after the fetch and filters, so the reported time
                    // covers only the row import.
                    var sw = Stopwatch.StartNew();
                    DataTableColumnCheck.CheckForRequiredColumns(datenDBasic, "Nummer");
                    // Per-row errors are reported inside this overload and do not stop it; only
                    // exceptions outside its row loop reach the catch here.
                    ImportDebitors(report, client, allDebitorNumbersForClientInDataSource, doNotOverrideExistingValuesWithNull, profile, datenDBasic, coe2Key);
                    // The row count is joined unformatted here, unlike the N0 counts of the value
                    // list imports.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, datenDBasic.Rows.Count + " Kunden/Debitoren in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed) + " importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Debitor", now);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Turns each table row into a FlatImportAddressRow with a prefixed number, inserts or
        /// updates it, and then deletes addresses whose prefixed numbers are missing from the full
        /// key list. Errors in one row are reported and the loop goes on.
        /// </summary>
        private void ImportDebitors(CommonDataExchangeReport report, Client client, List<string> allDebitorNumbersForClientInDataSource, bool doNotOverrideExistingValuesWithNull,
            Profile profile, DataTable receiverDataTable, string coe2Key)
        {
            var addressService = Kernel.Instance.Get<IAddressService>();
            var addressType = AddressType.Customer;
            // A setting value of 0 means nothing is configured, so Customer stays; any other value
            // overrides it and is also used for the deletion step.
            var addressTypeFromProfile = profile.GetCustomSettingValue<AddressType>(ProfileCustomSettingConstants.AddressType4Debitors, 0);
            if (addressTypeFromProfile != 0)
            {
                addressType = addressTypeFromProfile;
            }

            // Resolved once before the loop and shared by every row.
            AddressConfigMapping addressConfigToUse = addressService.GetOrCreateAddressConfigMapping(client, profile.Id, addressType);
            // Client-specific value first, otherwise the global one, otherwise "D". A blank value
            // turns off both the prefix and the deletion step.
            string debitorenPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D", client.ExternalNumber);

            var flatImportAddressRows = new List<FlatImportAddressRow>();

            for (int i = 0; i < receiverDataTable.Rows.Count; i++)
            {
                // All rows are converted before any is written, so a conversion error ends the
                // whole call before any insert.
                var flatImportAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(receiverDataTable, i, profile);

                if (!string.IsNullOrWhiteSpace(debitorenPrefix)) // Only add prefix if there is a prefix defined
                {
                    // For example, prefix "D" and number "10001" give "D10001"; this prefixed
                    // number is what gets stored and reported.
                    flatImportAddressRow.Nummer = debitorenPrefix + flatImportAddressRow.Nummer;
                }

                flatImportAddressRows.Add(flatImportAddressRow);
            }

            // With zero or one row there are no progress messages and no InitAddressCache call.
            bool writeStatus = receiverDataTable.Rows.Count > 1;
            if (writeStatus)
            {
                addressService.InitAddressCache();
            }

            // Read once before the loop and used for every row.
            var loginUser2UserForSupplierList = GetWorkflowUserPerSenderList(false);

            // durch Liste iterieren
            for (var i = 0; i <= flatImportAddressRows.Count - 1; i++)
            {
                var importAddressRow = flatImportAddressRows[i];
                // The per-row try keeps one failing address from stopping the rest; the report
                // entry names the prefixed number.
                try
                {
                    if (writeStatus)
                    {
                        string writeStatusTitle = $"Client {client.ExternalNumber} Kunden/Debitoren";
                        // Progress is one-based, e.g. the third of 50 rows is written as 3 of 50.
                        WriteStatus(writeStatusTitle, importAddressRow.Nummer, i + 1, receiverDataTable.Rows.Count);
                    }

                    InsertOrUpdateAddress(client, importAddressRow, addressService, addressConfigToUse, coe2Key, doNotOverrideExistingValuesWithNull);
                    // Runs only if the insert or update above did not throw.
                    SetWorkflowStepUserForSupplier(loginUser2UserForSupplierList, importAddressRow.Nummer, importAddressRow);
                }
                catch (Exception ex)
                {
                    var message = $"Kunde/Debitor#: {importAddressRow.Nummer} ERR: {ex.Message}";
                    Log.Error(ex);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, message, ReportEntryType.Failed, ex));
                }
            }

            #region Remove Deleted

            // Deletion only happens with a non-blank prefix, which is also passed to
            // DeleteNonExistingSuppliers together with the address type.
            if (!string.IsNullOrWhiteSpace(debitorenPrefix)) // Don't touch suppliers (like Creditors for example)
            {
                // If no key list was read, no deletion runs, so a missing list cannot empty the
                // client's addresses.
                if (allDebitorNumbersForClientInDataSource != null)
                {
                    var allDebitorNumbersForClientWithPrefix = new List<string>();
                    var senderCleanupHelper = new SenderCleanupHelper(profile);
                    foreach (var debitorNumberInDataSource in allDebitorNumbersForClientInDataSource)
                    {
                        string debitorNumberWithPrefix = debitorNumberInDataSource;
                        // Inside the outer check this condition always holds, so every key gets
                        // the same prefix as the numbers written in the import loop, e.g. "10001"
                        // becomes "D10001".
                        if (!string.IsNullOrWhiteSpace(debitorenPrefix)) // Only add prefix if there is a prefix defined, to prevent problems with non numeric keys set inside the received source file
                        {
                            debitorNumberWithPrefix = debitorenPrefix + debitorNumberInDataSource;
                        }
                        allDebitorNumbersForClientWithPrefix.Add(debitorNumberWithPrefix);
                    }

                    // The list passed here is the unfiltered key set, prefixed the same way as the
                    // imported numbers.
                    senderCleanupHelper.DeleteNonExistingSuppliers(allDebitorNumbersForClientWithPrefix, client, addressType, debitorenPrefix);
                }
            }

            #endregion
        }

        /// <summary>
        /// Imports Formulare as addresses, like the debitor import: incremental fetch, org unit
        /// filters, then the row-by-row overload. There is no field check and no required column
        /// check.
        /// </summary>
        private void ImportFormulars(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, bool doNotOverrideExistingValuesWithNull, Profile profile, string coe2Key)
        {
            try
            {
                var dataSyncHistoryService = Kernel.Instance.Get<IDataSyncHistoryService>();
                // "Formulare" is the history key, also used by SetSuccessfulRun below.
                var since = dataSyncHistoryService.GetLastRun(client.Id, "Formulare");

                var now = DateTime.Now;

                var datenFBasic = remoteObjectRepository.GetData(TableViewOrFileNames.FORMULARE, client.ExternalNumber, since, false);
                // Read before filtering, like the debitor key list, so deletion compares against
                // every number the client has in the source.
                var allNumbersForClientInDataSource = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.FORMULARE, client.ExternalNumber, false, "Nummer");

                #region Filter für Unternehmen Org 2

                datenFBasic = FilterByCompanyOrganizationalUnit2(coe2Key, datenFBasic, false);

                #endregion

                #region Filter für Unternehmen Org 3

                datenFBasic = FilterByCompanyOrganizationalUnit3(client, datenFBasic, false);

                #endregion

                // A null result after filtering skips the import, the report entry and the history
                // update.
                if (datenFBasic != null)
                {
                    // Per-row failures are reported inside and do not reach the catch below.
                    ImportFormulars(report, client, allNumbersForClientInDataSource, doNotOverrideExistingValuesWithNull, profile, datenFBasic, coe2Key);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, datenFBasic.Rows.Count + " Formulare importiert", ReportEntryType.Success));
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Formulare", now);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Failed, ex));
            }
        }

        /// <summary>
        /// Works like the debitor overload, with a fixed Customer address type, the prefix setting
        /// FORMULAR_PREFIX (default "F") and no workflow user assignment per row.
        /// </summary>
        private void ImportFormulars(CommonDataExchangeReport report, Client client, List<string> allNumbersForClientInDataSource, bool doNotOverrideExistingValuesWithNull, Profile profile, DataTable formularDataTable, string coe2Key)
        {
            var adressService = Kernel.Instance.Get<IAddressService>();
            var addressType = AddressType.Customer;
            // Unlike the debitor import, the address type is not read from the profile.
            AddressConfigMapping addressConfigToUse = adressService.GetOrCreateAddressConfigMapping(client, profile.Id, addressType);
            // Client-specific value first, otherwise the global one, otherwise "F". A blank value
            // turns off the prefix and the deletion below.
            string formularePrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.FORMULAR_PREFIX, "F", client.ExternalNumber);

            var flatImportAddressRows = new List<FlatImportAddressRow>();

            // Conversion happens for all rows before any write, so an error here ends the whole
            // call.
            for (int i = 0; i < formularDataTable.Rows.Count; i++)
            {
                var flatImportAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(formularDataTable, i, profile);

                if (!string.IsNullOrWhiteSpace(formularePrefix)) // Only add prefix if there is a prefix defined
                {
                    flatImportAddressRow.Nummer = formularePrefix + flatImportAddressRow.Nummer;
                }

                flatImportAddressRows.Add(flatImportAddressRow);
            }

            // Progress messages and InitAddressCache happen only when there is more than one row.
            bool writeStatus = formularDataTable.Rows.Count > 1;
            if (writeStatus)
            {
                adressService.InitAddressCache();
            }


            // durch Liste iterieren
            for (var i = 0; i <= flatImportAddressRows.Count - 1; i++)
            {
                FlatImportAddressRow importAddressRow = flatImportAddressRows[i];
                try
                {
                    if (writeStatus)
                    {
                        string writeStatusTitle = $"Client {client.ExternalNumber} Formulare";
                        WriteStatus(writeStatusTitle, importAddressRow.Nummer, i + 1, formularDataTable.Rows.Count);
                    }

                    // The only step per row; debitors also get a workflow user, Formulare do not.
                    InsertOrUpdateAddress(client, importAddressRow, adressService, addressConfigToUse, coe2Key, doNotOverrideExistingValuesWithNull);
                }
                catch (Exception ex)
                {
                    // The message names the prefixed number, e.g. "F42", so it matches what was
                    // stored.
                    var message = $"Formulare#: {importAddressRow.Nummer} ERR: {ex.Message}";
                    _log.Error(ex);

                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, message, ReportEntryType.Failed, ex));
                }
            }

            #region Remove Deleted

            // The non-blank prefix is handed to DeleteNonExistingSuppliers together with
            // AddressType.Customer, the same type used by default for debitors.
            if (!string.IsNullOrWhiteSpace(formularePrefix)) // Don't touch Debitoren
            {
                var allNumbersForClientWithPrefix = new List<string>();
                if (allNumbersForClientInDataSource != null)
                {
                    var senderCleanupHelper = new SenderCleanupHelper(profile);

                    foreach (var formularNumberInDataSource in allNumbersForClientInDataSource)
                    {
                        string formularNumberWithPrefix = formularNumberInDataSource;
                        // Always true inside the outer check, so each source number gets the
                        // prefix, e.g. "42" becomes "F42".
                        if (!string.IsNullOrWhiteSpace(formularePrefix)) // Only add prefix if there is a prefix defined, to prevent problems with non numeric keys set inside the received source file
                        {
                            formularNumberWithPrefix = formularePrefix + formularNumberInDataSource;
                        }
                        allNumbersForClientWithPrefix.Add(formularNumberWithPrefix);
                    }
                    // Called only when a key list was read; a null list skips deletion completely.
                    senderCleanupHelper.DeleteNonExistingSuppliers(allNumbersForClientWithPrefix, client, AddressType.Customer, formularePrefix);
                }
            }

            #endregion
        }
    }
}
