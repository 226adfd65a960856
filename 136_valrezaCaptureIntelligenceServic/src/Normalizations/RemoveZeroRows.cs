/*
 * Deletes line item rows whose amount in the configured column parses to zero with German culture.
 * ColumnName must be set before Process is called. Matching rows are gathered first and removed
 * afterwards, so the row collection is not changed while it is being enumerated.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    public class RemoveZeroRows
    {
        CultureInfo info = new CultureInfo(1031);

        private string columnName;

        public string ColumnName { get => columnName; set => columnName = value; }

        public void Process(LineItemDataTable table, CiClassBaseService classBase)
        {
            var toRemove = new List<LineItemDataRow>();
            foreach (LineItemDataRow row in table.Rows)
            {
                if (row.LinkedDataCells.Any())
                {
                    if (row[columnName] != null && toRemove.Contains(row) == false)
                    {
                        var price = row[columnName].Text.ConvertAmount(info);

                        // The parse result is nullable, so text that is not an amount compares
                        // unequal to 0 and the row stays.
                        if (price == 0)
                        {
                            toRemove.Add(row);
                        }
                    }
                }
            }

            foreach (var item in toRemove)
            {
                table.Rows.Remove(item);
                // Each removed row records the current CI rule as the source of its deletion.
                item.DeletedSource = classBase.CiRule;
            }
        }
    }
}
