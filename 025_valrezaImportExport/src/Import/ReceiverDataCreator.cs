/*
 * Fills the value list "ReceiverOrganizationvalreZa3_ValueList" from "PersonalAccount_ValueList"
 * for debitor, creditor and formular entries, then runs the company copy. Each step receives a
 * bool that says whether its address type is listed in the profile's receiver address type
 * setting. Only that receiver setting is read here, unlike the personal account creator, which
 * also considers sender types. The row fill override copies name and address columns for every
 * target list. It adds tax, account, bank code and IBAN columns only for the two organization
 * lists it names, and accumulates a flag that is true if any column changed.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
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
    public class ReceiverDataCreator : DataCreatorBase
    {

        public ReceiverDataCreator(IValueListService valueListService
            , IValueListServiceTemp valueListServiceTemp
            , IAddressService addressService
            , IClientService clientService)
            : base(valueListService, valueListServiceTemp, addressService, clientService)
        {
        }

        /// <summary>
        /// The three value list copies run in this fixed order before the company copy. Each one is
        /// called even when its flag is false, so what a false flag does is left to the base
        /// methods.
        /// </summary>
        public override void CreateData(Profile profile)
        {
            // Falls back to a one-element default array when the setting is absent.
            string[] addressTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes, new string[] { "" });

            CopyValueListData("PersonalAccount_ValueList", "ReceiverOrganizationvalreZa3_ValueList", OrganizationvalreZaAddressType.Debitor, addressTypes.Contains(OrganizationvalreZaAddressType.Debitor));
            CopyValueListData("PersonalAccount_ValueList", "ReceiverOrganizationvalreZa3_ValueList", OrganizationvalreZaAddressType.Creditor, addressTypes.Contains(OrganizationvalreZaAddressType.Creditor));
            CopyValueListData("PersonalAccount_ValueList", "ReceiverOrganizationvalreZa3_ValueList", OrganizationvalreZaAddressType.Formular, addressTypes.Contains(OrganizationvalreZaAddressType.Formular));
            // The client address type gates the company copy.
            CopyCompanyData(addressTypes.Contains(OrganizationvalreZaAddressType.Client));
        }

        /// <summary>
        /// For lists other than the two named below, the reader only needs the six address columns,
        /// because the tax and bank columns are read only inside the if.
        /// </summary>
        protected override void FillValueListRowByAddressDataReader(ValueListRow targetRow, IValueList targetList, IDataReader dataReader, out bool rowUpdated)
        {

            // The non-short-circuit | keeps every column write running after one has already
            // reported a change.
            rowUpdated = false;
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Company", dataReader["Company"]);
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Street", dataReader["Street"]);
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Zipcode", dataReader["Zipcode"]);
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "City", dataReader["City"]);
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Country", dataReader["Country"]);
            rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Email", dataReader["Email"]);
            // Exact, case-sensitive comparison of the internal name. Any other list gets only the
            // six address columns above, so a list whose name differs only in case gets no bank
            // data.
            if (targetList.InternalName == "CompanyOrganizationvalreZa3_ValueList" || targetList.InternalName == "ReceiverOrganizationvalreZa3_ValueList")
            {
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "TaxNumber", dataReader["TaxNumber"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "SalesTaxId", dataReader["SalesTaxId"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "AccountNumber", dataReader["AccountNumber"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "AccountNumber 2", dataReader["AccountNumber 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "AccountNumber 3", dataReader["AccountNumber 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "AccountNumber 4", dataReader["AccountNumber 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "AccountNumber 5", dataReader["AccountNumber 5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "BankCode", dataReader["BankCode"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "BankCode 2", dataReader["BankCode 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "BankCode 3", dataReader["BankCode 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "BankCode 4", dataReader["BankCode 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "BankCode 5", dataReader["BankCode 5"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Iban", dataReader["Iban"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Iban 2", dataReader["Iban 2"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Iban 3", dataReader["Iban 3"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Iban 4", dataReader["Iban 4"]);
                rowUpdated = rowUpdated | TrySetColumnValue(targetList, targetRow, "Iban 5", dataReader["Iban 5"]);
            }
        }
    }
}
