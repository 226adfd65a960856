/*
 * Event data for changes to a line-item table. It carries the affected row, cell and table, a
 * separately passed deleted row, and the grid as an untyped object. The constructor stores each
 * argument as given, and every property stays settable afterwards.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class LineItemDataTableChangedEventArgs : System.EventArgs
    {
        public LineItemDataTableChangedEventArgs(LineItemDataRow row, LineItemDataCell cell, LineItemDataTable table, LineItemDataRow deletedRow, object grid)
        {
            LineItemDataRow = row;
            LineItemDataCell = cell;
            LineItemDataTable = table;
            DeletedRow = deletedRow;
            Grid = grid;
        }

        public LineItemDataRow LineItemDataRow { get; set; }
        public LineItemDataCell LineItemDataCell { get; set; }
        public LineItemDataTable LineItemDataTable { get; set; }

        public LineItemDataRow DeletedRow { get; set; }
        public object Grid { get; set; }
    }
}
