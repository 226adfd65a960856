/*
 * Turns a DataTable of DocuWare cabinet rows into a ValueListRowAdapterList. It hands the base
 * class's ExecuteConvertionCore a per-row callback that reads four string columns into one adapter
 * and also sets the list's column names and ignore flags.
 */
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using System;
using valreza.ImportExport.Import.DataTableToValueListRowConverter;
using valreza.ImportExport.Import.ValueListHelper;
using System.Data;

namespace valreza.DocuWare.CommonDataExchange
{
    public class DataTableToValueListRowConverterForDocuware : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        public ValueListRowAdapterList Execute(
            ValueListRowAdapterList valueListRowAdapterList, 
            Client client, 
            CommonDataExchangeReport report, 
            string internalNameOfField, 
            DataTable dataTable, 
            bool? ignoreText = null, 
            bool? ignoreValue = null, 
            bool? ignoreSynonyms = null)
        {
            // The ignore flags are not taken from this method's parameters; Convert sets all three
            // to true on the list instead.
            var result = ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, Convert, true);
            return result;

        }
        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            var nummer = this.GetValueFromRow<string>(dataRow, true, "Nummer");
            var text = this.GetValueFromRow<string>(dataRow, true, "Beschriftung");
            var organisationseinheit2 = this.GetValueFromRow<string>(dataRow, true, "Firma Organisationseinheit 2");
            var type = this.GetValueFromRow<string>(dataRow, true, "Type");
            // Nummer is passed as both the first and the fourth constructor argument, and the
            // second and third arguments are null.
            ValueListRowAdapter transformValue = new ValueListRowAdapter(nummer, null, null, nummer, text, organisationseinheit2, type );
            // These assignments run again for each converted row with identical values, so later
            // rows leave the list in the same state as the first.
            valueListRowAdapterList.ColumnNames = new[] { "Nummer", "Beschriftung", "Firma Organisationseinheit 2", "Type"};
            valueListRowAdapterList.IgnoreText = true;
            valueListRowAdapterList.IgnoreValue = true;
            valueListRowAdapterList.IgnoreSynonyms = true;

            return transformValue;
        }
    }
}
