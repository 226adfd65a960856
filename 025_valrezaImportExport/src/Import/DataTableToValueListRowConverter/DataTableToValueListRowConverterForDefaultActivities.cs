/*
 * Converts a table of default activities into value-list rows, with auto-fill turned off. It reads
 * key, label, creator, category id and category label, each under one of several accepted column
 * spellings. It passes them to the adapter in the order of the five ColumnNames it sets on the
 * list.
 */
using System.Data;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;


namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForDefaultActivities : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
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
            // The first of the three names the reader finds supplies the key; a row without a key
            // is not rejected here, and the value goes as is into the base duplicate check.
            string keyValue  = this.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, new[] { "AktivitaetId", "Schluessel", "Schlüssel" });
            string text      = this.GetValueFromRow<string>(dataRow, true , new[] { "AktivitaetBez", "Beschriftung" });
            string createdBy = this.GetValueFromRow<string>(dataRow, true , new[] { "ErstelltVon", "Erstellt Von" });
            string categoryId    = this.GetValueFromRow<string>(dataRow, true , new[] { "KategorieId", "Kategorie Id" });
            string categroryText = this.GetValueFromRow<string>(dataRow, true , new[] { "KategorieBez", "Kategorie Beschriftung" });

            // The key appears twice: once as the adapter key and once as the first of the five
            // column values aligned with ColumnNames below.
            var valueListRowAdapter = new ValueListRowAdapter(keyValue, null, null, keyValue, text, createdBy, categoryId, categroryText);

            valueListRowAdapterList.ColumnNames    = new[] { "AktivitaetId", "AktivitaetBez", "ErstelltVon", "KategorieId", "KategorieBez" };
            valueListRowAdapterList.IgnoreText     = true; // macht eh keinen Sinn!!!
            valueListRowAdapterList.IgnoreValue    = true; // macht eh keinen Sinn!!!
            valueListRowAdapterList.IgnoreSynonyms = true; // macht eh keinen Sinn!!!

            this.FillByMapping(dataRow, valueListRowAdapter);
            
            return valueListRowAdapter;
        }
    }
}
