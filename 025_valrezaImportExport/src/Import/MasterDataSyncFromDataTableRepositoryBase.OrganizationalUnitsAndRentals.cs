/*
 * Imports master-data tables from a remote object repository into value lists: company
 * organisation levels 3 and 2, activity numbers, default activities, activity titles, objects,
 * tenants and owners, rental units, area codes and accounting areas. Each per-client import checks
 * profile switches, reads the client's last successful run from the sync history service, fetches
 * rows changed since then, filters them by organisational unit 2 and unit 3, loads the existing
 * record keys, and hands everything to a value-list updater. Only after that succeeds is the run
 * time stored, so a failed run is retried over the same window next time. Exceptions are caught,
 * logged and added to the report as error entries rather than thrown to the caller. The level-2
 * import has no client: it fetches with DateTime.MinValue, runs in global mode and records no run.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using Ninject;
using valreza.ImportExport.RemoteObjectRepository;
using System;
using System.Data;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.ImportExport.Import
{
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        #region Methods


        /// <summary>
        /// Synchronises level-3 company organisation rows for one client, falling back to the
        /// MANDANTEN source when the level-3 source returns null. coe2Key restricts rows to one
        /// organisational unit 2.
        /// </summary>
        protected void ImportCompanyOrganizationvalreZa3(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // Both profile switches must be active. The organisational-unit-2 switch is
                // checked first, and either one being off ends the method without touching history
                // or the report.
                CheckCoe2GlobalField(SyncObjectName.CompanyOrganizationvalreZa3, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.CompanyOrganizationvalreZa3, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                // The last run is stored per client id and sync name, so each object type advances
                // on its own timeline.
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                    client.Id, SyncObjectName.CompanyOrganizationvalreZa3);
                // Captured before the fetch, so rows that change while this import runs fall after
                // the stored time and are fetched again on the next run.
                var currenDateTime = DateTime.Now;

                // dtab is kept in a variable because the key lookup below must read the same
                // source that supplied the rows, including after the fallback.
                var dtab = TableViewOrFileNames.FIRMAORGANISATIONSEBENE3;
                var dataTable = remoteObjectRepository.GetData(dtab,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);


                //Fallback if no valid Tableview was found
                if(dataTable == null)
                {
                    // Only a null result triggers the fallback; an empty table from the level-3
                    // source is used as it is.
                    dtab = TableViewOrFileNames.MANDANTEN;
                    dataTable = remoteObjectRepository.GetData(dtab,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);
                }

                // Organisational-unit-2 filtering uses its own global flag from
                // CheckCoe2GlobalField, while the unit-3 filter uses the flag for this sync
                // object.
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                // Existing records are identified by the "Nummer" column of whichever source was
                // used above.
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(dtab,
                        client.ExternalNumber, isGlobal, "Nummer");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                // The flags are passed by position. This call passes createAndUpdate as true and
                // adds three extra true arguments that the other per-client imports omit.
                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.CompanyOrganizationvalreZa3, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate, true, true, true);

                // Reached only when everything above succeeded. The time stored is the one
                // captured before the fetch, not the end time.
                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.CompanyOrganizationvalreZa3, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // The error is reported under the client's external number, and the last run is
                // left unchanged.
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises level-2 company organisation rows across all clients. No profile switch is
        /// checked, and no run history is read or written, so every call works on the full set the
        /// repository returns for DateTime.MinValue.
        /// </summary>
        protected void ImportCompanyOrganizationvalreZa2(CommonDataExchangeReport report, IRemoteObjectRepository remoteObjectRepository, Profile profile)
        {
            try
            {
                IDataSyncHistoryService dataSyncHistoryService =
                     IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                // A fixed minimum date takes the place of a stored last run, since no successful
                // run is ever recorded for this object.
                var dateTimeOfLastRun = DateTime.MinValue;
                var currenDateTime = DateTime.Now;

                // A null client number together with the global flag set to true asks for data
                // that is not bound to a client.
                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.FIRMAORGANISATIONSEBENE2,
                    null, dateTimeOfLastRun, true);
                // Existing records are matched on the "Firma Organisationseinheit 2" column.
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.FIRMAORGANISATIONSEBENE2,
                        null, true, "Firma Organisationseinheit 2");

                // Unlike the per-client imports, this passes createAndUpdate as false and
                // updateFromSource as true.
                var createAndUpdate = false;
                var updateFromSource = true;
                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.CompanyOrganizationvalreZa2, null, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate, updateFromSource, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // With no client in scope, the report entry carries a null client number.
                report.ReportEntries.Add(new ReportEntry(null, ex.Message, ReportEntryType.Error, ex));
            }
        }


        /// <summary>
        /// Some data sources have the wrong "Änderungsdatum" included,
        /// in these cases we need to substract a specific time (consider daylight saving etc.)
        /// </summary>
        private DateTime UpdateDateTimeForDataSync(DataTable dataTable,
            DateTime dateTimeOfData, Profile profile)
        {
            // The original timestamp is returned unchanged in every case but one: a non-null
            // table, a timestamp other than DateTime.MinValue, an "Änderungsdatum" column, and a
            // non-zero profile setting.
            try
            {
                if (dataTable != null)
                {
                    // DateTime.MinValue marks a run with no earlier history, and it is left alone
                    // so the subtraction below cannot underflow the minimum date.
                    if (dateTimeOfData != DateTime.MinValue)
                    {
                        var hasColumn = dataTable.Columns.Contains("Änderungsdatum");
                        if (hasColumn)
                        {
                            // The setting is read as whole minutes. Its sign is ignored, so the
                            // result is always moved earlier.
                            var differenceAdjustMents = profile.GetCustomSettingValue<int>(
                                ProfileCustomSettingConstants.MasterDataSync_DifferenceSyncAdjustmentInMinutes);
                            if (differenceAdjustMents != 0)
                            {
                                // Example: a setting of 90 or -90 turns 10:00 into 08:30, which
                                // widens the fetch window by that amount.
                                var dateTimeOfData2 = dateTimeOfData.AddMinutes((Math.Abs(differenceAdjustMents) * -1));
                                return dateTimeOfData2;
                            }
                        }
                    }
                }
                return dateTimeOfData;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // A failure while reading the setting falls back to the unadjusted time instead of
                // stopping the import.
                return dateTimeOfData;
            }
        }

        /// <summary>
        /// Synchronises activity-number rows for one client, with records keyed on a compound set
        /// of seven columns.
        /// </summary>
        private void ImportActivityNumbers(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // Profile switches and row sync use the ActivityNumber name, and run history uses
                // the same name.
                CheckCoe2GlobalField(SyncObjectName.ActivityNumber, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.ActivityNumber, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                client.Id, SyncObjectName.ActivityNumber);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.AKTIVITAETEN,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                // A record matches only when all seven columns agree, from "Nummer" through
                // "AdressNr".
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.AKTIVITAETEN,
                        client.ExternalNumber, isGlobal, "Nummer", "MandantNr",
                        "KreisNr", "ObjektNr", "Einheittext", "MietEigNr", "AdressNr");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                // Only the basic positional flags are passed here. The optional trailing flags
                // used in the level-3 import are left at their defaults.
                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.ActivityNumber, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.ActivityNumber, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises default-activity rows for one client, keyed on "AktivitaetId".
        /// </summary>
        private void ImportDefaultActivities(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // This import makes no separate organisational-unit-2 check. It reads its switches
                // under the ActivityNumber name, while its history is stored under
                // DefaultActivity.
                CheckGlobalField(SyncObjectName.ActivityNumber, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                client.Id, SyncObjectName.DefaultActivity);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.STANDARDAKTIVITAETEN,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                // With no organisational-unit-2 switch read here, the same isGlobal flag drives
                // both filters.
                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isGlobal);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.STANDARDAKTIVITAETEN,
                        client.ExternalNumber, isGlobal, "AktivitaetId");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.DefaultActivity, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.DefaultActivity, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises activity-title rows for one client, keyed on the "Beschriftung" column.
        /// </summary>
        private void ImportActivityTitle(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // Like the default-activity import, this reads only one switch pair, and isGlobal
                // is reused for both filters below.
                CheckGlobalField(SyncObjectName.ActivityTitle, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                client.Id, SyncObjectName.ActivityTitle);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.AKTIVITAETSTITEL,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isGlobal);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.AKTIVITAETSTITEL,
                        client.ExternalNumber, isGlobal, "Beschriftung");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.ActivityTitle, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.ActivityTitle, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }
        
        /// <summary>
        /// Synchronises object rows for one client, keyed on "Schlüssel".
        /// </summary>
        private void ImportObjects(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // Switches and row sync use ObjectNumber, but run history is read and written
                // under Objects. Changing either name affects only its own part.
                CheckCoe2GlobalField(SyncObjectName.ObjectNumber, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.ObjectNumber, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                    client.Id, SyncObjectName.Objects);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.OBJEKTE,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.OBJEKTE,
                        client.ExternalNumber, isGlobal, "Schlüssel");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.ObjectNumber, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                // The history name must match the one passed to GetLastRun above, or the next run
                // would not see this timestamp.
                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.Objects, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises tenant and owner rows for one client from the MIETER source, keyed on
        /// "Schlüssel".
        /// </summary>
        private void ImportTenantsAndOwners(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(SyncObjectName.Tenant, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.Tenant, profile, out bool isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                // History is kept under TenantsAndOwners, while switches and row sync use Tenant.
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(client.Id, SyncObjectName.TenantsAndOwners);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.MIETER,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.MIETER,
                        client.ExternalNumber, isGlobal, "Schlüssel");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.Tenant, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.TenantsAndOwners, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises rental-unit rows for one client. Switches and row sync use RentalUnit, and
        /// history uses RentalUnits.
        /// </summary>
        private void ImportRentalUnits(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(SyncObjectName.RentalUnit, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.RentalUnit, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                    client.Id, SyncObjectName.RentalUnits);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.MIETEINHEITEN,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                // Rental units are matched on "Schlüssel", the same key column used for objects
                // and tenants.
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.MIETEINHEITEN,
                        client.ExternalNumber, isGlobal, "Schlüssel");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.RentalUnit, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.RentalUnits, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises area-code rows for one client. The table is checked for a "Schlüssel"
        /// column before keys are loaded.
        /// </summary>
        private void ImportAreaCodes(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(SyncObjectName.AreaCode, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.AreaCode, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                    client.Id, SyncObjectName.AreaCodes);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.KREISE,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2( coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                // The check runs after both filters, on the table that is actually synced. If it
                // throws, the catch below reports the error and the last-run time is not advanced.
                DataTableColumnCheck.CheckForRequiredColumns(dataTable, "Schlüssel"); 
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KREISE,
                        client.ExternalNumber, isGlobal, "Schlüssel");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.AreaCode, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.AreaCodes, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Synchronises accounting-area rows for one client. It follows the area-code import step
        /// for step, including the required-column check on "Schlüssel".
        /// </summary>
        private void ImportAccountingAreas(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(SyncObjectName.AccountingArea, profile, out var isCoe2Global, out var isCoe2DataSyncActive);
                if (!isCoe2DataSyncActive)
                    return;

                CheckGlobalField(SyncObjectName.AccountingArea, profile, out var isGlobal, out var isDataSyncActive);
                if (!isDataSyncActive)
                    return;

                IDataSyncHistoryService dataSyncHistoryService =
                    IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var dateTimeOfLastRun = dataSyncHistoryService.GetLastRun(
                    client.Id, SyncObjectName.AccountingAreas);
                var currenDateTime = DateTime.Now;

                var dataTable = remoteObjectRepository.GetData(TableViewOrFileNames.BUCHUNGSKREISE,
                    client.ExternalNumber, dateTimeOfLastRun, isGlobal);

                dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                DataTableColumnCheck.CheckForRequiredColumns(dataTable, "Schlüssel");
                var existingRecorKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.BUCHUNGSKREISE,
                        client.ExternalNumber, isGlobal, "Schlüssel");

                var createAndUpdate = true;

                var valueListUpdater = CreateValueListUpdater(profile);

                valueListUpdater.SyncRowData(report, dataTable,
                    SyncObjectName.AccountingArea, client, !CheckCreatedAndUpdated, existingRecorKeys, createAndUpdate);

                dataSyncHistoryService.SetSuccessfulRun(client.Id,
                    SyncObjectName.AccountingAreas, currenDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Use FilterByCompanyOrganizationalUnit3", true)]
        private DataTable FilterByClient(Client client, DataTable dataTable, bool isGlobal)
        {
            var clientFilter = new DataTableByClientFilter();

            return clientFilter.FilterByClient(client, dataTable, isGlobal);
        }

        /// <summary>
        /// Creates a new filter for each call and returns the table that the filter produces for
        /// the client's organisational unit 3.
        /// </summary>
        private DataTable FilterByCompanyOrganizationalUnit3(Client client, DataTable dataTable, bool isGlobal)
        {
            var clientFilter = new DataTableByClientFilter();

            return clientFilter.FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
        }

        /// <summary>
        /// Delegates to a fresh filter with the organisational-unit-2 key. Each import calls this
        /// before the unit-3 filter.
        /// </summary>
        private DataTable FilterByCompanyOrganizationalUnit2(string coe2Key, DataTable dataTable, bool isGlobal)
        {
            var clientFilter = new DataTableByClientFilter();

            return clientFilter.FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isGlobal);
        }


        #endregion
    }
}
