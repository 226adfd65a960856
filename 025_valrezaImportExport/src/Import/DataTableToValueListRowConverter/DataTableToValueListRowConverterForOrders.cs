/*
 * Turns each row of an order DataTable into a keyed value-list row for import. Execute hands
 * Convert to the base class's ExecuteConvertionCore, which calls it for each row. Convert reads
 * the order number as the key, collects a fixed set of columns, and also sets the list's column
 * names and ignore flags. The values array and the ColumnNames array are matched by position, so
 * both must change together.
 */
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using System;
using System.Data;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForOrders : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        /// <summary>
        /// Conversion rules come entirely from Convert; the client and the three optional flags
        /// given here do not reach it.
        /// </summary>
        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList, Client client, CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            return ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, Convert, true);
        }

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            // The order number from the Bestellnummer column is the row key; a blank value throws
            // DataException out of Convert.
            string recordKey     = GenericDataRowReader.GetValueFromRow<string>(dataRow, true,  "Bestellnummer");
            if (string.IsNullOrWhiteSpace(recordKey)) { throw new DataException($"Key ist nicht definiert!"); }
            // The key is normalized before use, so anything matching against this list must use
            // the same normalized form.
            recordKey = valreza.CaptureThis.Common.SimpleTextNormalizer.Normalize(recordKey);

            // The level-3 organizational unit is read from the column names TableColumnNames lists
            // for that level, and it fills the CompanyOrganizationalUnit3 column.
            var    organizationalUnit = GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));

            string senderNumber                   = GetValueFromRow<string>(dataRow, "Absender");
            string childSenderNumber              = GetValueFromRow<string>(dataRow, "Absender 2");
            string currency                       = GetValueFromRow<string>(dataRow, "WKZ");
            // Amounts and flags are read as nullable types, so a missing value can stay null
            // instead of being forced to zero or false.
            decimal?      totalNet                      = GetValueFromRow<decimal?>(dataRow, "Gesamt Netto");
            decimal?      shippingCosts                 = GetValueFromRow<decimal?>(dataRow, "Versandkosten");
            decimal?      packCosts                     = GetValueFromRow<decimal?>(dataRow, "Verpackungskosten");
            decimal?      netGoodsValue                 = GetValueFromRow<decimal?>(dataRow, "Nettowarenwert");
            bool?         goodsReceiptPosted            = GetValueFromRow<bool?>(dataRow, "Wareneingang gebucht");
            bool?         isRestricted                  = GetValueFromRow<bool?>(dataRow, "Sperrvermerk");

            // When Sperrvermerk is empty, it defaults to the inverse of Wareneingang gebucht.
            // Example: goods receipt true gives restricted false, and false gives true. If both
            // are empty it stays null, and an explicit Sperrvermerk is always kept.
            if (isRestricted == null && goodsReceiptPosted != null) { isRestricted = goodsReceiptPosted != null ? !goodsReceiptPosted : (bool?)null; } // Default

            // Each responsible user can come from several candidate column names, from the
            // workflow-step name to contact-person names; the base GetValueFromRow chooses among
            // them.
            string responsible1             = GetValueFromRow<string>(dataRow, "Workflowschritt 1 Benutzer", "Ansprechpartner1", "Ansprechpartner");
            string responsible2             = GetValueFromRow<string>(dataRow, "Workflowschritt 2 Benutzer", "Ansprechpartner2");
            string responsible3             = GetValueFromRow<string>(dataRow, "Workflowschritt 3 Benutzer", "Ansprechpartner3");
            string responsible4             = GetValueFromRow<string>(dataRow, "Workflowschritt 4 Benutzer", "Ansprechpartner4");
            string responsible5             = GetValueFromRow<string>(dataRow, "Workflowschritt 5 Benutzer", "Ansprechpartner5");

            DateTime?  serviceDateStart       = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Start)");
            DateTime?  serviceDateEnd         = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Ende)");

            // These reads pass false before the column names, unlike the reads above, and offer
            // both the spaced and unspaced spelling.
            string userDefined1             = GetValueFromRow<string>(dataRow, false, "Benutzerdefiniert 1", "Benutzerdefiniert1");
            string userDefined2             = GetValueFromRow<string>(dataRow, false, "Benutzerdefiniert 2", "Benutzerdefiniert2");
            string userDefined3             = GetValueFromRow<string>(dataRow, false, "Benutzerdefiniert 3", "Benutzerdefiniert3");
            string userDefined4             = GetValueFromRow<string>(dataRow, false, "Benutzerdefiniert 4", "Benutzerdefiniert4");
            string userDefined5             = GetValueFromRow<string>(dataRow, false, "Benutzerdefiniert 5", "Benutzerdefiniert5");

            // Position matters: index 0 is the organizational unit for CompanyOrganizationalUnit3
            // and index 15 is isRestricted for Sperrvermerk; the 21 values line up one to one with
            // the 21 names below.
            var row = new ValueListRowAdapter(key: recordKey,
                                               values: new object[]
                                                       { organizationalUnit,
                                                         senderNumber,
                                                         currency,
                                                         totalNet,
                                                         shippingCosts,
                                                         packCosts,
                                                         netGoodsValue,
                                                         goodsReceiptPosted,
                                                         responsible1,
                                                         responsible2,
                                                         responsible3,
                                                         responsible4,
                                                         responsible5,
                                                         serviceDateStart,
                                                         serviceDateEnd,
                                                         isRestricted,
                                                         userDefined1,
                                                         userDefined2,
                                                         userDefined3,
                                                         userDefined4,
                                                         userDefined5 });

            // Assigned again for every converted row with the same names; their order must stay
            // equal to the values array above.
            valueListRowAdapterList.ColumnNames    = new[] { "CompanyOrganizationalUnit3",
                                                          "Absender",
                                                          "WKZ",
                                                          "Gesamt Netto",
                                                          "Versandkosten",
                                                          "Verpackungskosten",
                                                          "Nettowarenwert",
                                                          "Wareneingang gebucht",
                                                          "Workflowschritt 1 Benutzer",
                                                          "Workflowschritt 2 Benutzer",
                                                          "Workflowschritt 3 Benutzer",
                                                          "Workflowschritt 4 Benutzer",
                                                          "Workflowschritt 5 Benutzer",
                                                          "Leistungsdatum (Start)",
                                                          "Leistungsdatum (Ende)",
                                                          "Sperrvermerk",
                                                          "Benutzerdefiniert 1",
                                                          "Benutzerdefiniert 2",
                                                          "Benutzerdefiniert 3",
                                                          "Benutzerdefiniert 4",
                                                          "Benutzerdefiniert 5",
            };

            // All three flags are set to true on each converted row, whatever was passed to
            // Execute.
            valueListRowAdapterList.IgnoreText     = true;
            valueListRowAdapterList.IgnoreValue    = true;
            valueListRowAdapterList.IgnoreSynonyms = true;

            // Mapping runs after the fixed values are placed, on the row about to be returned.
            FillByMapping(dataRow, row);

            return row;
        }
    }
}
