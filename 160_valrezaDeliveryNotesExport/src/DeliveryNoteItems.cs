/*
 * Holds the per-row values read from a delivery note line-item table, and a list type that
 * collects them before rows are merged by article number.
 */
using System.Collections.Generic;

namespace valreza.DeliveryNotesExport
{
    /// <summary>
    /// Collection of delivery note positions.
    /// </summary>
    public class DeliveryNoteItems : List<DeliveryNoteItem>
    {
    }

    public class DeliveryNoteItem
    {
        public string PositionNumber { get; set; }
        public string ArticleNo { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Whole units; stays 0 when the row's quantity text does not parse as a number.
        /// </summary>
        public int Quantity { get; set; }
        public string Edition { get; set; }
    }
}
