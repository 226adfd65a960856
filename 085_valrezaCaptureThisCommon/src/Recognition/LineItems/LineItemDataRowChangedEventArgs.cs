/*
 * Carries the row, cell and table involved in a line-item row change as event data. The
 * constructor stores each argument as given, and the setters allow any of them to be replaced
 * later.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class LineItemDataRowChangedEventArgs : EventArgs
    {
        public LineItemDataRow    LineItemDataRow { get; set; }
        public LineItemDataCell   LineItemDataCell { get; set; }
        public LineItemDataTable  LineItemDataTable { get; set; }

        public LineItemDataRowChangedEventArgs(LineItemDataRow row, LineItemDataCell cell, LineItemDataTable table)
        {
            this.LineItemDataRow    = row;
            this.LineItemDataCell   = cell;
            this.LineItemDataTable  = table;
        }
	}
}
