using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CompletionV2.WinForm.Base
{
    /// <summary>
    /// Base of the completion controls that show a line-item grid; it tracks how far the control
    /// has been set up and keeps the user's column widths per control name.
    /// </summary>
    public class CompletionGridControlBase : CompletionControlBase
    {
        private DataGridView _formattedGrid;

        public InitializationState InitializationState { get; protected set; }

        /// <summary>
        /// Sets the column widths stored under the control name.
        /// </summary>
        protected void FormatColumns(DataGridView grid, string controlName)
        {
            _formattedGrid = grid;
            var widths = TableColumnWidthCacheHelper.LoadColumnWidths(controlName);
            if (widths == null) return;
            foreach (DataGridViewColumn column in grid.Columns)
            {
                int width;
                if (widths.TryGetValue(column.Name, out width) && width > 0) column.Width = width;
            }
        }

        /// <summary>
        /// Stores the column widths of the grid last formatted under the control name.
        /// </summary>
        protected void SaveColumnWidths(string controlName)
        {
            if (_formattedGrid == null) return;
            TableColumnWidthCacheHelper.SaveColumnWidths(controlName,
                _formattedGrid.Columns.Cast<DataGridViewColumn>().ToDictionary(c => c.Name, c => c.Width));
        }

        protected void ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e, string controlName)
        {
            if (sender is DataGridView grid && grid == _formattedGrid) SaveColumnWidths(controlName);
        }
    }
}
