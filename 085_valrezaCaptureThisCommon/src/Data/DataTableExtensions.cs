/*
 * Adds DataTable helpers that copy the column collection into a typed List<DataColumn> and drop
 * columns whose values are all null, DBNull or whitespace.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.CaptureThis.Common.Data
{
    public static class DataTableExtensions
    {
        public static List<DataColumn> GetColumns(this DataTable dataTable)
        {
            return GetColumns(dataTable.Columns);
        }

        /// <summary>
        /// DataColumnCollection is non-generic, so the foreach casts each element; the returned
        /// list is new, but its items are the table's own column objects.
        /// </summary>
        public static List<DataColumn> GetColumns(this DataColumnCollection dataColumnCollection)
        {
            var columnList = new List<DataColumn>();
            foreach (DataColumn dataColumn in dataColumnCollection)
            {
                columnList.Add(dataColumn);
            }

            return columnList;
        }

        /// <summary>
        /// Entfernt Spalten aus der Datatable, die keine Werte enthalten
        /// </summary>
        public static void RemoveEmptyColumns(this DataTable dataTable)
        {
            // Columns are gathered first and removed afterwards, because removing from Columns
            // while enumerating it throws InvalidOperationException; a table with no rows has
            // every column removed.
            var columnList = new List<DataColumn>();
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                var isColumnEmpty = true;
                foreach (DataRow row in dataTable.Rows)
                {
                    // DBNull.Value converts to an empty string, so database nulls count as empty,
                    // just like whitespace.
                    var value = row[dataColumn]?.ToString() ?? "";
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        isColumnEmpty = false;
                        break;
                    }
                }

                if (isColumnEmpty)
                {
                    columnList.Add(dataColumn);
                }
            }

            foreach (var dataColumn in columnList)
            {
                dataTable.Columns.Remove(dataColumn.ColumnName);
            }
        }
    }
}
