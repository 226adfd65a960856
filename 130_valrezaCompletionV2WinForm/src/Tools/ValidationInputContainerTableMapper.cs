/*
 * Carries a line-item grid into a shared validation input and the results back again.
 * UiToValidation saves the grid and builds one input row per grid row with the same id. It fills
 * each input field from the grid cell whose column has the field's internal name. ValidationToUi
 * finds the table again by that name, matches rows by id, writes changed values and verdicts back
 * and has the grid redraw. Both methods work on the one container given to the constructor, so a
 * table must be put in before it can be read back.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Validation;

namespace valreza.CompletionV2.WinForm.Tools
{
    /// <summary>
    /// The line-item side of <see cref="ValidationInputContainerMapper"/>: a grid's table goes into
    /// the validation input as a table of the same internal name, one row a grid row (same id), and
    /// the verdicts come back onto the grid's cells.
    /// </summary>
    public class ValidationInputContainerTableMapper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationInputContainerTableMapper));
        private readonly ValidationInputContainer _validationInput;

        public ValidationInputContainerTableMapper(ValidationInputContainer validationInput)
        {
            _validationInput = validationInput;
        }

        /// <summary>
        /// Puts the grid's table into the validation input, in place of a table of that name.
        /// </summary>
        public void UiToValidation(ILineItemCompletionControl4Validation control)
        {
            var linkedTable = control.LinkedTable;
            var dataTable = control.Save();
            // Without a linked table or saved data, the validation input is left as it was.
            if (linkedTable == null || dataTable == null) return;

            var inputTable = new ValidationInputTable(linkedTable.InternalName) { RecognitionSource = dataTable.RecognitionSource };
            foreach (var dataRow in dataTable.Rows)
            {
                var inputRow = new ValidationInputRow(dataRow.Id);
                // The input row brings its own set of fields; only those with a matching grid
                // column get a value.
                foreach (var inputField in inputRow.GetCells())
                {
                    var cell = GetCell(linkedTable, dataRow, inputField.Name);
                    if (cell == null) continue;
                    inputField.BeginInitialisation();
                    // A failure is logged for its field alone, and EndInitialisation still runs,
                    // so one bad cell does not drop the row.
                    try
                    {
                        // The cell's internal value wins over its display text when it has one.
                        inputField.Value = cell.InternalValue ?? cell.Text;
                        inputField.IsUserInput = cell.Validity != null && cell.Validity.IsUser();
                        if (!inputField.IsEmpty) inputField.RecognitionSource = dataRow.RecognitionSource;
                        // Resetting here keeps the values just copied from the grid from counting
                        // as changes when ValidationToUi later checks ValueChanged.
                        inputField.ResetChangedProperties();
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                    inputField.EndInitialisation();
                }
                inputTable.Rows.Add(inputRow);
            }

            // Removing first keeps a single table per name; the new table goes to the end of the
            // list.
            _validationInput.LineItemTables.RemoveAll(t => t.Name == inputTable.Name);
            _validationInput.LineItemTables.Add(inputTable);
        }

        /// <summary>
        /// Writes the verdicts (and values the validation changed) of the validated table back into
        /// the grid's cells and redraws its rows.
        /// </summary>
        public void ValidationToUi(ILineItemCompletionControl4Validation control)
        {
            var linkedTable = control.LinkedTable;
            var dataTable = control.LineItemTable;
            if (linkedTable == null || dataTable == null) return;

            var inputTable = _validationInput.GetLineItemTable(linkedTable.InternalName);
            // When there is no table of that name, the result is the Empty sentinel and nothing is
            // written back.
            if (inputTable == ValidationInputTable.Empty) return;

            foreach (var inputRow in inputTable.Rows)
            {
                var dataRow = dataTable.Rows.FirstOrDefault(r => r.Id == inputRow.RowId);
                // Input rows whose id is no longer in the grid are skipped; grid rows without an
                // input row stay untouched.
                if (dataRow == null) continue;
                foreach (var inputField in inputRow.GetCells())
                {
                    var cell = GetCell(linkedTable, dataRow, inputField.Name);
                    if (cell == null) continue;
                    if (inputField.ValueChanged)
                    {
                        cell.InternalValue = inputField.Value;
                        // Convert.ToString turns a null value into an empty text.
                        cell.Text = Convert.ToString(inputField.Value);
                    }
                    // A null verdict keeps the cell's current validity.
                    if (inputField.Validity != null) cell.Validity = inputField.Validity;
                }
            }

            // The rows are redrawn once, after every cell has been written.
            control.ModelToRows(true);
        }

        private static LineItemDataCell GetCell(LineItemTable linkedTable, LineItemDataRow dataRow, string internalName)
        {
            var column = linkedTable.GetColumnByInternalName(internalName);
            if (column == null) return null;
            // A cell matches either by the column's id or by its field's internal name compared
            // case-insensitively; with no such column, the field is skipped.
            return dataRow.LinkedDataCells.FirstOrDefault(c => c.FieldId == column.Id ||
                string.Equals(c.InternalNameOfField, internalName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
