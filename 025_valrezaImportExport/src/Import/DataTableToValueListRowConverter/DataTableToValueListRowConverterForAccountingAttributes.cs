/*
 * Converts a table of accounting attributes into value-list rows through the base
 * ExecuteConvertionCore, with auto-fill turned off. On the first row it sees, it sets the list's
 * ignore flags and registers its column mappings. After that, each row takes its key from
 * "Schlüssel" and its text from the label columns, and FillByMapping adds the mapped values.
 */
using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;


namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForAccountingAttributes : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForAccountingAttributes));
        
        
        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList
                                             , Client client
                                             , CommonDataExchangeReport report
                                             , string internalNameOfField
                                             , DataTable dataTable
                                             , bool? ignoreText = null
                                             , bool? ignoreValue = null
                                             , bool? ignoreSynonyms = null)
        {
            return this.ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, this.Convert, autoMatchAndFillColumns:false);
        }

        /// <summary>
        /// Kept on the instance across Execute calls: mappings are detected once from the first row
        /// ever converted, and any later table converted by the same instance reuses them.
        /// </summary>
        private bool initialized = false;
        
        private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
        {
            if (!initialized)
            {
                valueListRowAdapterList.IgnoreText     = false;
                valueListRowAdapterList.IgnoreValue    = true;
                valueListRowAdapterList.IgnoreSynonyms = true;

                this.CheckAndAddMapping(dataRow, "Description", TableColumnNames.GetBeschriftungColumnNames());
                this.CheckAndAddMapping(dataRow, "CompanyOrganizationalUnit2", TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(2));
                this.CheckAndAddMapping(dataRow, "CompanyOrganizationalUnit3", TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3));
                
                // Besides the fixed names, account, accounting-attribute and workflow-user columns
                // are registered through the base helpers; because the set is keyed by internal
                // name, a name registered twice keeps its first source column.
                this.CheckAndAddMapping(dataRow, "Suchtexte", new[] { "Suchtexte" });
                
                this.AddAccountFields(dataRow);
                this.AddAccountingAttributeFieldsColumnMapping(dataRow);
                this.AddWorkflowUserColumnMapping(dataRow);
                this.CheckAndAddMapping(dataRow, "ExportWert", new[] { "ExportWert" });
                
                initialized = true;
            }
            // A blank or missing key throws, and the base reports that as an error for this row
            // instead of stopping the import.
            string keyValue = GenericDataRowReader.GetValueFromRow<string>(dataRow, throwExOnMissingColumn:false, "Schlüssel");

            if (string.IsNullOrWhiteSpace(keyValue))
            {
                throw new DataException("Key ist nicht definiert!");
            }
            
            // The label is read with throwExOnMissingColumn set to true, unlike the key above.
            string text = this.GetValueFromRow<string>(dataRow, true, TableColumnNames.GetBeschriftungColumnNames());
            
            var valueListRowAdapter = new ValueListRowAdapter(keyValue, text, null);
            
            this.FillByMapping(dataRow, valueListRowAdapter);

            return valueListRowAdapter;
        }
    }
}
