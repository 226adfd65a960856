/*
 * Builds DataTable objects from column-oriented data: each dictionary key names a column, and the
 * list at that key holds one value per row. With several dictionaries, columns that are empty
 * everywhere are stripped first. Columns are then taken from the first dictionary, every
 * dictionary must have the same column count, rows from each are appended, and duplicate rows are
 * dropped. Value rows are turned into one such dictionary and then go through the
 * single-dictionary path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common
{
    public static class DataTableFactory
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(DataTableFactory));

        /// <summary>
        /// The row count comes from the first list, so every other list must have at least that
        /// many entries, or the indexer in AddRows throws.
        /// </summary>
        public static DataTable CreateDataTable(Dictionary<string, List<object>> dataDictionary)
        {
            if (dataDictionary == null) throw new ArgumentNullException("dataDictionary");

            var table = new DataTable();

            AddColumns(dataDictionary, table);

            AddRows(dataDictionary, table);

            System.Diagnostics.Debug.Assert(table.Columns.Count == dataDictionary.Keys.Count);
            return table;
        }

        private static void AddRows(Dictionary<string, List<object>> dataDictionary, DataTable dataTable, int numberOfRowsToAdd = -1)
        {
            // On an empty dictionary this yields a default pair with a null Value, so no rows are
            // added.
            var firstEntry = dataDictionary.ElementAtOrDefault(0);
            if (firstEntry.Value != null)
            {
                // The limit applies only when it is positive and below the first list's length.
                // With 10 values, 3 gives 3 rows, while -1 or 20 give 10.
                var numRows = (numberOfRowsToAdd > 0 && numberOfRowsToAdd < firstEntry.Value.Count) ? numberOfRowsToAdd : firstEntry.Value.Count;
                for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
                {
                    var row = new List<object>();
                    // Values go into the row by position, so each dictionary's key order must
                    // match the column order taken from the first dictionary.
                    foreach (var column in dataDictionary.Values)
                    {
                        var value = column[rowIndex];
                        row.Add(value);
                    }
                    dataTable.Rows.Add(row.ToArray());
                }
            }
        }

        private static void AddColumns(Dictionary<string, List<object>> dataDictionary, DataTable dataTable)
        {
            foreach (var columnName in dataDictionary.Keys)
            {
                if (!dataTable.Columns.Contains(columnName))
                {
                    _log.Info("Add Column " + columnName + " to " + dataTable.TableName);
                    dataTable.Columns.Add(columnName);
                }
            }
        }

        /// <summary>
        /// Marked as an error, so any call fails to compile. It forwards to the overload below and
        /// ignores cacheInternalNames.
        /// </summary>
        [Obsolete("verwendet nur DataDictionaries, ColumnsToPersist", true)]
        public static DataTable CreateDataTable(IEnumerable<Dictionary<string, List<object>>> dataDictionaries, List<string> cacheInternalNames, string columnsToPersist="")
        {
            var dataTable = CreateDataTable(dataDictionaries, columnsToPersist);
            return dataTable;
        }

        /// <summary>
        /// Removes a column from every dictionary when all its values in all dictionaries are null
        /// or empty. The key column (compared ignoring case) and the names in the comma-separated
        /// columnsToPersist are kept, and "ALL" keeps every column. Names are not trimmed, so "A,
        /// B" keeps "A" and " B".
        /// </summary>
        private static void RemoveEmptyColumnFromDictionaries(string context, IEnumerable<Dictionary<string, List<object>>> dataDictionaries, string columnsToPersist = "", string keyColumnName = "")
        {
            var columnsToPersistList = new List<string>();
            if (!String.IsNullOrEmpty(columnsToPersist))
            {
                if (columnsToPersist.Equals("ALL"))
                {
                    return;
                }
                var entryPoints = columnsToPersist.Split(new[] { ',' });
                columnsToPersistList.AddRange(entryPoints);
            }

            var columnNames = dataDictionaries.SelectMany(x => x.Keys).Distinct().ToList();
            foreach (var columnName in columnNames)
            {
                if (columnsToPersistList.Contains(columnName))
                    continue;
                if (columnName.Equals(keyColumnName, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                // Every dictionary must contain each column name found in any of them, or the
                // indexer throws KeyNotFoundException.
                if (!dataDictionaries.SelectMany(x => x[columnName]).All(val => val == null || val == String.Empty))
                    continue;

                foreach (var d in dataDictionaries)
                {
                    _log.Info("Remove Empty Column: " + columnName +" from " + context);
                    d.Remove(columnName);
                }
            }
        }

        public static DataTable CreateDataTable(IEnumerable<Dictionary<string, List<object>>> dataDictionaries, string columnsToPersist = "", int numberOfRowsToAdd = -1, string keyColumnName = "")
        {
            if (dataDictionaries == null) throw new ArgumentNullException("dataDictionaries");

            var dataTable = new DataTable();
            dataTable.TableName = "";
            if (DebugTools.IsDeveloperPC())
            {
                _log.InfoFormat("DataTableFactory.CreateDataTable({0})", dataTable.TableName);
            }

            // This changes the caller's dictionaries, and it must run before columns are taken
            // from the first one.
            RemoveEmptyColumnFromDictionaries(dataTable.TableName, dataDictionaries, columnsToPersist, keyColumnName);

            if (dataDictionaries.Any())
            {
                var firstDictionary = dataDictionaries.First();
                AddColumns(firstDictionary, dataTable);

                // Only column counts are compared, not names; a mismatch aborts with
                // OperationCanceledException.
                if (dataDictionaries.Any(dataDictionary => dataDictionary.Count != firstDictionary.Count))
                    throw new OperationCanceledException("Anzahl der Spalten ist nicht gleich!!!");

                foreach (var dataDictionary in dataDictionaries)
                {
                    // The row limit applies to each dictionary separately: two dictionaries with a
                    // limit of 3 add up to 6 rows.
                    AddRows(dataDictionary, dataTable, numberOfRowsToAdd);
                }
            }

            // ToTable(true) keeps only distinct rows, so identical rows from different
            // dictionaries appear once.
            dataTable = dataTable.DefaultView.ToTable(true);
            return dataTable;
        }

        /// <summary>
        /// Columns come from the first row's RowData keys, and wherever TryGetRowData returns null
        /// the cell gets an empty string. An empty sequence returns an empty, unnamed table.
        /// </summary>
        public static DataTable CreateDataTable(IEnumerable<IValueRow> valueRows)
        {
            if (valueRows == null) throw new ArgumentNullException("valueRows");

            if (valueRows.Any())
            {
                var firstValueRow = valueRows.First();

                var dataDictionary = new Dictionary<string, List<Object>>();
                foreach (var rowDataField in firstValueRow.RowData)
                {
                    dataDictionary.Add(rowDataField.Key, new List<object>());
                }

                foreach (var columnName in dataDictionary.Keys)
                {
                    var column = dataDictionary[columnName];

                    foreach (var valueRow in valueRows)
                    {
                        var value = valueRow.TryGetRowData(columnName) ?? string.Empty;
                        column.Add(value);
                    }
                }

                var result = CreateDataTable(dataDictionary);
                result.TableName = firstValueRow.InternalNameOfValueList;
                return result;
            }

            return new DataTable();
        }
    }
}
