/*
 * Converts a table of articles into value-list rows, with auto-fill on in the base. Each row reads
 * the key, organisational level 3, sender, label, three article numbers, unit and net unit price.
 * When the row has no key, it builds a composite one from sender and article numbers. The extra
 * values go to the adapter in the same order as the names set in ColumnNames, and mapped values
 * are then added by FillByMapping.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;


namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForArticles : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForArticles));
        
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
            string keyValue = GenericDataRowReader.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Schlüssel" });
            
            // Organisational level 3 and sender use the overload that does not throw on a missing
            // column; unit price, label and article number 1 pass throwExOnMissingColumn as true.
            string companyOrgLevel3 = this.GetValueFromRow<string>(dataRow, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));
            string sender           = this.GetValueFromRow<string>(dataRow, new[] { "Absender" });
            decimal? unitPrice      = this.GetValueFromRow<decimal?>(dataRow, true, new[] { "Einzelpreis Netto" });
            string text             = this.GetValueFromRow<string>(dataRow, true, TableColumnNames.GetBeschriftungColumnNames());
            string artNr1           = this.GetValueFromRow<string>(dataRow, true , TableColumnNames.GetArtikelnummerColumnNames(1));
            string artNr2           = this.GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(2));
            string artNr3           = this.GetValueFromRow<string>(dataRow, false, TableColumnNames.GetArtikelnummerColumnNames(3));
            string meassurmentUnit  = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Mengeneinheit" });
            
            // A blank key is not rejected here. Instead, a MultipleKey is built from sender and
            // the three article numbers, and its string form becomes the key used by the base
            // duplicate check.
            if (string.IsNullOrWhiteSpace(keyValue))
            {
                // Key ist manchmal nicht gesetzt
                var valueListCell = new MultipleKey();
                valueListCell.SetKeyValue("Absender", sender);
                valueListCell.SetKeyValue("Artikelnummer1", artNr1);
                valueListCell.SetKeyValue("Artikelnummer2", artNr2);
                valueListCell.SetKeyValue("Artikelnummer3", artNr3);
                keyValue = valueListCell.WriteToString();

                // Each generated key is written to the console together with the printed row.
                Console.WriteLine("Use "+keyValue+" for "+DataTablePrinter.Print(dataRow));
            }

            // The eight values after the first three arguments line up one to one with the eight
            // ColumnNames below; keep both lists in the same order when adding a column.
            var valueListRowAdapter = new ValueListRowAdapter(keyValue, text, null, companyOrgLevel3, sender, text, artNr1, artNr2, artNr3, meassurmentUnit, unitPrice);

            valueListRowAdapterList.ColumnNames    = new[] { "CompanyOrganizationalUnit3", "Absender", "Beschriftung", "Artikelnummer1", "Artikelnummer2", "Artikelnummer3", "Mengeneinheit", "Einzelpreis Netto" };
            valueListRowAdapterList.IgnoreText     = false;
            valueListRowAdapterList.IgnoreValue    = true; // macht aber sonst eh keinen Sinn!!!
            valueListRowAdapterList.IgnoreSynonyms = true;
            
            this.FillByMapping(dataRow, valueListRowAdapter);
            
            return valueListRowAdapter;
        }
    }
}
