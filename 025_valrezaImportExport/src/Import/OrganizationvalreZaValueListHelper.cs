/*
 * Copies master data into organization-level value-list rows. Address and client data go into
 * company rows, and company or personal-account columns go into receiver and addressee rows.
 * Columns are matched by name, with unit columns renamed to the target's naming. Values are
 * written through DataCreatorBase.TrySetColumnValue, whose bool results are OR-ed into the out
 * flag rowUpdated. Source values come from a caller-supplied function per column, so these methods
 * do not depend on how the source row is stored.
 */
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public static class OrganizationvalreZaValueListHelper
    {
        /// <summary>
        /// Each of the four Fill methods below that take a source list and a column-value function
        /// matches this signature, so a caller can pick one and pass it on.
        /// </summary>
        public delegate void FillValueListRowBySourceColumnValues(ValueListRow targetRow, IValueList targetList, IValueList sourceList, Func<ValueListColumn, string> getSourceColumnValue, out bool rowUpdated);

        /// <summary>
        /// Fills the address columns first, then writes the key column, Number, Number2, Company
        /// and the synonyms straight into row.Values. Because these writes come last, Company ends
        /// as client.Name even when the address holds another name.
        /// </summary>
        public static void FillCompanyRowByClient(ValueListRow row, IValueList valueList, Client client, Address clientAddress)
        {
            FillOrganizationvalreZaRowByAddress(row, valueList, clientAddress, out bool rowUpdated);

            row.Values[valueList.GetColumnIndex(valueList.GetKeyColumnName(), true)] = client.ExternalNumber;
            row.Values[valueList.GetColumnIndex("Number", true)] = client.ExternalNumber;
            row.Values[valueList.GetColumnIndex("Number2", true)] = client.ExternalNumber2;
            row.Values[valueList.GetColumnIndex("Company", true)] = client.Name;
            // Synonyms are read with Environment.NewLine as separator and written back as one text
            // by GetTextFromSynonyms.
            var synonyms = client.SynonymesForName.GetSynonyms(Environment.NewLine).ToList();
            row.Values[valueList.GetColumnIndex("CompanySynonyms", true)] = synonyms.GetTextFromSynonyms();
        }

        public static void FillOrganizationvalreZaRowByAddress(ValueListRow row, IValueList valueList, Address address, out bool rowUpdated)
        {
            rowUpdated = false;
            // A null address leaves the row unchanged and reports false.
            if (address == null)
                return;

            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Company", address.Name);
            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Street", address.Street);
            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Zipcode", address.Zip);
            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "City", address.City);
            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Country", address.Country);
            rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Email", address.EMail);

            // Tax, account, bank-code and IBAN columns are filled only for these two level-3
            // lists, matched by exact internal name.
            if (valueList.InternalName == "CompanyOrganizationvalreZa3_ValueList" ||
                valueList.InternalName == "ReceiverOrganizationvalreZa3_ValueList")
            {
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "TaxNumber", address.TaxNo);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "SalesTaxId", address.VatId);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "AccountNumber", address.Accountno);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "AccountNumber 2", address.Accountno2);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "AccountNumber 3", address.Accountno3);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "AccountNumber 4", address.Accountno4);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "AccountNumber 5", address.Accountno5);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "BankCode", address.BankCode);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "BankCode 2", address.BankCode2);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "BankCode 3", address.BankCode3);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "BankCode 4", address.BankCode4);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "BankCode 5", address.BankCode5);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Iban", address.Iban);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Iban 2", address.Iban2);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Iban 3", address.Iban3);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Iban 4", address.Iban4);
                rowUpdated |= DataCreatorBase.TrySetColumnValue(valueList, row, "Iban 5", address.Iban5);
            }
        }

        /// <summary>
        /// Copies every company column to the receiver column of the same name. The exceptions are
        /// CompanyOrganizationalUnit2 to 7, which go to ReceiverOrganizationalUnit2 to 7 and get
        /// the client prefix.
        /// </summary>
        public static void FillReceiverRowByCompany(ValueListRow receiverRow, IValueList receiverList, IValueList companyList, Func<ValueListColumn, string> getCompanyColumnValue, out bool rowUpdated)
        {
            rowUpdated = false;
            foreach (var column in companyList.Columns)
            {
                var columnName = column.ColumnName;
                var addClientNumberPrefix = false;
                switch (column.ColumnName)
                {
                    case "CompanyOrganizationalUnit2":
                        columnName = "ReceiverOrganizationalUnit2";
                        addClientNumberPrefix = true;
                        break;
                    case "CompanyOrganizationalUnit3":
                        columnName = "ReceiverOrganizationalUnit3";
                        addClientNumberPrefix = true;
                        break;
                    case "CompanyOrganizationalUnit4":
                        columnName = "ReceiverOrganizationalUnit4";
                        addClientNumberPrefix = true;
                        break;
                    case "CompanyOrganizationalUnit5":
                        columnName = "ReceiverOrganizationalUnit5";
                        addClientNumberPrefix = true;
                        break;
                    case "CompanyOrganizationalUnit6":
                        columnName = "ReceiverOrganizationalUnit6";
                        addClientNumberPrefix = true;
                        break;
                    case "CompanyOrganizationalUnit7":
                        columnName = "ReceiverOrganizationalUnit7";
                        addClientNumberPrefix = true;
                        break;
                    default:
                        break;
                }

                // A negative index means the receiver list has no such column, so it is skipped.
                var index = receiverList.GetColumnIndex(columnName, true);
                if (index < 0)
                    continue;

                var value = getCompanyColumnValue.Invoke(column)?.Trim();
                // The prefix is added only to non-empty values, so empty units stay empty;
                // example: ' 100 ' is trimmed to 100 and then gets the string form of
                // OrganizationvalreZaAddressType.Client in front.
                if (addClientNumberPrefix && !string.IsNullOrEmpty(value))
                    value = (string)OrganizationvalreZaAddressType.Client + value;
                rowUpdated |= DataCreatorBase.TrySetColumnValue(receiverList, receiverRow, columnName, value);
            }
        }

        /// <summary>
        /// Copies personal-account columns by name, except that Number goes to
        /// ReceiverOrganizationalUnit3 without a prefix.
        /// </summary>
        public static void FillReceiverRowByPersonalAccount(ValueListRow receiverRow, IValueList receiverList, IValueList personalAccountList, Func<ValueListColumn, string> getPersonalAccountColumnValue, out bool rowUpdated)
        {
            rowUpdated = false;
            foreach (var column in personalAccountList.Columns)
            {
                var columnName = column.ColumnName;
                if (column.ColumnName == "Number")
                {
                    columnName = "ReceiverOrganizationalUnit3";
                    // If the receiver list has its own Number column, the raw value is written
                    // there directly, outside TrySetColumnValue and the rowUpdated flag.
                    var idx = receiverList.GetColumnIndex(column.ColumnName, true);
                    if (idx >= 0)
                    {
                        var fixValue = getPersonalAccountColumnValue.Invoke(column)?.Trim();
                        receiverRow.Values[idx] = fixValue; // So passt die ID ans UpdateLookupTable (und jedenfalls besser als fälschlicherweise 0)
                    }
                }

                var index = receiverList.GetColumnIndex(columnName, true);
                if (index < 0)
                    continue;

                var value = getPersonalAccountColumnValue.Invoke(column)?.Trim();
                rowUpdated |= DataCreatorBase.TrySetColumnValue(receiverList, receiverRow, columnName, value);
            }
        }

        /// <summary>
        /// Copies company columns by name; only CompanyOrganizationalUnit3 is renamed, to Number,
        /// and gets the client prefix, while the other unit columns keep their own names.
        /// </summary>
        public static void FillAddresseeRowByCompany(ValueListRow addresseeRow, IValueList addresseeList, IValueList companyList, Func<ValueListColumn, string> getCompanyColumnValue, out bool rowUpdated)
        {
            rowUpdated = false;
            foreach (var column in companyList.Columns)
            {
                var columnName = column.ColumnName;
                var addClientNumberPrefix = false;
                if (column.ColumnName == "CompanyOrganizationalUnit3")
                {
                    columnName = "Number";
                    addClientNumberPrefix = true;
                    // The addressee's own CompanyOrganizationalUnit3 column, if present, gets the
                    // unprefixed value directly, outside the rowUpdated flag.
                    var idx = addresseeList.GetColumnIndex(column.ColumnName, true); // CompanyOrganizationalUnit3
                    if (idx >= 0)
                    {
                        var fixValue = getCompanyColumnValue.Invoke(column)?.Trim();
                        addresseeRow.Values[idx] = fixValue; // So passt die ID ans UpdateLookupTable (und jedenfalls besser als fälschlicherweise 0)
                    }
                }

                var index = addresseeList.GetColumnIndex(columnName, true);
                if (index < 0)
                    continue;

                var value = getCompanyColumnValue.Invoke(column)?.Trim();
                if (addClientNumberPrefix && !string.IsNullOrEmpty(value))
                    value = (string)OrganizationvalreZaAddressType.Client + value;
                rowUpdated |= DataCreatorBase.TrySetColumnValue(addresseeList, addresseeRow, columnName, value);
            }
        }

        /// <summary>
        /// A plain copy by matching column name with trimmed values; a null from the function is
        /// passed on as null.
        /// </summary>
        public static void FillAddresseeRowByPersonalAccount(ValueListRow addresseeRow, IValueList addresseeList, IValueList personalAccountList, Func<ValueListColumn, string> getPersonalAccountColumnValue, out bool rowUpdated)
        {
            rowUpdated = false;
            foreach (var column in personalAccountList.Columns)
            {
                var columnName = column.ColumnName;

                var index = addresseeList.GetColumnIndex(columnName, true);
                if (index < 0)
                    continue;

                var value = getPersonalAccountColumnValue.Invoke(column)?.Trim();
                rowUpdated |= DataCreatorBase.TrySetColumnValue(addresseeList, addresseeRow, columnName, value);
            }
        }
    }
}
