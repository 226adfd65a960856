/*
 * Carries the changed cell, together with its row and that row's table, to handlers of the cell
 * change events; row and table are null when the cell has no parent row.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class LineItemDataCellChangedEventArgs : EventArgs
    {
        public LineItemDataRow LineItemDataRow { get; set; }
        public LineItemDataCell LineItemDataCell { get; set; }
        public LineItemDataTable LineItemDataTable { get; set; }

        public LineItemDataCellChangedEventArgs(LineItemDataRow row, LineItemDataCell cell, LineItemDataTable table)
        {
            LineItemDataRow = row;
            LineItemDataCell = cell;
            LineItemDataTable = table;
        }
    }
}
