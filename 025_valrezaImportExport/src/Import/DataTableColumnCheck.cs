/*
 * Checks that a DataTable has every required column by comparing names case-insensitively after
 * ReplaceUmlaut is applied to both sides, and throws an OperationCanceledException that lists
 * every missing name as the caller spelled it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.ImportExport.Import
{
    public static class DataTableColumnCheck
    {
        public static void CheckForRequiredColumns(DataTable dataTable, params string[] requiredColumns)
        {
            // A null table passes without any check.
            if (dataTable == null) return;

            var existingColumnNames = new List<DataColumn>();
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                existingColumnNames.Add(dataColumn);
            }

            var missingColumns = new List<string>();
            foreach (var requiredColumn in requiredColumns)
            {
                var normalizedRequiredColumn = requiredColumn.ReplaceUmlaut();
                var matchExists = existingColumnNames.Any(x => string.Equals(x.ColumnName.ReplaceUmlaut(), normalizedRequiredColumn, StringComparison.InvariantCultureIgnoreCase));

                if (!matchExists) { missingColumns.Add(requiredColumn); }
            }

            if (missingColumns.Any())
            {
                var message = "In " + dataTable.TableName + " are Columns missing: " + string.Join(",", missingColumns);
                // All missing names go into one message, for example "In Adressen are Columns
                // missing: PLZ,Ort".
                throw new OperationCanceledException(message);
            }
        }
    }
}
