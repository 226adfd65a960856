/*
 * Imports one client's supplier rows from a remote data table into addresses, value lists and a
 * workflow-user list, then hands the remaining supplier numbers to a cleanup helper. The first
 * ImportSuppliers overload reads the rows changed since the last successful run and the full
 * supplier key list for the client, filters the rows by organizational unit, and passes both to
 * the second overload. That overload first screens each row against the ignore list, the optional
 * sender-equals-client check and the context prefix. It then inserts or updates each remaining
 * address, collects one value-list row per supplier, syncs the collected lists, and builds the
 * cleanup list from the keys not removed during screening. Most failures are logged and written to
 * the report instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Export;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Base class that handles the ByDataTable io for the MasterDataSync.
    /// </summary>
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        /// <summary>
        /// Returns the shared static workflow-user list, creating it on first use or when createNew
        /// is true.
        /// </summary>
        private static ValueListRowAdapterList GetWorkflowUserPerSenderList(bool createNew = false)
        {
            // Outside the first call, the same list is returned and earlier rows stay in it.
            // ImportSuppliers calls without createNew, so rows from repeated imports accumulate in
            // one list.
            if ((_workflowUserListe == null) || createNew)
            {
                _workflowUserListe = new ValueListRowAdapterList();
                // Five column names, matching in count the five contact values that
                // SetWorkflowStepUserForSupplier passes after the supplier number and two nulls.
                _workflowUserListe.ColumnNames = new[]
                {"WorkflowStep1User", "WorkflowStep2User", "WorkflowStep3User", "WorkflowStep4User", "WorkflowStep5User"};
            }
            return _workflowUserListe;
        }

        /// <summary>
        /// Adds one row to the workflow-user list, keyed by the supplier number as the caller
        /// passes it (already prefixed) and carrying the five contact fields of the address row.
        /// </summary>
        private static void SetWorkflowStepUserForSupplier(ValueListRowAdapterList workflowUserListForSender, string externalSupplierNumber, FlatImportAddressRow addressToImport)
        {
            try
            {
                var valueListRowAdapter = new ValueListRowAdapter(externalSupplierNumber, null, null, addressToImport.Ansprechpartner1, addressToImport.Ansprechpartner2,
                    addressToImport.Ansprechpartner3, addressToImport.Ansprechpartner4, addressToImport.Ansprechpartner5);
                workflowUserListForSender.Add(valueListRowAdapter);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so they never reach the caller's per-row catch and
                // produce no report entry for that supplier.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the supplier data for one client, runs the row import, and records a successful
        /// run only when a table was read and the inner import returned without throwing.
        /// </summary>
        private void ImportSuppliers(
            CommonDataExchangeReport report,
            Client client,
            IRemoteObjectRepository remoteObjectRepository,
            bool doNotOverrideExistingValuesWithNull, Profile profile, string coe2Key)
        {
            try
            {
                Log.InfoFormat("Try to import Supplier");
                DataTable senderDataTable;

                var sw = new Stopwatch();
                sw.Start();
                var syncHistoryService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                // The last successful supplier run time is passed to GetData to limit which rows
                // are read. GetKeysForClient gets no date, so the key list is the basis for the
                // final cleanup step regardless of what changed.
                var lastSuppliersRunDateTime = syncHistoryService.GetLastRun(client.Id, "Supplier");

                // Taken before the data is read and stored as the run time on success, so the next
                // run's cutoff is never later than the moment this read began.
                var startDateTime = DateTime.Now;

                List<string> allSupplierNumbersForClientInDataSource = null;

                // The profile decides which remote table supplies both the rows and the key list;
                // both use the "Nummer" column as the supplier key.
                if (profile.IsPostDistributorProduct())
                {
                    senderDataTable = remoteObjectRepository.GetData(TableViewOrFileNames.LIEFERANTEN, client.ExternalNumber, lastSuppliersRunDateTime);
                    allSupplierNumbersForClientInDataSource = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.LIEFERANTEN, client.ExternalNumber, false, "Nummer");
                }
                else
                {
                    senderDataTable = remoteObjectRepository.GetData(TableViewOrFileNames.KREDITOREN, client.ExternalNumber, lastSuppliersRunDateTime);
                    allSupplierNumbersForClientInDataSource = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.KREDITOREN, client.ExternalNumber, false, "Nummer");
                }

                // Both filters apply to the row table only; the key list passed on below is left
                // unfiltered.
                senderDataTable = FilterByCompanyOrganizationalUnit2(coe2Key, senderDataTable, false);
                senderDataTable = FilterByCompanyOrganizationalUnit3(client, senderDataTable, false);

                // When filtering leaves no table, the import, the report entry and the success
                // stamp are all skipped, so the next run uses the old cutoff again.
                if (senderDataTable != null)
                {
                    // Throws before any address is written if the key column is missing; the
                    // exception is caught below and reported.
                    DataTableColumnCheck.CheckForRequiredColumns(senderDataTable, "Nummer");
                    ImportSuppliers(report, client, allSupplierNumbersForClientInDataSource, senderDataTable, doNotOverrideExistingValuesWithNull, profile, coe2Key);

                    // The count is the filtered table's row count, so rows later skipped by the
                    // ignore list or the equality check are included in it.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                        senderDataTable.Rows.Count + " Lieferanten/Kreditoren  in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed) + " importiert",
                        ReportEntryType.Success, null));

                    // Not reached if the inner import throws, which leaves the previous last-run
                    // time in place.
                    syncHistoryService.SetSuccessfulRun(client.Id, "Supplier", startDateTime);
                }

                sw.Stop();
                Debug.WriteLine("Import Kreditoren " + sw.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                // Any failure, including one from the inner overload outside its own handlers,
                // ends up here as a single error entry for the client.
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(
                    client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Screens the rows, imports the survivors, syncs the collected value lists and hands the
        /// unremoved keys to cleanup. allSupplierNumbersForClientInDataSource is modified in place
        /// during screening.
        /// </summary>
        private void ImportSuppliers(
            CommonDataExchangeReport report,
            Client client,
            List<string> allSupplierNumbersForClientInDataSource,
            DataTable senderDataTable,
            bool doNotOverrideExistingValuesWithNull, Profile profile, string coe2Key)
        {
            var addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();

            // get AddressConfigMapping for SupplierAddress
            AddressConfigMapping senderAddressConfigMapping = addressService.GetOrCreateAddressConfigMapping(client, profile.Id, AddressType.Sender);

            var listFlatAddressesToImport = new List<FlatImportAddressRow>();

            var listValueListRowAdapteresSupplierPostingAccounts = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierPaymentCondition = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierPaymentType = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierTaxCode = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierCostCentre1 = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierCostCentre2 = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierCostObject = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierProject = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierAccountingAttribute1 = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierAccountingAttribute2 = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierAccountingAttribute3 = new List<ValueListRowAdapter>();
            var listValueListRowAdapteresSupplierSubDoctype = new List<ValueListRowAdapter>();

            // Optional per-client prefix. It is added to supplier numbers only after screening,
            // and again to every number in the cleanup list.
            string contextPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "", client.ExternalNumber);

            // Defaults to true; when false, none of the twelve value lists are filled or synced.
            var importAdditionalCreditorValueLists =
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_ImportAdditionalCreditorValueLists, true);

            var suppliersToIgnoreInImport = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.SUPPLIERS_TO_IGNORE_IN_IMPORT, client.ExternalNumber, new[] {string.Empty});
            var supplierImportFilter = new SupplierImportFilter(Log, suppliersToIgnoreInImport);
            var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
            // Loaded once and used by IsSenderEqualToClient for every row.
            var addressesForClient = clientService.GetAddressesForClient(client.Id);

            bool denyEqualSenderAndReceiver = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DenyEqualSenderAndReceiver, false);

            var numberOfIgnoredRows = 0;
            // First pass: screening only. Nothing is written here except report entries.
            for (int i = 0; i < senderDataTable.Rows.Count; i++)
            {
                var currentSenderAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(senderDataTable, i, profile);

                // Only the first ten rows are checked, capping this warning at ten entries. For
                // example, with the setting false and 50 rows that carry additional values, 10
                // warnings are written.
                if (i < 10)
                {
                    if (!importAdditionalCreditorValueLists)
                    {
                        bool containsAdditionalValues = currentSenderAddressRow.HasAdditionalValues();
                        if (containsAdditionalValues)
                        {
                            var msg = $"{ProfileCustomSettingConstants.MasterDataSync_ImportAdditionalCreditorValueLists}={importAdditionalCreditorValueLists} but there are AdditionalValues";
                            Log.Warn(msg);
                            report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, msg, ReportEntryType.Warning, null));
                        }
                    }
                }

                // Matching uses the raw number before any prefix. Removing the number from the key
                // list keeps an ignored supplier out of the cleanup list built at the end.
                if (supplierImportFilter.ShouldSupplierBeIgnoredInImport(client.ExternalNumber, report, currentSenderAddressRow.Nummer))
                {
                    var removed = allSupplierNumbersForClientInDataSource.Remove(currentSenderAddressRow.Nummer);
                    numberOfIgnoredRows++;
                    continue;
                }

                if (denyEqualSenderAndReceiver)
                {
                    // Rows whose identifying data matches the client are dropped and, like ignored
                    // rows, removed from the cleanup key list. They are not counted in
                    // numberOfIgnoredRows.
                    if (IsSenderEqualToClient(client, addressesForClient, currentSenderAddressRow, out var messageText))
                    {
                        var msg = "Ignore " + currentSenderAddressRow.Nummer + " in Import by equality to Client: " + messageText;
                        Log.Warn(msg);
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, msg, ReportEntryType.Warning, null));

                        allSupplierNumbersForClientInDataSource.Remove(currentSenderAddressRow.Nummer);
                        continue;
                    }
                }

                // Applied only after both checks, so they see the raw number. For example, prefix
                // "K" and number "1001" give "K1001" for the insert, workflow and value-list rows.
                if (!string.IsNullOrWhiteSpace(contextPrefix))
                {
                    currentSenderAddressRow.Nummer = contextPrefix + currentSenderAddressRow.Nummer;
                }

                listFlatAddressesToImport.Add(currentSenderAddressRow);
            }

            // Reports a single summary for ignore-list skips, listing the configured values rather
            // than the skipped numbers.
            if (numberOfIgnoredRows > 0)
            {
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, string.Format("Ignored {0} Rows by Config: {1}={2}", numberOfIgnoredRows, ProfileCustomSettingConstants.SUPPLIERS_TO_IGNORE_IN_IMPORT,
                    string.Join(",", suppliersToIgnoreInImport)), ReportEntryType.Warning, null));
            }

            // Progress output runs only for more than one row, so WriteStatus's length is never 0
            // or 1 and its division cannot fail.
            bool isContextSet = senderDataTable.Rows.Count > 1;
            var workflowUserListForSender = GetWorkflowUserPerSenderList();

            // Second pass: writes each screened row. The order matches the source table, minus the
            // skipped rows.
            for (int i = 0; i < listFlatAddressesToImport.Count; i++)
            {
                FlatImportAddressRow currentSenderAddressRow = listFlatAddressesToImport[i];
                // The per-row try reports the failure for that supplier and continues with the
                // next one. A row that fails partway may already have some of its value-list rows
                // added.
                try
                {
                    if (isContextSet)
                    {
                        var context = "Client " + client.ExternalNumber + " Lieferant/Kreditor";
                        // The total is the table's row count, not the screened list's. With 10
                        // rows and 2 skipped, the last status reads 8/10 at 80.00%.
                        WriteStatus(context, currentSenderAddressRow.Nummer, i + 1, senderDataTable.Rows.Count);
                    }
                    // The address is written first; if it throws, no workflow or value-list rows
                    // are added for that supplier.
                    InsertOrUpdateAddress(client, currentSenderAddressRow, addressService, senderAddressConfigMapping,
                        coe2Key, doNotOverrideExistingValuesWithNull);

                    SetWorkflowStepUserForSupplier(workflowUserListForSender, currentSenderAddressRow.Nummer, currentSenderAddressRow);

                    // Each helper adds exactly one row per supplier, even for empty values. A
                    // supplier that completes this block therefore appears once in every one of
                    // the twelve lists.
                    if (importAdditionalCreditorValueLists)
                    {
                        SetDefaultSupplierPostingAccount(client, listValueListRowAdapteresSupplierPostingAccounts, currentSenderAddressRow, profile);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.PaymentCondition, listValueListRowAdapteresSupplierPaymentCondition);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.PaymentType, listValueListRowAdapteresSupplierPaymentType);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.TaxCode, listValueListRowAdapteresSupplierTaxCode);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.CostCentre1, listValueListRowAdapteresSupplierCostCentre1);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.CostCentre2, listValueListRowAdapteresSupplierCostCentre2);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.CostObject, listValueListRowAdapteresSupplierCostObject);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.Project, listValueListRowAdapteresSupplierProject);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.AccountingAttribute1, listValueListRowAdapteresSupplierAccountingAttribute1);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.AccountingAttribute2, listValueListRowAdapteresSupplierAccountingAttribute2);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.AccountingAttribute3, listValueListRowAdapteresSupplierAccountingAttribute3);
                        SetDefaultFieldsForSupplier(currentSenderAddressRow.Nummer, currentSenderAddressRow.SubDoctype, listValueListRowAdapteresSupplierSubDoctype);
                    }
                }
                catch (Exception ex)
                {
                    var msg = "Client " + client.ExternalNumber + " Lieferant/Kreditor#: " + currentSenderAddressRow.Nummer + " ERR: " + ex.Message;
                    Log.Error(ex);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, msg, ReportEntryType.Error, ex));
                }
            }

            if (Environment.UserInteractive)
            {
                Console.WriteLine($"ImportAdditionalCreditorValueLists={importAdditionalCreditorValueLists}");
            }

            // A fresh updater is built for each list. All twelve syncs share one try, so an
            // exception in one skips the lists after it and is reported once.
            if (importAdditionalCreditorValueLists)
            {
                try
                {
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierPostingAccounts, "SupplierPostingAccount", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierPaymentCondition, "SupplierPaymentCondition", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierPaymentType, "SupplierPaymentType", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierTaxCode, "SupplierTaxCode", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierCostCentre1, "SupplierCostCentre1", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierCostCentre2, "SupplierCostCentre2", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierCostObject, "SupplierCostObject", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierProject, "SupplierProject", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierAccountingAttribute1, "AccountingAttribute1", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierAccountingAttribute2, "AccountingAttribute2", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierAccountingAttribute3, "AccountingAttribute3", client, true);
                    CreateValueListUpdater(profile).SyncRowData(report, listValueListRowAdapteresSupplierSubDoctype, "SupplierSubDoctype", client, true);
                }
                catch (Exception ex)
                {
                    var msg = "Client " + client.ExternalNumber + " ImportAdditionalCreditorValueLists ERR: " + ex.Message;
                    Log.Error(ex);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, msg, ReportEntryType.Error, ex));
                }
            }

            // Built from the key list after screening removed ignored and client-equal numbers, so
            // those are never passed to cleanup.
            var supplierNumbersToDelete = new List<string>();

            if (allSupplierNumbersForClientInDataSource != null)
            {
                var supplierCleanupHelper = new SenderCleanupHelper(profile);
                foreach (var supplierNumber in allSupplierNumbersForClientInDataSource)
                {
                    string supplierNumberToDelete = supplierNumber;
                    // Keys from the data source are raw, so the same prefix used on import is
                    // added here. For example, key "1001" with prefix "K" becomes "K1001".
                    if (!string.IsNullOrWhiteSpace(contextPrefix))
                    {
                        supplierNumberToDelete = contextPrefix + supplierNumber;
                    }
                    supplierNumbersToDelete.Add(supplierNumberToDelete);
                }

                // The prefix is also passed separately, in addition to being applied to each
                // number.
                supplierCleanupHelper.DeleteNonExistingSuppliers(supplierNumbersToDelete,client, AddressType.Sender, contextPrefix);
            }
            else
            {
                // A null key list skips cleanup entirely; only interactive runs show a message.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine("AllSupplierNumbersForClientInDataSource is null");
                }
            }
        }

        /// <summary>
        /// Adds a row for the supplier with the given key; an empty or whitespace key becomes null,
        /// so the supplier still gets a row in the list.
        /// </summary>
        private static void SetDefaultFieldsForSupplier(string supplierNumber, string key, List<ValueListRowAdapter> listValueListRowAdapters)
        {
            var valueListRowAdapter = !String.IsNullOrWhiteSpace(key) ? new ValueListRowAdapter(supplierNumber, null, key) : new ValueListRowAdapter(supplierNumber, null, null);
            listValueListRowAdapters.Add(valueListRowAdapter);
        }

        /// <summary>
        /// Takes the row's posting account or, if it is blank, the client-or-global default
        /// setting. The chosen value is added through SetDefaultFieldsForSupplier.
        /// </summary>
        private void SetDefaultSupplierPostingAccount(Client client, List<ValueListRowAdapter> sachkontenListe, FlatImportAddressRow suppAddressRow, Profile profile)
        {
            string postingAccount = suppAddressRow.PostingAccount;
            if (string.IsNullOrWhiteSpace(postingAccount))
            {
                postingAccount = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_SUPPLIER_POSTINGACCOUNT, "", client.ExternalNumber);
                if (string.IsNullOrWhiteSpace(postingAccount))
                {
                    // A blank default is turned into null so the stored row carries no key rather
                    // than an empty string.
                    postingAccount = null;
                }
            }

            SetDefaultFieldsForSupplier(suppAddressRow.Nummer, postingAccount, sachkontenListe);
        }

        /// <summary>
        /// Adds a row with the key as given, without the blank-to-null step that
        /// SetDefaultFieldsForSupplier applies.
        /// </summary>
        private void AddValueListRowAdapter(List<ValueListRowAdapter> list, string externalSupplierNumber, string key)
        {
            var valueListRowAdapter = new ValueListRowAdapter(externalSupplierNumber, null, key);
            list.Add(valueListRowAdapter);
        }

        /// <summary>
        /// Tests, in order, the client name, then any client address's name, VAT id, IBAN and tax
        /// number, stopping at the first match. Every check skips blank values on the imported row.
        /// With a null address list, only the client name is tested.
        /// </summary>
        private static bool IsSenderEqualToClient(Client client, List<valreza.Learning.Domain.Entities.Addresses.Address> addressesForClient, FlatImportAddressRow addressToImport, out string message)
        {
            message = string.Empty;

            // Name comparisons ignore case under the invariant culture. A match on the client name
            // itself sets the result but leaves message empty, so the caller's warning ends with
            // no detail.
            bool result = !string.IsNullOrWhiteSpace(addressToImport.Name) && String.Equals(addressToImport.Name, client.Name, StringComparison.InvariantCultureIgnoreCase);

            if (!result && addressesForClient != null)
            {
                if (!string.IsNullOrWhiteSpace(addressToImport.Name) && addressesForClient.Any(x => String.Equals(x.Name, addressToImport.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    message = $"Name {addressToImport.Name} of {addressToImport.Nummer} is equal to Client {client.FullName}";
                    result = true;
                }

                if (!result)
                {
                    // VAT id, IBAN and tax number use exact, case-sensitive equality, unlike the
                    // name checks. For example, an IBAN written with spaces does not match the
                    // same IBAN without them.
                    if (!string.IsNullOrWhiteSpace(addressToImport.UmsatzsteuerId) && addressesForClient.Any(x => x.VatId == addressToImport.UmsatzsteuerId))
                    {
                        message = $"VatId {addressToImport.UmsatzsteuerId} of {addressToImport.Nummer} is equal to Client {client.FullName}";
                        result = true;
                    }

                    if (!result)
                    {
                        if (!string.IsNullOrWhiteSpace(addressToImport.IBAN) && addressesForClient.Any(x => x.Iban == addressToImport.IBAN))
                        {
                            message = $"IBAN {addressToImport.IBAN} of {addressToImport.Nummer} is equal to Client {client.FullName}";
                            result = true;
                        }

                        if (!result)
                        {
                            if (!string.IsNullOrWhiteSpace(addressToImport.Steuernummer) && addressesForClient.Any(x => x.TaxNo == addressToImport.Steuernummer))
                            {
                                message = $"TaxNo {addressToImport.Steuernummer} of {addressToImport.Nummer} is equal to Client {client.FullName}";
                                result = true;
                            }
                        }
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Builds a new updater bound to the profile; the caller creates one per synced list.
        /// </summary>
        private static ValueListUpdater CreateValueListUpdater(Profile profile)
        {
            var valueListRowAdapterFactory = new ValueListRowAdapterFactory();
            var valueListUpdater = new ValueListUpdater(valueListRowAdapterFactory, profile);
            return valueListUpdater;
        }

        private void WriteStatus(string context, string step, int index, int length)
        {
            // Percentage is index/length*100 in decimal, shown with two decimals. For example,
            // context "Client 7 Lieferant/Kreditor", step "1001", index 3, length 8 gives "...:
            // 1001 (3/8) 37.50%".
            var s = string.Format("{0}: {1} ({2}/{3}) {4:0.00}%", context, step, index, length,  (decimal) index / (decimal)length * 100M);
            // The line is built even when debug logging is off, because the console output below
            // may still need it.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}", s);
            }
            if (Environment.UserInteractive)
            {
                Console.WriteLine(s);
            }
        }
    }
}
