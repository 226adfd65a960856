/*
 * Combines DataTables in two ways. UnionDataTables folds a list into one table: each step copies
 * the running result and appends the next table's rows, matching columns by name, and it fails if
 * a later table has a column the result lacks. MergeDataTablesWithDataAndColumns changes the first
 * table in place instead: it adds any missing columns, appends the rows and then accepts changes.
 * MergeTableWithDataset sends a table into a same-named table already in the DataSet through that
 * in-place merge, or else adds it to the DataSet as a new table.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class DataTableMerger : IDataTableMerger
    {
        public DataTable UnionDataTables(List<DataTable> dataTablesToUnion)
        {
            DataTable result = null;
            for (var i = 0; i < dataTablesToUnion.Count; i++)
            {
                var dataTableToMerge = dataTablesToUnion[i];
                // With exactly one table the caller gets that same instance back, not a copy; an
                // empty list skips the loop and returns null.
                if (dataTablesToUnion.Count == 1) return dataTableToMerge;
                if (result == null)
                {
                    // The first table is only referenced here; the pairwise union copies it, so no
                    // input table is changed, e.g. three tables give Copy(t0)+t1, then Copy of
                    // that plus t2.
                    result = dataTableToMerge;
                }
                else
                {
                    result = UnionDataTables(result, dataTableToMerge);
                }
            }
            return result;
        }

        private DataTable UnionDataTables(DataTable firstDataTable, DataTable secondDataTable)
        {
            // Copy takes schema and rows, so the union grows a new table and leaves firstDataTable
            // as it was.
            var result = firstDataTable.Copy();

            foreach (DataRow rowFromSecondTable in secondDataTable.Rows)
            {
                var newRow = result.NewRow();
                foreach (DataColumn secondColumn in secondDataTable.Columns)
                {
                    // Lookup is by name, so column order may differ; result columns absent from
                    // the second table stay unset in the new row.
                    var targetColumn = result.Columns[secondColumn.ColumnName];
                    if (targetColumn == null)
                    {
                        var msg = $"Can not find TargetColum: '{secondColumn.ColumnName}'";
                        // Throwing here abandons the partly filled copy; nothing is returned for
                        // the whole union.
                        throw new OperationCanceledException(msg);
                    }
                    var valueFromSecondCellRow = rowFromSecondTable[secondColumn];
                    newRow[targetColumn] = valueFromSecondCellRow;
                }
                result.Rows.Add(newRow);
            }

            return result;
        }

        /// <summary>
        /// Mutates firstDataTable; secondDataTable is only read.
        /// </summary>
        public void MergeDataTablesWithDataAndColumns(DataTable firstDataTable, DataTable secondDataTable)
        {
            if (firstDataTable == null)
            {
                throw new ArgumentNullException(nameof(firstDataTable));
            }

            if (secondDataTable == null)
            {
                return;
            }

            foreach (DataRow rowFromSecondTable in secondDataTable.Rows)
            {
                // Missing columns are added while walking rows, so if the second table has no rows
                // no columns are added either.
                foreach (DataColumn secondColumn in secondDataTable.Columns)
                {
                    var targetColumn = firstDataTable.Columns[secondColumn.ColumnName];
                    if (targetColumn == null)
                    {
                        // Only name and data type are carried over, not other column settings of
                        // the source column.
                        firstDataTable.Columns.Add(secondColumn.ColumnName, secondColumn.DataType);
                    }
                }

                var newRow = firstDataTable.NewRow();
                foreach (DataColumn secondColumn in secondDataTable.Columns)
                {
                    var targetColumn = firstDataTable.Columns[secondColumn.ColumnName];

                    var valueFromSecondCellRow = rowFromSecondTable[secondColumn];
                    newRow[targetColumn] = valueFromSecondCellRow;
                }
                firstDataTable.Rows.Add(newRow);
            }
            // Marks every row of firstDataTable as unchanged, including rows that were pending
            // before this call.
            firstDataTable.AcceptChanges();
        }

        public void MergeTableWithDataset(DataSet dataSet, DataTable dataTable)
        {
            if (dataTable == null)
            {
                return;
            }

            // An existing table of the same name receives the rows and columns; otherwise the
            // table object itself is added to the DataSet.
            if (dataSet.Tables.Contains(dataTable.TableName) && dataSet.Tables[dataTable.TableName] != null)
            {
                MergeDataTablesWithDataAndColumns(dataSet.Tables[dataTable.TableName], dataTable);
            }
            else
                dataSet.Tables.Add(dataTable);
        }
    }
}
