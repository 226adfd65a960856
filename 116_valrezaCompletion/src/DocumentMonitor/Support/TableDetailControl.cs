/*
 * Shows a LineItemDataTable in a read-only grid below a label that carries the table's name.
 * Setting Table rebuilds the grid from nothing: one grid column for each table column, and one
 * grid row for each table row.
 */
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Completion.DocumentMonitor.Support
{
    /// <summary>
    /// The rows of one line-item table of a document in the document details: a read-only grid
    /// with a column for each table column, under the table's name.
    /// </summary>
    public class TableDetailControl : UserControl
    {
        private readonly Label lblTableName = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly DataGridView dgRows = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private LineItemDataTable _table;

        public TableDetailControl()
        {
            // The grid is added before the label. Docking lays out later-added controls first, so
            // the top-docked label takes its strip and the filling grid takes what remains.
            Controls.Add(dgRows);
            Controls.Add(lblTableName);
        }

        public LineItemDataTable Table
        {
            get => _table;
            set
            {
                _table = value;
                lblTableName.Text = value?.TableName ?? string.Empty;
                // Rows and columns are cleared even when the new value is null, so assigning null
                // leaves an empty grid under a blank name.
                dgRows.Rows.Clear();
                dgRows.Columns.Clear();
                if (value == null) return;
                foreach (LineItemDataColumn column in value.Columns)
                    dgRows.Columns.Add(column.ColumnName, column.ColumnName);
                foreach (LineItemDataRow row in value.Rows)
                {
                    // Rows.Add() returns the index of a new empty row, which is then filled cell
                    // by cell. Grid columns are named after the table columns, so cells are found
                    // by the same name. A missing row value gives a null cell.
                    var index = dgRows.Rows.Add();
                    foreach (LineItemDataColumn column in value.Columns)
                        dgRows.Rows[index].Cells[column.ColumnName].Value = row[column.ColumnName]?.Text;
                }
            }
        }
    }
}
