/*
 * Fills blank cells of a line-item table with the values of document fields. For each blank cell,
 * the field is chosen by the internal name configured on the cell's column. The field result is
 * fetched through IGetFieldResult, and its text, internal value, page, region and validity are
 * copied into the cell.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Programmability;
using valreza.AF.Common.Logging;
using System;

namespace valreza.Learning.Core.Services.Booking
{
    public class TableByFieldUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableByFieldUpdater));

        /// <summary>
        /// Ersetzt in Zeilen array. Wenn der Wert im Zeilen array leer ist wird ermittelt, ob zu dem InternalName des ParentColumns bereits ein Wert im Feld besteht,
        /// und dieser Wert wird in die Zelle übernommen.
        /// </summary>
        public void UpdateEmptyCellsByFieldValues(LineItemDataTable table, IGetFieldResult getFieldResult)
        {
            // Every cell of every row is visited; cells that already have text are never
            // overwritten.
            foreach (LineItemDataRow row in table.Rows)
            {
                foreach (LineItemDataCell cell in row)
                {
                    // Each cell has its own try block, so an exception in one cell is logged and
                    // the remaining cells are still processed.
                    try
                    {
                        if (string.IsNullOrWhiteSpace(cell.Text))
                        {
                            string internalNameOfField = cell.ParentColumn.InternalNameOfField;
                            // Columns without a linked field internal name are skipped.
                            if (!string.IsNullOrWhiteSpace(internalNameOfField))
                            {
                                // With a ProgrammabilityHelper as source, an unknown field still
                                // yields a freshly created result, so the cell receives that
                                // result's values.
                                var fieldResult = getFieldResult.GetFieldResult(internalNameOfField);
                                if (fieldResult != null)
                                {
                                    cell.Text = fieldResult.Text;
                                    cell.InternalValue = fieldResult.InternalValue;
                                    cell.Page = fieldResult.Page;
                                    cell.Region = fieldResult.Region;
                                    cell.Validity = fieldResult.Validity;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }
            }
        }
    }
}
