using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// The row commands that the line-item controls bind to their shortcuts, and the settings
    /// that their designers set.
    /// </summary>
    public partial class CompletionDataGridView
    {
        public bool IsInitialized => _isInitialized;

        /// <summary>
        /// Index of the column that is selected first when the grid gets the focus.
        /// </summary>
        public int FirstColumnToSelect { get; set; }

        /// <summary>
        /// When true, choosing a lookup entry leaves the current cell selected.
        /// </summary>
        public bool SkipSelectNextCellOnLookupEntry { get; set; }

        /// <summary>
        /// When true, each value change is validated at once.
        /// </summary>
        public bool ValueChangedValidationEnabled { get; set; }

        /// <summary>
        /// Removes the current row; the new-item row stays.
        /// </summary>
        public bool DeleteRow()
        {
            if (CurrentRow == null || CurrentRow.IsNewRow) return false;
            Rows.Remove(CurrentRow);
            NeedsValidation = true;
            return true;
        }

        /// <summary>
        /// Inserts an empty row above the current row, or at the end.
        /// </summary>
        public bool InsertRow()
        {
            var index = CurrentRow?.Index ?? Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);
            Rows.Insert(index, 1);
            NeedsValidation = true;
            return true;
        }

        /// <summary>
        /// Removes every row but the new-item row.
        /// </summary>
        public bool DeleteAllRows()
        {
            foreach (var row in Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList())
                Rows.Remove(row);
            NeedsValidation = true;
            return true;
        }
    }
}
