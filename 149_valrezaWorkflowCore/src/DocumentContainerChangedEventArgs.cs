using System;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Event data for a change in a document container; any member not involved in the change may
    /// be null, so handlers must check what they use.
    /// </summary>
    public class DocumentContainerChangedEventArgs : EventArgs
    {
        // This class can be extended to my_additional info to the ChangedEvents

        // Data about the input field or the grid 
        public DocumentField DocumentField { get; set; }
        public LineItemDataRow LineItemDataRow { get; set; }
        public LineItemDataCell LineItemDataCell { get; set; }
        public LineItemDataTable LineItemDataTable { get; set; }
        public LineItemDataRow DeletedRow { get; set; }

        // Information about the source of the event e.g. mouse
        public object Grid { get; set; }


        /// <summary>
        /// Arguments are stored as given with no null checks, so the caller decides which of field,
        /// row, cell, table or deleted row describe the change.
        /// </summary>
        public DocumentContainerChangedEventArgs(DocumentField field, LineItemDataRow row, LineItemDataCell cell, LineItemDataTable table, LineItemDataRow deletedRow, object grid)
        {
            DocumentField = field;
            LineItemDataRow = row;
            LineItemDataCell = cell;
            LineItemDataTable = table;
            DeletedRow = deletedRow;
            Grid = grid;
        }
    }

}
