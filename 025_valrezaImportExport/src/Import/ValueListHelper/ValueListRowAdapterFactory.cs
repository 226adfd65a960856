/*
 * Builds value-list rows either from a DataTable or from rows that are already built. For a table,
 * GetConverter picks a converter by the field's internal name and that converter fills the list it
 * is given. Create then lays any explicit ignore flags over the ones the converter set. Fields
 * without a dedicated converter go to the nested KeyTextValueConverter, which derives the ignore
 * flags from the columns present and turns each row into key, text, value and synonyms.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using valreza.ImportExport.Import.DataTableToValueListRowConverter;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.ValueListHelper
{
    /// <summary>
    /// Base of the factories that turn source data into value-list rows.
    /// </summary>
    public abstract class ValueListRowAdapterFactoryBase
    {
        /// <summary>
        /// Numbers and dates in master-data sources are read in this culture.
        /// </summary>
        public static CultureInfo GetCultureForMasterdataImport => CultureInfo.CurrentCulture;
    }

    /// <summary>
    /// Turns a source table into value-list rows, through the converter that belongs to the field
    /// (orders, deliveries, jobs, articles...) or, for plain lists, by key, text, value and search
    /// texts plus every further column.
    /// </summary>
    public class ValueListRowAdapterFactory : ValueListRowAdapterFactoryBase, IValueListRowAdapterFactory
    {
        /// <summary>
        /// Exact names are matched first, and only names that match no case reach the prefix test.
        /// Everything else, null included, gets KeyTextValueConverter. Every call creates a new
        /// converter.
        /// </summary>
        private static IDataTableToValueListRowConverter GetConverter(string internalNameOfField)
        {
            switch (internalNameOfField)
            {
                case "OrderNo": return new DataTableToValueListRowConverterForOrders();
                case "OrderPositionData": return new DataTableToValueListRowConverterForOrderpositions();
                case "DeliveryNoteNumber": return new DataTableToValueListRowConverterForDeliveries();
                case "DeliveryPositionData": return new DataTableToValueListRowConverterForDeliverypositions();
                case "JobNumber": return new DataTableToValueListRowConverterForJobs();
                case "JobPositionData": return new DataTableToValueListRowConverterForJobPositions();
                case "ArticleReferenceData": return new DataTableToValueListRowConverterForArticles();
                case "AccountingAttribute1":
                case "AccountingAttribute2":
                case "AccountingAttribute3": return new DataTableToValueListRowConverterForAccountingAttributes();
                case "DefaultActivity": return new DataTableToValueListRowConverterForDefaultActivities();
                case "ActivityTitle": return new DataTableToValueListRowConverterForActivityTitles();
            }

            // This is a prefix match, so a name such as JobReference2 also uses the job-reference
            // converter. The null check is needed because StartsWith on null would throw.
            if (internalNameOfField != null && (internalNameOfField.StartsWith("JobReference") || internalNameOfField.StartsWith("MainJobNumber")))
                return new DataTableToValueListRowConverterForJobReferences();

            return new KeyTextValueConverter();
        }

        /// <summary>
        /// The converter's return value is not used; the list created here is the one returned, so
        /// a converter must add its rows to the list it is passed.
        /// </summary>
        public ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, Profile profile, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            var valueListRowAdapterList = new ValueListRowAdapterList { Context = dataTable?.TableName };
            // A null table gives an empty list whose Context is null, and no converter is
            // involved.
            if (dataTable == null) return valueListRowAdapterList;

            GetConverter(internalNameOfField).Execute(valueListRowAdapterList, client, report, internalNameOfField, dataTable, ignoreText, ignoreValue, ignoreSynonyms);

            // The flags are applied after the converter runs, so they override what it derived.
            // For example, KeyTextValueConverter sets IgnoreValue to true for a table without
            // Wert, Value or Steuersatz, and passing ignoreValue false turns it back to false.
            if (ignoreText.HasValue) valueListRowAdapterList.IgnoreText = ignoreText.Value;
            if (ignoreValue.HasValue) valueListRowAdapterList.IgnoreValue = ignoreValue.Value;
            if (ignoreSynonyms.HasValue) valueListRowAdapterList.IgnoreSynonyms = ignoreSynonyms.Value;
            return valueListRowAdapterList;
        }

        /// <summary>
        /// Takes rows that are already value-list rows; other objects are not supported here.
        /// </summary>
        public ValueListRowAdapterList Create(Client client, CommonDataExchangeReport report, string internalNameOfField, IEnumerable<object> objs, Profile profile, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            // Here Context is the field name, whereas the table overload uses the table name.
            var valueListRowAdapterList = new ValueListRowAdapterList { Context = internalNameOfField };
            foreach (var obj in objs)
            {
                // The first object that is not a ValueListRowAdapter aborts the whole call, with
                // its type name as the message. A null element gives an exception with a null
                // message.
                if (obj is ValueListRowAdapter valueListRowAdapter)
                    valueListRowAdapterList.Add(valueListRowAdapter);
                else
                    throw new NotSupportedException(obj?.GetType().Name);
            }

            if (ignoreText.HasValue) valueListRowAdapterList.IgnoreText = ignoreText.Value;
            if (ignoreValue.HasValue) valueListRowAdapterList.IgnoreValue = ignoreValue.Value;
            if (ignoreSynonyms.HasValue) valueListRowAdapterList.IgnoreSynonyms = ignoreSynonyms.Value;
            return valueListRowAdapterList;
        }

        /// <summary>
        /// Plain lists: the key is the first of the known key columns (else the table's first
        /// column), text and value come from their usual columns, every other column is filled by
        /// name.
        /// </summary>
        private class KeyTextValueConverter : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
        {
            /// <summary>
            /// Order matters: the first of these names found among the row's columns becomes the
            /// key column. The literal Kostenträger is listed beside the Kostentraeger constant.
            /// </summary>
            private static readonly string[] KeyColumnNames =
            {
                TableColumnNames.Schlüssel, TableColumnNames.Nummer, TableColumnNames.Kostenstelle, TableColumnNames.Sachkonto,
                TableColumnNames.Steuerschlüssel, TableColumnNames.Kostentraeger, "Kostenträger", TableColumnNames.Projekt,
                TableColumnNames.Kostenart, TableColumnNames.Konto
            };

            private static readonly string[] ValueColumnNames = { "Wert", "Value", "Steuersatz" };

            /// <summary>
            /// The three flags are derived from the columns before any row is read, and then
            /// ExecuteConvertionCore applies Convert to the rows. No label column sets IgnoreText,
            /// no value column sets IgnoreValue, and no Suchtexte column sets IgnoreSynonyms.
            /// </summary>
            public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList, Client client, CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
            {
                valueListRowAdapterList.IgnoreText = !dataTable.TryGetColumnName(TableColumnNames.GetBeschriftungColumnNames(), out _, false);
                valueListRowAdapterList.IgnoreValue = !dataTable.TryGetColumnName(ValueColumnNames, out _, false);
                valueListRowAdapterList.IgnoreSynonyms = !dataTable.Columns.Contains(TableColumnNames.Suchtexte);
                return ExecuteConvertionCore(valueListRowAdapterList, report, internalNameOfField, dataTable, Convert);
            }

            private ValueListRowAdapter Convert(ValueListRowAdapterList valueListRowAdapterList, DataRow dataRow)
            {
                // Without any known key column, the table's first column is the key. For example,
                // columns Code and Wert give the key from Code and the value from Wert.
                var keyColumn = GenericDataRowReader.GetMatchingColumnName(dataRow, KeyColumnNames) ?? dataRow.Table.Columns[0].ColumnName;
                var key = GetValueFromRow<string>(dataRow, keyColumn)?.Trim();
                // The key is trimmed before the check, so a key made only of spaces raises the
                // DataException just like an empty one.
                if (string.IsNullOrWhiteSpace(key))
                    throw new DataException("Key ist nicht definiert!");

                // Text, value and synonyms are taken as found, without trimming.
                var text = GetValueFromRow<string>(dataRow, TableColumnNames.GetBeschriftungColumnNames());
                var value = GetValueFromRow<string>(dataRow, ValueColumnNames);
                return new ValueListRowAdapter(key, text, value)
                {
                    Synonyms = GetValueFromRow<string>(dataRow, TableColumnNames.Suchtexte)
                };
            }
        }
    }
}
