/*
 * Converts a table of deliveries into value-list rows, with auto-fill on in the base. The key is a
 * MultipleKey built from the normalized delivery and order numbers plus the sender, and a row
 * whose key comes out blank throws. The base reports that throw as a row error. The row's amounts,
 * status, workflow users and user-defined fields are read as optional values. They go to the
 * adapter in the same order as the twenty ColumnNames set on the list.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForDeliveries : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForDeliveries));

        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList,
                                               Client client,
                                               CommonDataExchangeReport report,
                                               string internalNameOfField,
                                               DataTable dataTable,
                                               bool? ignoreText = null,
                                               bool? ignoreValue = null,
                                               bool? ignoreSynonyms = null)
        {
            return this.ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, this.Convert, autoMatchAndFillColumns:true);
        }

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            string deliveryNumber     = this.GetValueFromRow<string>(dataRow, new[] { "Lieferscheinnummer" });
            string orderingNumber     = this.GetValueFromRow<string>(dataRow, new[] { "Bestellnummer" });
            string sender             = this.GetValueFromRow<string>(dataRow, new[] { "Absender" });

            // Delivery and order numbers are normalized before they enter the key; the sender is
            // used as read.
            deliveryNumber = SimpleTextNormalizer.Normalize(deliveryNumber);
            orderingNumber = SimpleTextNormalizer.Normalize(orderingNumber);
            
            var valueListCell         = new MultipleKey();
            
            valueListCell.SetKeyValue("Lieferscheinnummer",  deliveryNumber);
            valueListCell.SetKeyValue("Bestellnummer",       orderingNumber);
            valueListCell.SetKeyValue("Absender",            sender);

            // The key is the string form of the three-part MultipleKey, so two rows count as
            // duplicates in the base only when all three parts match after normalization.
            string keyValue = valueListCell.WriteToString();
            
            if (string.IsNullOrWhiteSpace(keyValue))
            {
                throw new DataException("Key ist nicht definiert!");
            }

            // Organisational level 3 is read through GenericDataRowReader directly, with no
            // throwExOnMissingColumn flag given.
            string companyOrgLevel3     = GenericDataRowReader.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));
            string absender2         = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Absender2" });
            decimal? nwv             = this.GetValueFromRow<decimal?>(dataRow, throwExOnMissingColumn:false, new[] { "Nettowarenwert" });
            decimal? vsk             = this.GetValueFromRow<decimal?>(dataRow, throwExOnMissingColumn:false, new[] { "Versandkosten" });
            decimal? vpk             = this.GetValueFromRow<decimal?>(dataRow, throwExOnMissingColumn:false, new[] { "Verpackungskosten" });
            decimal? bzk             = this.GetValueFromRow<decimal?>(dataRow, throwExOnMissingColumn:false, new[] { "Bezugskosten" });
            string wkz               = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "WKZ" });
            decimal? gesamtNetto     = this.GetValueFromRow<decimal?>(dataRow, throwExOnMissingColumn:false, new[] { "Gesamt Netto" });
            // The status value accepts either "Sperrvermerk" or "Reklamation vorhanden" as source
            // column.
            string locked            = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Sperrvermerk", "Reklamation vorhanden" });
            string tradeclause           = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Handelsklausel" });
            // Workflow user 1 also accepts "Ansprechpartner1" and "Ansprechpartner", and users 2
            // to 5 accept the matching "AnsprechpartnerN" column.
            string worlflowOrdering1 = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Workflowschritt 1 Benutzer", "Ansprechpartner1", "Ansprechpartner" });
            string worlflowOrdering2 = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Workflowschritt 2 Benutzer", "Ansprechpartner2" });
            string worlflowOrdering3 = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Workflowschritt 3 Benutzer", "Ansprechpartner3" });
            string worlflowOrdering4 = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Workflowschritt 4 Benutzer", "Ansprechpartner4" });
            string worlflowOrdering5 = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Workflowschritt 5 Benutzer", "Ansprechpartner5" });
            string userDefined1      = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Benutzerdefiniert 1", "Benutzerdefiniert1" });
            string userDefined2      = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Benutzerdefiniert 2", "Benutzerdefiniert2" });
            string userDefined3      = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Benutzerdefiniert 3", "Benutzerdefiniert3" });
            string userDefined4      = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Benutzerdefiniert 4", "Benutzerdefiniert4" });
            string userDefined5      = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Benutzerdefiniert 5", "Benutzerdefiniert5" });
            
            // From the normalized delivery number onward, the values line up one to one with the
            // twenty ColumnNames below; keep both lists in the same order when adding a column.
            var valueListRowAdapter = new ValueListRowAdapter(keyValue, null
                ,null, deliveryNumber, companyOrgLevel3, sender, locked, wkz, gesamtNetto, nwv, vsk, vpk, bzk, worlflowOrdering1, worlflowOrdering2, worlflowOrdering3, worlflowOrdering4, worlflowOrdering5, userDefined1, userDefined2, userDefined3, userDefined4, userDefined5);

            // Set again on every row with the same values, after the base reset ColumnNames at the
            // start of the run.
            valueListRowAdapterList.ColumnNames    = new[] { "Lieferscheinnummer", "CompanyOrganizationalUnit3", "Absender", "Sperrvermerk", "WKZ",  "Gesamt Netto", "Nettowarenwert", "Versandkosten", "Verpackungskosten", "Bezugskosten", "Workflowschritt 1 Benutzer", "Workflowschritt 2 Benutzer", "Workflowschritt 3 Benutzer", "Workflowschritt 4 Benutzer", "Workflowschritt 5 Benutzer", "Benutzerdefiniert 1", "Benutzerdefiniert 2", "Benutzerdefiniert 3", "Benutzerdefiniert 4", "Benutzerdefiniert 5" };
            valueListRowAdapterList.IgnoreText     = true;
            valueListRowAdapterList.IgnoreValue    = true;
            valueListRowAdapterList.IgnoreSynonyms = true;
            
            this.FillByMapping(dataRow, valueListRowAdapter);
            
            return valueListRowAdapter;
        }
    }
}
