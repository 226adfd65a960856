using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// The line-item tables recognized on the pages of one classified invoice (null: all invoices as one),
    /// stored as a list under the result set variable "InvoiceLineItems".
    /// </summary>
    [Serializable]
    public class InvoiceDataTableContainer
    {
        public Invoice Invoice { get; set; }
        public List<LineItemDataTable> LineItemDataTables { get; set; } = new List<LineItemDataTable>();
        public LineItemDataTable FinalTable { get; set; }
    }
}
