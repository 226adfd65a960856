/*
 * Appends to a configured value-list row any columns that exist in the source DataRow's table but
 * are neither configured nor already in the row's column-value pairs. Names are compared in lower
 * case, and each such column's value is read from the row and appended to both the name list and
 * the data list. The widened arrays are written back to the adapter list and the adapter only when
 * both lists end up the same length; otherwise the mismatch is logged with a name=value dump.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using valreza.ImportExport.Import.ValueListHelper;

namespace valreza.ImportExport.Import
{
    public class AutoFillColumns
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(AutoFillColumns));
        private static string lastColumnCountBeforeLog = "";
        /// <summary>
        /// Holds the last mismatch message written and is shared by all instances, so an identical
        /// message repeated back to back is logged only once.
        /// </summary>
        private static string lastColumnCountAfterLog = "";
        #endregion

        #region Public Methods
        /// <summary>
        /// After a successful call the list's ColumnNames include the added names, so a later call
        /// with the same list skips those columns.
        /// </summary>
        public void AutoFillColumnsFromSource(DataRow dataRow, ValueListRowAdapterList valueListRowAdapterList, ValueListRowAdapter valueListRowAdapter, ValueListDescription valueListDescription = null, bool printDetails = false)
        {


            DataTable dataTable = dataRow.Table;
            var valueListName = dataTable.TableName;

            // Lower-cased so the checks against configured names and pair keys ignore case; added
            // names are stored in this lower-case form.
            var columnNamesFromSQL = dataTable.Columns.Cast<DataColumn>()
                .Select(x => x.ColumnName.ToLower()).ToList();

            var columnNamesFromConfiguration = new List<string>();
            if (valueListRowAdapterList.ColumnNames != null)
                columnNamesFromConfiguration.AddRange(valueListRowAdapterList.ColumnNames.Select(x => x.ToLower()));

            // Works on a copy, so the adapter's Data stays unchanged if the lengths turn out not
            // to match.
            var columnDataFromValuesList = new List<object>();
            columnDataFromValuesList.AddRange(valueListRowAdapter.Data);

            bool needChange = false;
            bool anyAdded = false;
            foreach (var columnNameFromSQL in columnNamesFromSQL)
            {
                if (columnNamesFromConfiguration.Contains(columnNameFromSQL))
                    continue;

                // Rebuilt for every column, so keys set by earlier iterations of this loop are
                // included.
                var columnsFromValueList = valueListRowAdapter.ColumnValuePairs.Keys.Select(x => x.ToLower()).ToArray();
                if (columnsFromValueList.Contains(columnNameFromSQL))
                    continue;

                // Configured columns are logged at most once per call, just before the first added
                // column.
                if (!anyAdded)
                {
                    if (printDetails)
                    {
                        _log.InfoFormat("Configured Columns: {0}", string.Join(";", columnNamesFromConfiguration));
                    }
                    anyAdded = true;
                }
                var columnValueFromColumns = GenericDataRowReader.GetValueFromRow<object>(dataRow, columnNameFromSQL);
                if (printDetails)
                {
                    _log.InfoFormat("Additional Column from Source: {0} with Value: {1} and Type: {2}", columnNameFromSQL, columnValueFromColumns, columnValueFromColumns?.GetType());
                }
                columnNamesFromConfiguration.Add(columnNameFromSQL);
                columnDataFromValuesList.Add(columnValueFromColumns);
                // The pair is set before the length check, so it stays in place even when the
                // arrays are not written back.
                valueListRowAdapter.ColumnValuePairs[columnNameFromSQL] = columnValueFromColumns;
                needChange = true;
            }

            if (needChange)
            {
                // Each addition grows both lists by one, so they differ only if ColumnNames and
                // Data already differed in length; for example, 3 names and 4 values plus 2 added
                // columns gives 5 against 6.
                if (columnDataFromValuesList.Count != columnNamesFromConfiguration.Count)
                {
                    var failedValueListAfter = string.Format("Table:{0} ColumnNames:{1} <> ColumnData: {2} after changes", valueListName, columnNamesFromConfiguration.Count(), columnDataFromValuesList.Count());
                    if (lastColumnCountAfterLog != failedValueListAfter)
                    {
                        _log.ErrorFormatOrConsole(failedValueListAfter);
                        var sb2 = new StringBuilder();
                        // Walks to the longer list's length and puts a placeholder wherever the
                        // shorter list has no entry.
                        int maxCount = Math.Max(columnNamesFromConfiguration.Count, columnDataFromValuesList.Count);
                        sb2.AppendLine(string.Format("Columns:{0}|Data:{1}", columnNamesFromConfiguration.Count, columnDataFromValuesList.Count));
                        for (int i = 0; i < maxCount; i++)
                        {
                            string columnName2 = columnNamesFromConfiguration.Count > i ? columnNamesFromConfiguration[i] : "(ColumnName missing)";
                            object columnValue2 = columnDataFromValuesList.Count > i ? columnDataFromValuesList[i] : "(ColumnValue missing!)";
                            sb2.AppendLine(string.Format("{0}={1}", columnName2, columnValue2));
                        }
                        string failedColumns = sb2.ToString();
                        _log.ErrorFormatOrConsole(failedColumns);
                        lastColumnCountAfterLog = failedValueListAfter;
                    }

                }
                else
                {
                    valueListRowAdapterList.ColumnNames = columnNamesFromConfiguration.ToArray();
                    valueListRowAdapter.Data = columnDataFromValuesList.ToArray();
                    // Set only on the matching path, together with the widened arrays.
                    valueListRowAdapterList.IgnoreValue = true;
                }
            }
        }
        #endregion
    }
}
