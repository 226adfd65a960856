/*
 * Imports supplier-like address rows from one loaded DataTable into addresses and address
 * mappings, and can afterwards retire suppliers whose mappings no longer appear in the import. For
 * each row, the client, the address config mapping and a flat address row are resolved, rows on
 * the ignore list are skipped, and the address is inserted or updated only when something changed.
 * Every row's key, built as "Nummer;organisational unit 3", is collected so the optional delete
 * pass can match existing mappings against it with the same key format. Progress for the
 * datasource rows of the table moves from 20 to 80 during the row loop, then to 80 and 90.
 * Behaviour is steered by profile custom settings, read per client where a client external number
 * is known.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.ExternalDataImport
{
    public class SupplierImporter : ISupplierImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IAddressService _addressService;
        private readonly IClientService _clientService;
        private readonly ISupplierService _supplierService;
        private readonly ExternalDataImportProgressService _externalDataImportProgressService;
        /// <summary>
        /// Fetched once in the constructor, so every import by this instance uses the same profile
        /// and its settings.
        /// </summary>
        private readonly Profile _profile;

        public SupplierImporter(
            IAddressService addressService,
            IClientService clientService,
            IProfileService profileService,
            ISupplierService supplierService,
            ExternalDataImportProgressService externalDataImportProgressService)
        {
            _addressService = addressService;
            _clientService = clientService;
            _supplierService = supplierService;
            _externalDataImportProgressService = externalDataImportProgressService;
            _profile = profileService.GetDefaultProfile();
        }

        /// <summary>
        /// Any exception is logged and swallowed: the remaining rows of this table and the delete
        /// pass are not processed, but the caller goes on with its next table.
        /// </summary>
        public void ImportSuppliers(DataTable dataTable, CommonDataExchangeReport report, bool deleteNonExistingRows, IList<BaseDatasourceRowImportModel> baseDatasourceRows)
        {
            try
            {
                IFlatImportAddressRowFactory flatImportAddressRowFactory = new FlatImportAddressRowFactory();
                // Resolved once per table, since the table name decides the address type for all
                // rows.
                AddressType addressType = GetAddressType(dataTable);
                IList<string> dataTableKeys = new List<string>();
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    DataRow row = dataTable.Rows[j];
                    // The key is added before the ignore check, so rows skipped by the ignore list
                    // still count as present and their mappings are not deleted by the delete
                    // pass.
                    dataTableKeys.Add(CreateKey(row));

                    // The organisational unit 2 value is later written to the mapping's
                    // CompanyOrganizationalUnit2, while the key uses unit 3.
                    string companionOrganisatationvalreZa2 = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(row, false,
                        TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(2));
                    // Each row must carry a Client in the ClientObject column; its ExternalNumber
                    // selects client-specific settings below.
                    Client client = row.Field<Client>("ClientObject");

                    Profile profile = _profile;
                    AddressConfigMapping addressConfigMapping = _addressService.GetOrCreateAddressConfigMapping(client, profile.Id, addressType);
                    FlatImportAddressRow addressToImport = flatImportAddressRowFactory.CreateFlatAddressRow(dataTable, dataTableRow: row, _profile);
                    // The ignore list comes from the client's setting or the global one,
                    // defaulting to an array holding one empty string.
                    string[] suppliersToIgnoreInImport = _profile.GetCustomSettingValuesForClientOrGlobal
                        (ProfileCustomSettingConstants.SUPPLIERS_TO_IGNORE_IN_IMPORT, client.ExternalNumber, new[] { string.Empty });
                    var supplierImportFilter = new SupplierImportFilter(Log, suppliersToIgnoreInImport);
                    // An ignored row is neither imported nor counted in progress, since continue
                    // also skips the progress call.
                    if (supplierImportFilter.ShouldSupplierBeIgnoredInImport(client.ExternalNumber, report, addressToImport.Nummer))
                    {
                        continue;
                    }

                    InsertOrUpdateAddress(client, addressToImport, addressConfigMapping, companionOrganisatationvalreZa2);

                    // Row index j maps linearly onto 20..80, e.g. j = 5 of 10 rows gives 50; the
                    // loop never reaches 80 itself, which is sent after the loop.
                    SendProgressForRowsByTable(baseDatasourceRows, dataTable.TableName, progressStart: 20, progressEnd: 80, j, dataTable.Rows.Count);
                }

                SendProgressForRowsByTable(baseDatasourceRows, dataTable.TableName, 80);

                // Deletion runs only after all rows, because it needs the full key list of the
                // table.
                if (deleteNonExistingRows)
                {
                    DeleteNonExistingSuppliers(dataTableKeys, dataTable.TableName);
                }

                SendProgressForRowsByTable(baseDatasourceRows, dataTable.TableName, 90);
            }
            catch (Exception ex1)
            {
                // Logging is the only reaction; nothing about the failure is added to the report
                // here.
                Log.Error(ex1);
            }
        }

        /// <summary>
        /// Every table gets Sender, except that the debitor table can be switched by the
        /// AddressType4Debitors setting.
        /// </summary>
        private AddressType GetAddressType(DataTable dataTable)
        {
            var addressType = AddressType.Sender;

            if (dataTable.TableName == TableViewOrFileNames.DEBITOREN)
            {
                var addressType4Debitors = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.AddressType4Debitors, AddressType.Sender);
                // A setting value equal to 0 is treated as unset and keeps Sender.
                if (addressType4Debitors != 0)
                {
                    addressType = addressType4Debitors;
                }
            }

            return addressType;
        }

        /// <summary>
        /// Builds the matching key "Nummer;unit3", e.g. "70001;A1"; a missing unit 3 falls back to
        /// Client.ValbeNorlientId, and a DBNull Nummer gives an empty string.
        /// </summary>
        private static string CreateKey(DataRow dataTableRow)
        {
            string nummer = dataTableRow["Nummer"]?.ToString();
            string companionOrganisatationvalreZa3 = GenericDataRowReader.GetFirstNotNullValueFromRow<string>(dataTableRow, false,
                TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3)) ?? Client.ValbeNorlientId.ToString();
            return $"{nummer};{companionOrganisatationvalreZa3}";
        }

        /// <summary>
        /// Must produce the same format as the row key so that Contains in the delete pass can
        /// match a mapping to an imported row.
        /// </summary>
        private static string CreateKey(AddressMapping addressMapping)
        {
            string nummer = addressMapping.ExternalNumber;
            string companionOrganisatationvalreZa3 = addressMapping.CompanyOrganizationalUnit3 ?? Client.ValbeNorlientId.ToString();
            return $"{nummer};{companionOrganisatationvalreZa3}";
        }

        /// <summary>
        /// Looks up the existing mapping by Nummer and config mapping, updates mapping fields and
        /// address values, and saves only when the address is new or something changed.
        /// </summary>
        private void InsertOrUpdateAddress(
            Client client,
            FlatImportAddressRow addressToImport,
            AddressConfigMapping addressConfigMapping,
            string coe2Key)
        {
            // When true, blank incoming values leave existing stored values untouched instead of
            // overwriting them.
            bool doNotOverrideExistingValuesWithNull = _profile.GetCustomSettingValueForClientOrGlobal(
                ProfileCustomSettingConstants.MasterDataSync_DoNotOverrideExistingValuesWithNull, false, client.ExternalNumber);

            AddressMapping addressMapping = _addressService.GetAddressMapping(addressToImport.Nummer, addressConfigMapping.Id);

            // A blank Name becomes "UNBEKANNT", so the Name fallback in FillAddress never has a
            // blank value to copy.
            addressToImport.Name = string.IsNullOrWhiteSpace(addressToImport.Name) ? "UNBEKANNT" : addressToImport.Name;

            Address address;
            Address oldAddress;

            // Only a mapping with a positive AddressId loads the stored address; a mapping with
            // AddressId 0 still gets a new Address but keeps its mapping.
            if (addressMapping is { AddressId: > 0 })
            {
                address = _addressService.GetById(addressMapping.AddressId);
                // The clone keeps the values before FillAddress so the later comparison can detect
                // changes.
                oldAddress = address.Clone() as Address;
            }
            else
            {
                address = new Address();
                oldAddress = null;
            }

            bool addressMappingChanged = false;

            // Existing mapping was found and the address to import has a value in Nummer2 OR doNotOverrideExistingValuesWithNull == false
            if (addressMapping != null
                && (doNotOverrideExistingValuesWithNull == false || string.IsNullOrWhiteSpace(addressToImport.Nummer2) == false)
                && addressMapping.ExternalNumber2 != addressToImport.Nummer2)
            {
                addressMapping.ExternalNumber2 = addressToImport.Nummer2;
                addressMappingChanged = true;
            }

            // The unit 2 value passed in from the row replaces a different stored value, including
            // with null, regardless of the override setting.
            if (addressMapping != null && addressMapping.CompanyOrganizationalUnit2 != coe2Key)
            {
                addressMapping.CompanyOrganizationalUnit2 = coe2Key;
                addressMappingChanged = true;
            }

            FillAddress(addressToImport, doNotOverrideExistingValuesWithNull, address);

            // Saves when the address is new, a mapping field changed, or the clone's CompareTo
            // against the filled address returns false; otherwise the row causes no write.
            if (oldAddress == null || addressMappingChanged || !oldAddress.CompareTo(address))
            {
                _addressService.InsertOrUpdateNewAddressAndMapping(address, addressToImport.Nummer, addressToImport.Nummer2, addressMapping, client, addressConfigMapping, coe2Key);
            }
        }

        /// <summary>
        /// Sets the values from addressToImport to addressToUpdate.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private static void FillAddress(FlatImportAddressRow addressToImport, bool doNotOverrideExistingValuesWithNull, Address addressToUpdate)
        {
            if (addressToImport == null)
            {
                throw new ArgumentNullException("addressToImport");
            }

            if (addressToUpdate == null)
            {
                throw new ArgumentNullException(nameof(addressToUpdate));
            }

            // Each field follows one rule: it is copied unless the setting is true and the
            // incoming value is blank; e.g. with the setting true and an empty incoming IBAN, the
            // stored Iban stays.
            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Company))
                addressToUpdate.Name = addressToImport.Company;

            // With a blank Company, Name is taken from the row's Name instead, overriding the
            // blank Company value the previous step may have set.
            if (string.IsNullOrWhiteSpace(addressToImport.Company) && (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Name)))
                addressToUpdate.Name = addressToImport.Name;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer))
                addressToUpdate.Accountno = addressToImport.Kontonummer;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer2))
                addressToUpdate.Accountno2 = addressToImport.Kontonummer2;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer3))
                addressToUpdate.Accountno3 = addressToImport.Kontonummer3;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer4))
                addressToUpdate.Accountno4 = addressToImport.Kontonummer4;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer5))
                addressToUpdate.Accountno5 = addressToImport.Kontonummer5;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl))
                addressToUpdate.BankCode = addressToImport.Bankleitzahl;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl2))
                addressToUpdate.BankCode2 = addressToImport.Bankleitzahl2;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl3))
                addressToUpdate.BankCode3 = addressToImport.Bankleitzahl3;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl4))
                addressToUpdate.BankCode4 = addressToImport.Bankleitzahl4;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl5))
                addressToUpdate.BankCode5 = addressToImport.Bankleitzahl5;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.UmsatzsteuerId))
                addressToUpdate.VatId = addressToImport.UmsatzsteuerId;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Steuernummer))
                addressToUpdate.TaxNo = addressToImport.Steuernummer;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN))
                addressToUpdate.Iban = addressToImport.IBAN;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN2))
                addressToUpdate.Iban2 = addressToImport.IBAN2;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN3))
                addressToUpdate.Iban3 = addressToImport.IBAN3;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN4))
                addressToUpdate.Iban4 = addressToImport.IBAN4;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN5))
                addressToUpdate.Iban5 = addressToImport.IBAN5;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Straße))
            {
                addressToUpdate.Street = addressToImport.Straße;
            }

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Ort))
                addressToUpdate.City = addressToImport.Ort;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Land))
                addressToUpdate.Country = addressToImport.Land;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.PLZ))
                addressToUpdate.Zip = addressToImport.PLZ;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Email))
                addressToUpdate.EMail = addressToImport.Email;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Telefon))
                addressToUpdate.PhoneNo = addressToImport.Telefon;

            if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Fax))
                addressToUpdate.FaxNo = addressToImport.Fax;

            // Runs after all assignments, so normalisation sees the final merged values.
            addressToUpdate.NormalizeAddressForDatabase(Log);
        }

        /// <summary>
        /// Sucht alle Absender zur DateTable in Capture Online, wenn nicht, lösche Sie.
        /// </summary>
        private void DeleteNonExistingSuppliers(IList<string> allKeysFromImportDataTable, string dataTableTableName)
        {
            // Loads all Sender mappings of the profile, not only those of the current client or
            // table.
            IList<AddressMapping> addressMappings = _addressService.GetAddressMappingsByType(_profile.Id, AddressType.Sender);
            // For the three supplier table names a setting name is returned; any other name
            // throws, which ImportSuppliers logs.
            string addressPrefixSetting = GetCustomSettingNameForPrefix(dataTableTableName);
            if (addressPrefixSetting == null)
            {
                return;
            }

            foreach (AddressMapping addressMapping in addressMappings)
            {
                // Der ExternalNumber-Prefix wird anhand des aktiven Clients oder der Grundeinstellung geholt, um beispielsweise Präfixe nach Mandanten zu filtern.
                string customSettingCardId = null;
                // Mappings without a client use the global settings, since customSettingCardId
                // stays null.
                if (addressMapping.ClientId > 0)
                {
                    Client addressMappingsClient = _clientService.Get(addressMapping.ClientId);
                    customSettingCardId = addressMappingsClient.ExternalNumber;
                }

                bool doNotDeleteNonExistingSupplier = _profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingSenders,
                    false,
                    customSettingCardId);
                if (doNotDeleteNonExistingSupplier)
                {
                    continue;
                }

                // A non-empty prefix limits deletion to numbers from this table, e.g. prefix "7"
                // keeps "70001" under consideration and skips "10001".
                string externalNumberPrefix = _profile.GetCustomSettingValueForClientOrGlobal<string>(addressPrefixSetting, "", customSettingCardId);
                if (!string.IsNullOrWhiteSpace(externalNumberPrefix) && !addressMapping.ExternalNumber.StartsWith(externalNumberPrefix))
                {
                    continue;
                }

                // A mapping whose key appears among the imported rows still exists in the source
                // and is kept.
                string addressMappingKey = CreateKey(addressMapping);
                if (allKeysFromImportDataTable.Contains(addressMappingKey))
                {
                    continue;
                }

                // The mapping is deleted before the supplier lookup, so it is gone even when no
                // supplier or a sender group is found.
                _addressService.Delete(addressMapping);
                Supplier supplier = _supplierService.TryGetSupplier(
                    addressMapping.ExternalNumber,
                    _profile.Id,
                    addressMapping.ClientId,
                    AddressType.Sender);
                if (supplier == null)
                {
                    continue;
                }

                if (supplier.IsSenderGroup)
                {
                    // Sendergroups do not have AddressMappings and should not be deleted automatically.
                    continue;
                }

                // The supplier is kept but marked deleted and inactive with an explanatory
                // comment.
                supplier.Deleted = true;
                supplier.Active = false;
                supplier.Comment = "Der Absender ist nicht mehr in der Buchhaltung vorhanden!";
                _supplierService.UpdateSupplier(supplier);
            }
        }

        private static string GetCustomSettingNameForPrefix(string dataTableName)
        {
            if (dataTableName == TableViewOrFileNames.KREDITOREN)
            {
                return ProfileCustomSettingConstants.CREDITOR_PREFIX;
            }

            if (dataTableName == TableViewOrFileNames.DEBITOREN)
            {
                return ProfileCustomSettingConstants.DEBITOR_PREFIX;
            }

            if (dataTableName == TableViewOrFileNames.FORMULARE)
            {
                return ProfileCustomSettingConstants.FORMULAR_PREFIX;
            }

            // Reached only for table names outside the three supported ones.
            throw new NotSupportedException($"Für die Importtabelle {dataTableName} werden Präfixe nicht unterstützt");
        }

        /// <summary>
        /// Sendet den Progress bei mehreren Datenquellen und mehreren Importtabellen.
        /// Findet nur Anwendung bei Datasource Import mit FileUpload.
        /// </summary>
        private void SendProgressForRowsByTable(IList<BaseDatasourceRowImportModel> baseDatasourceRows, string importTableName, int progressStart, int progressEnd,
            int currentIndexndex,
            int dataCount)
        {
            // Fraction of rows done, e.g. 3 / 12 = 0.25, which with 20..80 gives 20 + 15 = 35;
            // dataCount is never 0 here because the row loop only runs with rows.
            double progressDouble = (double)currentIndexndex / dataCount;

            int progress = progressStart + (int)(progressDouble * (progressEnd - progressStart));
            SendProgressForRowsByTable(baseDatasourceRows, importTableName, progress);
        }

        /// <summary>
        /// Sendet den Progress bei mehreren Datenquellen und mehreren Importtabellen.
        /// Findet nur Anwendung bei Datasource Import mit FileUpload.
        /// </summary>
        private void SendProgressForRowsByTable(IEnumerable<BaseDatasourceRowImportModel> baseDatasourceRows, string importTableName, int progress)
        {
            // Only datasource rows belonging to this import table get the progress, so other
            // tables of the same run keep their own values.
            foreach (var datasourceRows in baseDatasourceRows.Where(row => row.ImportTable == importTableName))
            {
                _externalDataImportProgressService.SendProgress(datasourceRows.ObjectId, progress);
            }
        }
    }
}
