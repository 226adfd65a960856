/*
 * Converts a table of activity titles into value-list rows, with auto-fill turned off. Each row
 * gives its "Beschriftung" as the adapter's first argument and its optional "Anzahl" as the single
 * extra value. The list's column names and ignore flags are set to the same values on every row.
 */
using System.Data;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;


namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForActivityTitles : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList,
                                               Client client,
                                               CommonDataExchangeReport report,
                                               string internalNameOfField,
                                               DataTable dataTable,
                                               bool? ignoreText = null,
                                               bool? ignoreValue = null,
                                               bool? ignoreSynonyms = null)
        {
            return this.ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, this.Convert, autoMatchAndFillColumns:false);
        }

        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            string text  = this.GetValueFromRow<string>(dataRow, true, new[] { "Beschriftung" });
            string value = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "Anzahl" });

            // The label is passed where the other converters pass their key, and the count follows
            // as the only extra value, matching the single entry in ColumnNames below.
            var valueListRowAdapter = new ValueListRowAdapter(text, null, null, value);

            valueListRowAdapterList.ColumnNames    = new[] { "Anzahl" };
            valueListRowAdapterList.IgnoreText     = true;
            valueListRowAdapterList.IgnoreValue    = true;
            valueListRowAdapterList.IgnoreSynonyms = true;

            this.FillByMapping(dataRow, valueListRowAdapter);
            
            return valueListRowAdapter;
        }
    }
}
