namespace valreza.Workflow.Admin.Overview
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using valreza.AF.Common.Logging;

    /// <summary>
    /// Extension methods for the DataGrid
    /// </summary>
    public static class DataGridExtentions
    {
        /// <summary>
        /// Gets the cel in the given grid, row and column index
        /// </summary>
        /// <param name="grid">the grid to locate</param>
        /// <param name="row">the row</param>
        /// <param name="column">the column</param>
        /// <returns>the cel</returns>
        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                // Cells only exist after the row's template is applied, so the presenter can be
                // missing.
                var dataGridCellsPresenter = UIFindHelpers.GetVisualChild<DataGridCellsPresenter>(row);

                if (dataGridCellsPresenter == null)
                {
                    // Scrolling both the row and the column into view forces the presenter and
                    // cell to be generated.
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    dataGridCellsPresenter = UIFindHelpers.GetVisualChild<DataGridCellsPresenter>(row);
                }

                // This throws if the presenter is still null after scrolling, and the cell is null
                // if that column is virtualized.
                var cell =
                    (DataGridCell)dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(column);
                return cell;
            }

            return null;
        }

        /// <summary>
        /// Gets the cell from the given grid row and column index
        /// </summary>
        /// <param name="grid">the grid</param>
        /// <param name="row">the row</param>
        /// <param name="column">the column</param>
        /// <returns>the cell</returns>
        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            DataGridRow rowContainer = grid.GetRow(row);
            return grid.GetCell(rowContainer, column);
        }

        /// <summary>
        /// Gets the row from a DataGrid via the index. <u>INSTRUCTIONS: PLACE CODE *AFTER* DATAGRID ITEMSSOURCE OR IT WONT WORK</u>
        /// </summary>
        /// <param name="grid">DataGrid to get the row from</param>
        /// <param name="index">Index of the row to return</param>
        /// <returns>The DataGridRow at the index</returns>
        public static DataGridRow GetRow(this DataGrid grid, int index)
        {
            // Returns null while the grid has no containers yet, which is why this must run after
            // ItemsSource is set.
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // May be virtualized, bring into view and try again.
                grid.UpdateLayout();
                // grid.Items[index] throws when the index is out of range, for example -1 from
                // IndexOf.
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }

            return row;
        }

        /// <summary>
        /// Gets the selected rpw
        /// </summary>
        /// <param name="grid">the grid</param>
        /// <returns>the row</returns>
        public static DataGridRow GetSelectedRow(this DataGrid grid)
        {
            // Returns null when nothing is selected or the selected row is virtualized.
            return (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem);
        }
    }
}
