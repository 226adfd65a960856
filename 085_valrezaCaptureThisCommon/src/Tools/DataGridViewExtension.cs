using System;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Tools
{
    public static class DataGridViewExtension
    {
        /// <summary>
        /// Sucht ab der Zelle nach der aktuellen den Text (ohne Groß-/Kleinschreibung) und wählt den ersten Treffer; am Ende geht es oben weiter.
        /// </summary>
        public static bool SearchAndSelectCell(this DataGridView grid, string searchText)
        {
            int columns = grid.ColumnCount, count = grid.RowCount * columns;
            int start = grid.CurrentCell == null ? 0 : grid.CurrentCell.RowIndex * columns + grid.CurrentCell.ColumnIndex + 1;
            for (int i = 0; i < count; i++)
            {
                var cell = grid[(start + i) % count % columns, (start + i) % count / columns];
                var text = Convert.ToString(cell.FormattedValue);
                if (cell.Visible && text.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    grid.CurrentCell = cell;
                    return true;
                }
            }
            return false;
        }
    }
}
