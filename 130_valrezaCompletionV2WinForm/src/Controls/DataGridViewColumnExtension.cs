using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Display index of a grid column that is set only where the grid has that slot.
    /// </summary>
    public static class DataGridViewColumnExtension
    {
        public static bool TrySetDisplayIndex(this DataGridViewColumn column, int displayIndex)
        {
            if (column.DataGridView == null || displayIndex < 0 || displayIndex >= column.DataGridView.Columns.Count)
                return false;
            column.DisplayIndex = displayIndex;
            return true;
        }
    }
}
