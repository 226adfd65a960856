using System.Data;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition
{
    /// <summary>
    /// Line-item tables of a result set as System.Data tables, for the export of the line items.
    /// </summary>
    public static class LineItemDataTableExtensions
    {
        /// <summary>
        /// One string column per line-item column (by name) and one row per line-item row with the texts of its
        /// cells; a cell of a column that the table does not list is left out.
        /// </summary>
        public static DataTable ToDataTable(this LineItemDataTable table)
        {
            var dataTable = new DataTable(table.TableName);
            foreach (LineItemDataColumn column in table.Columns)
            {
                if (!dataTable.Columns.Contains(column.ColumnName))
                    dataTable.Columns.Add(column.ColumnName, typeof(string));
            }
            foreach (LineItemDataRow row in table.Rows)
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (LineItemDataCell cell in row.LinkedDataCells)
                {
                    if (cell.ColumnName != null && dataTable.Columns.Contains(cell.ColumnName))
                        dataRow[cell.ColumnName] = cell.Text;
                }
                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }
    }
}
