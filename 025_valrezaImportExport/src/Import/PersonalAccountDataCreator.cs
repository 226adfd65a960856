/*
 * Copies address master data into the value list named "PersonalAccount_ValueList", with one pass
 * per address type. The parameterless CreateData runs every pass, while the four-flag overload
 * lets a caller pick the debitor, creditor and formular passes. Each pass hands an address type
 * and a bool to the inherited CopyAddressData. FillValueListRowByAddressDataReader, the override
 * of the base hook, maps reader columns onto value list columns of the same name and reports
 * whether any of them changed. Beyond the reader, it only uses the client service, and only to
 * fill organizational unit 3 when the reader leaves it empty.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Data;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public class PersonalAccountDataCreator : DataCreatorBase
    {

        /// <summary>
        /// Kept as a field of its own, besides being passed to the base constructor, so the fill
        /// override can resolve a client by id.
        /// </summary>
        readonly IClientService _clientService;

        public PersonalAccountDataCreator(IValueListService valueListService
            , IValueListServiceTemp valueListServiceTemp
            , IAddressService addressService
            , IClientService clientService)
            : base (valueListService, valueListServiceTemp, addressService, clientService)
        {

            _clientService = clientService;
        }

        /// <summary>
        /// Runs all three passes in the fixed order debitor, creditor, formular.
        /// </summary>
        public override void CreateData(Profile profile)
        {
            CreateData(profile, true, true, true);
        }

        public void CreateData(Profile profile, bool createCreditor, bool createDebitor, bool createFormular)
        {
            // The receiver and sender address type settings each fall back to a one-element
            // default array when absent. A type listed in either one turns on the bool passed for
            // the debitor and creditor passes.
            string[] addressTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes, new string[] { "" });
            string[] senderAddressTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes, new string[] { "" });

            if (createDebitor)
            {
                // For example, receiver types [Debitor] and sender types [Creditor] give true for
                // both debitorValidUntil and creditorValidUntil.
                var debitorValidUntil = addressTypes.Contains(OrganizationvalreZaAddressType.Debitor) || senderAddressTypes.Contains(OrganizationvalreZaAddressType.Debitor);
                CopyAddressData(profile, "PersonalAccount_ValueList", OrganizationvalreZaAddressType.Debitor, debitorValidUntil);
            }

            if (createCreditor)
            {
                var creditorValidUntil = addressTypes.Contains(OrganizationvalreZaAddressType.Creditor) || senderAddressTypes.Contains(OrganizationvalreZaAddressType.Creditor);
                CopyAddressData(profile, "PersonalAccount_ValueList", OrganizationvalreZaAddressType.Creditor, creditorValidUntil);
            }


            // Unlike the other two passes, formular always passes true, whatever either setting
            // holds.
            if (createFormular)
                CopyAddressData(profile, "PersonalAccount_ValueList", OrganizationvalreZaAddressType.Formular, true);
        }

        protected override void FillValueListRowByAddressDataReader(ValueListRow row, IValueList valueList, IDataReader dataReader, out bool rowUpdated)
        {
                // The non-short-circuit | makes every TrySetColumnValue call run even after an
                // earlier one returned true. With || the remaining columns would not be written
                // once one column had changed.
                rowUpdated = false;
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Company", dataReader["Company"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Number2", dataReader["Number2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Street", dataReader["Street"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Zipcode", dataReader["Zipcode"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "City", dataReader["City"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Country", dataReader["Country"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Email", dataReader["Email"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Fax", dataReader["Fax"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Phone", dataReader["Phone"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "TaxNumber", dataReader["TaxNumber"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "SalesTaxId", dataReader["SalesTaxId"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "AccountNumber", dataReader["AccountNumber"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "AccountNumber 2", dataReader["AccountNumber 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "AccountNumber 3", dataReader["AccountNumber 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "AccountNumber 4", dataReader["AccountNumber 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "AccountNumber 5", dataReader["AccountNumber 5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "BankCode", dataReader["BankCode"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "BankCode 2", dataReader["BankCode 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "BankCode 3", dataReader["BankCode 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "BankCode 4", dataReader["BankCode 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "BankCode 5", dataReader["BankCode 5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Iban", dataReader["Iban"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Iban 2", dataReader["Iban 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Iban 3", dataReader["Iban 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Iban 4", dataReader["Iban 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "Iban 5", dataReader["Iban 5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit2", dataReader["CompanyOrganizationalUnit2"]);
                // The as cast yields null for DBNull or any non-string value, so both count as
                // empty in the check below.
                var organizationalUnit3Value = dataReader["CompanyOrganizationalUnit3"] as string;
                // An empty unit 3 is filled from the client's external number, with reader column
                // 0 read as the client id. If column 0 is null, the else branch writes the empty
                // or null value as it is.
                if (string.IsNullOrEmpty(organizationalUnit3Value) && !dataReader.IsDBNull(0))
                {
                    var client = _clientService.Get(dataReader.GetInt32(0));
                    rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit3", client.ExternalNumber);
                }
                else
                {
                    rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit3", organizationalUnit3Value);
                }
                // The remaining organizational units are copied straight from the reader, with no
                // fallback.
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit4", dataReader["CompanyOrganizationalUnit4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit5", dataReader["CompanyOrganizationalUnit5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit6", dataReader["CompanyOrganizationalUnit6"]);
                rowUpdated = rowUpdated | TrySetColumnValue(valueList, row, "CompanyOrganizationalUnit7", dataReader["CompanyOrganizationalUnit7"]);
        }
    }
}
