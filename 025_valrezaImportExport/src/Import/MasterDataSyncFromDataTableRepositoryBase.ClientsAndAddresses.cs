/*
 * Brings client master data and per-client value-list data from a remote object repository into
 * the local client, address and field services. ImportClients creates or renames clients from the
 * organisation-level table, falling back to the client table, and then refreshes the client-number
 * sync list stored in the profile. UpdateClient reloads one client's data since its last recorded
 * run and writes its address or addresses. ImportUserDefined does the same for each value-list
 * field. Those fields are gated by CheckCoe2GlobalField and CheckGlobalField, which record global
 * fields in two instance lists so that global data is imported only once per instance.
 * InsertOrUpdateAddress saves an address together with its mapping only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;


namespace valreza.ImportExport.Import
{
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        /// <summary>
        /// Static logger used by UpdateClient, ImportUserDefined and the global-field checks;
        /// ImportClients writes to _log instead.
        /// </summary>
        private static readonly ILog Log
            = LogManager.GetLogger(typeof(MasterDataSyncFromDataTableRepositoryBase));

        /// <summary>
        /// One factory per instance turns a DataTable row into a FlatImportAddressRow, reading the
        /// columns in the context of the given profile.
        /// </summary>
        private readonly IFlatImportAddressRowFactory _flatImportAddressRowFactory = new FlatImportAddressRowFactory();

        /// <summary>
        /// Names of profile-global fields already imported by this instance. CheckGlobalField
        /// appends to it and reads it, and the state lasts across clients until the list is
        /// replaced.
        /// </summary>
        public List<string> ImportedGlobalFields { get; set; } = new List<string>();

        /// <summary>
        /// Same role as ImportedGlobalFields, but for fields listed in the profile's
        /// MASTERDATA_COE2_GLOBAL_FIELDS setting.
        /// </summary>
        public List<string> ImportedCoe2GlobalFields { get; set; } = new List<string>();

        public void ImportClients(
            IRemoteObjectRepository remoteObjectRepository,
            Profile profile,
            string col2Key)
        {
            // Placeholders are resolved on the repository before the first GetData call, so the
            // queries below see the resolved values.
            RemoteObjectRepositorySolveTextPlaceHolder.SolveTextPlaceHolders(remoteObjectRepository, null, col2Key);
            var dataTable = remoteObjectRepository.GetData(
                "FIRMAORGANISATIONSEBENE3", string.Empty, DateTime.Today, false);
            // The fallback to MANDANTEN happens only when the first source returns null. An empty
            // organisation table does not fall back, and the method returns at the next check.
            if (dataTable == null)
            {
                dataTable = remoteObjectRepository.GetData(
                    TableViewOrFileNames.MANDANTEN, string.Empty, DateTime.Today, false);
            }

            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                _log.Warn("No Clientdata found");
                return;
            }

            // Resolved once and reused for every row and for the sync-list step below.
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();


            for(var row = 0; row < dataTable.Rows.Count; row++)
            {
                try
                {   
                    var flatImportAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(dataTable, row, profile);
                    // Rows without a number are skipped, because clients are matched only by their
                    // external number.
                    if (string.IsNullOrWhiteSpace(flatImportAddressRow.Nummer))
                    {
                        continue;
                    }


                    var client = clientService.GetByExternalNumber(flatImportAddressRow.Nummer);
                    // A new client takes its name, both numbers and the profile id from the row.
                    // An existing client is only changed in the branch below.
                    if (client == null)
                    {
                        client = new Client
                                 {
                                     Name = flatImportAddressRow.Name,
                                     ExternalNumber = flatImportAddressRow.Nummer,
                                     ExternalNumber2 = flatImportAddressRow.Nummer2,
                                     ProfileId = profile.Id
                                 };
                        clientService.InsertOrUpdate(client);
                        _log.Info($"Create Client {client.FullName}");
                    }
                    else if (client.Name != flatImportAddressRow.Name && !string.IsNullOrWhiteSpace(flatImportAddressRow.Name))
                    {
                        _log.Info($"Client {client.FullName} already exists. Update Name to {flatImportAddressRow.Name}");

                        client.Name = flatImportAddressRow.Name;
                        client.ExternalNumber2 = flatImportAddressRow.Nummer2;
                        clientService.InsertOrUpdate(client);
                    }
                }
                catch (Exception ex)
                {
                    // A failing row is logged and the loop goes on with the next row, so one bad
                    // row does not stop the import.
                    _log.Error(ex);
                }
            }


            // The sync list is maintained only when the profile already holds a non-blank value. A
            // profile without the setting is never given one here.
            var clientNumbersForSync = profile.GetCustomSettingValue(
                CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                    .JalretorClientNumbersToSyncConfigurationKeyName,
                "");

            if (!string.IsNullOrWhiteSpace(clientNumbersForSync))
            {
                // The list is rebuilt from every active client in the service, not just the rows
                // in this table. For example, active clients 100 and 200 give "100;200".
                var newClientNumbers = clientService.GetClients()
                                          .Where(x => x.IsActive)
                                          .Select(c => c.ExternalNumber)
                                          .ToList();

                var newJalretorClientNumbersToSync = string.Join(";", newClientNumbers);

                // The comparison is plain string equality, so the same numbers in a different
                // order count as a change and cause a rewrite.
                if (clientNumbersForSync != newJalretorClientNumbersToSync)
                {
                    profile.SetCustomSettingValue(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                            .JalretorClientNumbersToSyncConfigurationKeyName, 
                        newJalretorClientNumbersToSync);

                    _log.Info($"Update Clients for Sync: {newJalretorClientNumbersToSync}");
                    // The profile is saved only when the list changed, which avoids an update on
                    // every run.
                    var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    profileService.Update(profile);
                }
                
            }
        }

        /// <summary>
        /// Re-imports one client's master data from rows changed since the last successful
        /// "Clients" run. It then updates, creates or best-matches that client's address. Errors
        /// become report entries instead of propagating.
        /// </summary>
        private void UpdateClient(
            CommonDataExchangeReport report,
            Client client,
            IRemoteObjectRepository remoteObjectRepository,
            Profile profile)
        {
            try
            {
                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();

                var fromDate = dataSyncHistoryService.GetLastRun(client.Id, "Clients");
                // The timestamp is taken before the fetch and stored only on success, so the next
                // run's window starts no later than this fetch began.
                var lastRunDate = DateTime.Now;
                
                // Firmenstammdaten/ mandantenstammdaten Import
                var dataTable = remoteObjectRepository.GetData(
                    "FIRMAORGANISATIONSEBENE3", client.ExternalNumber, fromDate, false);
			    // The source order matches ImportClients: the organisation table first, then
			    // MANDANTEN only when that returns null.
			    if (dataTable == null)
			    {
				    dataTable = remoteObjectRepository.GetData(
                        TableViewOrFileNames.MANDANTEN, client.ExternalNumber, fromDate, false);
			    }

                // With no rows, the success date is not written, so the next run queries again
                // from the same fromDate.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    var createdClient = false;
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    for (var row = 0; row < dataTable.Rows.Count; row++)
                    {
                        try
                        {
                            var flatImportAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(dataTable, row, profile);

                            Client myClient;
                            // Leading zeros are ignored on both sides, so row number "00123"
                            // matches client number "123". Rows for other numbers are skipped.
                            var rowRepresentsMyClient = flatImportAddressRow.Nummer.TrimStart('0') == client.ExternalNumber.TrimStart('0');
                            if (rowRepresentsMyClient)
                            {
                                // Set on any matching row, even one that later fails in the catch.
                                // It only decides whether the "not found" warning is added.
                                createdClient = true;
                                myClient = client;
                            }
                            else
                            {
                                continue;
                            }

                            myClient.Name = flatImportAddressRow.Name;
                            myClient.ExternalNumber2 = flatImportAddressRow.Nummer2;
                            myClient.ProfileId = profile.Id;
                            clientService.InsertOrUpdate(myClient);

                            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                            var clientSynchronizer = IoC_Kernel.Kernel.Instance.Get<IClientSynchronizer>();

                            var addressesForClient = clientService.GetAddressesForClient(myClient.Id);
                            // Exactly one address is overwritten in place and gets its sender
                            // entry. With none, a new address is created, linked and given a
                            // sender. With several, only a best-match update runs, and no sender
                            // is touched.
                            if (addressesForClient.Count == 1)
                            {
                                // The loop runs once, because the count is one. The break only
                                // ends it after that single address.
                                foreach (var address in addressesForClient)
                                {
                                    clientSynchronizer.FillAddress(flatImportAddressRow, address, true);
                                    addressService.Update(address);

                                    addressService.CreateOrUpdateSender4Client(profile, address, client);
                                    break;
                                }
                            }
                            else if (addressesForClient.Count == 0)
                            {
                                var addressEntity = new Address();
                                clientSynchronizer.FillAddress(flatImportAddressRow, addressEntity, true);
                                addressService.Insert(addressEntity);

                                clientService.AddAddressToClient(addressEntity, myClient);

                                addressService.CreateOrUpdateSender4Client(profile, addressEntity, client);
                            }
                            else
                            {
                                UpdateAddressByBestMatch(addressesForClient, flatImportAddressRow, addressService);
                            }

                        }
                        catch (Exception ex)
                        {
                            // A row failure is reported against this client, and the remaining
                            // rows are still processed.
                            Log.Error(ex);
                            report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
                        }
                    }

                    if (!createdClient)
                    {
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                            $"Mandant {client.ExternalNumber} wurde nicht in der Datenquelle gefunden",
                            ReportEntryType.Warning, null));
                    }


                    // The info entry and the success date are written even when individual rows
                    // failed in the per-row catch.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                            $"Firmendaten/Mandantendaten importiert",
                            ReportEntryType.Info, null));

                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Clients", lastRunDate);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Imports value-list data for each "UserDefined" field enabled in dataToSync. The data
        /// comes from a per-field table whose name is built from the field's suffix, filtered by
        /// organisational units and keeping its own last-run date. Any exception ends processing
        /// for the remaining fields of this client.
        /// </summary>
        private void ImportUserDefined(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key,
            DataToSyncList dataToSync)
        {
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // Ordering by length and then by name gives numeric order for the suffixes. For
                // example, "UserDefined2" (12 characters) comes before "UserDefined10" (13
                // characters).
                var fields = fieldService.GetFields()
                             .Where(c => c.InternalName.StartsWith("UserDefined"))
                             .OrderBy(x => x.InternalName.Length)
                             .ThenBy(x => x.InternalName)
                    .ToArray();

                if (!fields.Any()) return;

                // An entry of exactly "UserDefined" in dataToSync enables every such field.
                // Otherwise a field needs its own internal name in the list.
                var forceSyncAllUserDefineds = dataToSync.Any(x => x == "UserDefined");


                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                foreach (var field in fields)
                {
                    // Fields that are not value lists are never imported by this method, even when
                    // forced.
                    if (!field.IsValueList)
                    {
                        _log.Info($"{field.DisplayName}/{field.InternalName} ist keine Werteliste");
                        continue;
                    }

                    if (!forceSyncAllUserDefineds)
                    {
                        if (dataToSync.All(x => x != field.InternalName))
                        {
                            _log.Info($"{field.DisplayName}/{field.InternalName} ist nicht für den Import aktiviert");
                            continue;
                        }
                    }

                    // When this check says stop, only the current field is skipped and the
                    // remaining fields are still processed for this client.
                    CheckCoe2GlobalField(field.InternalName, profile, out var isCoe2Global, out var continueCoe2Check);
                    if (!continueCoe2Check)
                    {
                        _log.Info($"Skip Import for {field.DisplayName}/{field.InternalName} by OE2");
                        continue;
                    }

                    // A global field is recorded as imported at this point, before its data is
                    // fetched. Later clients skip it even if the fetch below returns no data.
                    CheckGlobalField(field.InternalName, profile, out var isGlobal, out var continueCheck);
                    if (!continueCheck)
                    {
                        _log.Info($"{field.DisplayName}/{field.InternalName} bereits importiert");
                        continue;
                    }

                    // The suffix links the field to its table and its history key. For example,
                    // "UserDefined3" gives suffix "3", table BENUTZERDEFINIERT + "3" and history
                    // key "UserDefined3".
                    var suffix = field.InternalName.Replace("UserDefined", "");
                    var tableViewOrFileName = TableViewOrFileNames.BENUTZERDEFINIERT + suffix;
                    _log.Info($"Check Import for {field.DisplayName}/{field.InternalName}");

                    var fromDate = dataSyncHistoryService.GetLastRun(client.Id, $"UserDefined{suffix}");
                    var lastRunDate = DateTime.Now;

                    // For a global field, isGlobal is passed to the query. The coe2 and
                    // organisation-unit-3 filters then narrow the result using the matching global
                    // flags.
                    var dataTable = remoteObjectRepository.GetData(tableViewOrFileName, client.ExternalNumber,
                        fromDate, isGlobal);

                    dataTable = FilterByCompanyOrganizationalUnit2(coe2Key, dataTable, isCoe2Global);
                    dataTable = FilterByCompanyOrganizationalUnit3(client, dataTable, isGlobal);
                    // When filtering leaves no table, only an info entry is written and no success
                    // date is stored, so the next run reuses the same fromDate.
                    if (dataTable != null)
                    {
                        // The keys for the whole client are fetched separately from the delta
                        // table. SyncRowData receives both the changed rows and the full key set.
                        var availableKeys = remoteObjectRepository.GetKeysForClient(tableViewOrFileName,
                            client.ExternalNumber, isGlobal, "Nummer");
                        CreateValueListUpdater(profile).SyncRowData(
                            report,
                            dataTable,
                            field.InternalName,
                            client, !CheckCreatedAndUpdated, availableKeys);
                        // The count is the number of rows after filtering, not the number the
                        // repository returned.
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                            string.Format("{0} - {1:N0} Zeilen importiert", tableViewOrFileName,
                                dataTable.Rows.Count), ReportEntryType.Info, null));
                        dataSyncHistoryService.SetSuccessfulRun(client.Id, $"UserDefined{suffix}", lastRunDate);
                    }
                    else
                    {
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                            $"Keine Daten für {tableViewOrFileName}", ReportEntryType.Info, null));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ex.Message, ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Picks one address from several by trying criteria in order: street first, then postal
        /// code, then city. The first address in list order that matches the first successful
        /// criterion is overwritten. For example, with A (street X, code 1) and B (street Y, code
        /// 2), a row with street Z and code 2 updates B. If nothing matches, no address changes.
        /// </summary>
        private static void UpdateAddressByBestMatch(
            List<Address> addressesForClient,
            FlatImportAddressRow addressToImport,
            IAddressService addressService)
        {
            var clientSynchronizer = IoC_Kernel.Kernel.Instance.Get<IClientSynchronizer>();

            var updated = addressesForClient.FirstOrDefault(x => x.Street == addressToImport.Straße);
            if (updated != null)
            {
                clientSynchronizer.FillAddress(addressToImport, updated, true);
                addressService.Update(updated);
            }
            else
            {
                updated = addressesForClient.FirstOrDefault(x => x.Zip == addressToImport.PLZ);
                if (updated != null)
                {
                    clientSynchronizer.FillAddress(addressToImport, updated, true);
                    addressService.Update(updated);
                }
                else
                {
                    updated = addressesForClient.FirstOrDefault(x => x.City == addressToImport.Ort);
                    if (updated != null)
                    {
                        clientSynchronizer.FillAddress(addressToImport, updated, true);
                        addressService.Update(updated);
                    }
                }
            }
        }
        
        /// <summary>
        /// Saves an imported address and its mapping, keyed by the row number and the address
        /// config mapping. The write happens only when the address is new, a tracked mapping value
        /// changed, or the filled address differs from its earlier state.
        /// </summary>
        private static void InsertOrUpdateAddress(Client client, FlatImportAddressRow addressToImport,
            IAddressService addressService, AddressConfigMapping addressConfigMapping, string coe2Key,
            bool doNotOverrideExistingValuesWithNull = false)
        {
            var addressMapping = addressService.GetAddressMapping(addressToImport.Nummer, addressConfigMapping.Id);

            // A blank name is replaced with "UNBEKANNT" before the address is filled, so the
            // stored address always has a name.
            if (string.IsNullOrWhiteSpace(addressToImport.Name))
            {
                addressToImport.Name = "UNBEKANNT";
            }

            Address addressEntity;
            Address previousAddressEntity;
            // A mapping with no address id (zero or less) keeps the mapping but starts a fresh
            // address. previousAddressEntity stays null, which forces a save.
            if (addressMapping != null && addressMapping.AddressId > 0)
            {
                addressEntity = addressService.GetById(addressMapping.AddressId);
                // The clone holds the state before FillAddress, so CompareTo below can detect
                // whether the import changed anything.
                previousAddressEntity = addressEntity.Clone() as Address;
            }
            else
            {
                addressEntity = new Address();
                previousAddressEntity = null;
            }

            var externalNumber2Changed = false;
            if (addressMapping != null)
            {
                // When doNotOverrideExistingValuesWithNull is set, a blank incoming Nummer2
                // neither replaces the stored one nor counts as a change.
                if (doNotOverrideExistingValuesWithNull == false ||
                    !string.IsNullOrWhiteSpace(addressToImport.Nummer2))
                {
                    if (addressMapping.ExternalNumber2 != addressToImport.Nummer2)
                    {
                        addressMapping.ExternalNumber2 = addressToImport.Nummer2;
                        externalNumber2Changed = true;
                    }
                }
            }

            if (addressMapping == null)
            {
                addressMapping = new AddressMapping();
            }

            // Client, unit 2 and unit 3 are overwritten without change tracking. Only Nummer2 and
            // units 4 to 7 set the change flag.
            addressMapping.ClientId = client.Id;
            addressMapping.CompanyOrganizationalUnit2 = coe2Key;
            addressMapping.CompanyOrganizationalUnit3 = addressToImport.CompanyOrganizationvalreZa3;
            
            // A stored null is compared as empty, so a null stored value and an empty incoming
            // value count as equal. Any difference in units 4 to 7 reuses externalNumber2Changed
            // to force the save.
            if ((addressMapping.CompanyOrganizationalUnit4 ?? "") != addressToImport.CompanyOrganizationvalreZa4)
            {
                addressMapping.CompanyOrganizationalUnit4 = addressToImport.CompanyOrganizationvalreZa4;
                externalNumber2Changed = true;
            }
            if ((addressMapping.CompanyOrganizationalUnit5 ?? "") != addressToImport.CompanyOrganizationvalreZa5)
            {
                addressMapping.CompanyOrganizationalUnit5 = addressToImport.CompanyOrganizationvalreZa5;
                externalNumber2Changed = true;
            }
            if ((addressMapping.CompanyOrganizationalUnit6 ?? "") != addressToImport.CompanyOrganizationvalreZa6)
            {
                addressMapping.CompanyOrganizationalUnit6 = addressToImport.CompanyOrganizationvalreZa6;
                externalNumber2Changed = true;
            }
            if ((addressMapping.CompanyOrganizationalUnit7 ?? "") != addressToImport.CompanyOrganizationvalreZa7)
            {
                addressMapping.CompanyOrganizationalUnit7 = addressToImport.CompanyOrganizationvalreZa7;
                externalNumber2Changed = true;
            }

            // A mapping without unit 3 falls back to the client's external number.
            if (string.IsNullOrWhiteSpace(addressMapping.CompanyOrganizationalUnit3))
            {
                addressMapping.CompanyOrganizationalUnit3 = client.ExternalNumber;
            }

            addressMapping.ExternalNumber = addressToImport.Nummer;
            // A non-blank Nummer2 is always written here, regardless of
            // doNotOverrideExistingValuesWithNull.
            if (!string.IsNullOrWhiteSpace(addressToImport.Nummer2))
            {
                addressMapping.ExternalNumber2 = addressToImport.Nummer2;
            }
            addressMapping.AddressConfigMappingId = addressConfigMapping.Id;

            var clientSynchronizer = IoC_Kernel.Kernel.Instance.Get<IClientSynchronizer>();
            clientSynchronizer.FillAddress(addressToImport, addressEntity, doNotOverrideExistingValuesWithNull);

            // The save is skipped when an existing address is unchanged and no tracked mapping
            // value changed.
            if (previousAddressEntity == null || externalNumber2Changed || previousAddressEntity.CompareTo(addressEntity) == false)
            {
                addressService.InsertOrUpdateNewAddressAndMapping(addressEntity,
                    addressToImport.Nummer, addressToImport.Nummer2,
                    addressMapping, client, addressConfigMapping,coe2Key);
            }
        }

        /// <summary>
        /// Decides whether a field's data should be imported and whether it is profile-global. An
        /// unknown field gives false for both. A global field passes only the first time this
        /// instance sees it; a non-global field always passes.
        /// </summary>
        private void CheckGlobalField(string internalFieldName, Profile profile, out bool isGlobal,
            out bool continueImport)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                Log.Warn($"Ignore import of {internalFieldName}. Field does not exist in Database");
                isGlobal = false;
                continueImport = false;
                return;
            }

            isGlobal = profile.IsFieldGlobal(field);
            continueImport = true;
            if (isGlobal && ImportedGlobalFields.Contains(field.InternalName))
            {
                // Only sync global master data once
                Log.Info($"Skip import {field.InternalName}. Data is global and already imported");
                continueImport = false;
            }
            else if (isGlobal)
            {
                // The first call for a global field records it and returns continueImport true.
                // Every later call on this instance returns false for that field.
                ImportedGlobalFields.Add(field.InternalName);
            }
        }

        /// <summary>
        /// Works like CheckGlobalField, but global means the field name is contained in the
        /// profile's MASTERDATA_COE2_GLOBAL_FIELDS values. It does not check whether the field
        /// exists.
        /// </summary>
        private void CheckCoe2GlobalField(string internalFieldName, Profile profile, out bool isGlobal,
            out bool continueImport)
        {
            var coe2Global = profile.GetCustomSettingValues(CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                .MASTERDATA_COE2_GLOBAL_FIELDS, string.Empty);

            isGlobal = coe2Global.Contains(internalFieldName);
            continueImport = true;

            if (isGlobal && ImportedCoe2GlobalFields.Contains(internalFieldName))
            {
                // Only sync global master data once
                Log.Info($"Skip import {internalFieldName}. Data is global for coe2 and already imported");
                continueImport = false;
            }
            else if (isGlobal)
            {
                // This list is separate from ImportedGlobalFields, so a field can be recorded in
                // both lists independently.
                ImportedCoe2GlobalFields.Add(internalFieldName);
            }
        }
    }
}
