/*
 * Holds one lookup output value with its display text, the line-item table, row and lookup field
 * it targets, and flags for header or table output.
 */
using System;

namespace valreza.Learning.Core.Services.Lookups
{
    public class OutputmappingResult
    {
        public Guid RowIdInLineItemDataTable { get; set; }

        /// <summary>
        /// Obsolete makes the compiler warn at each use, pointing callers to the Guid row id.
        /// </summary>
        [Obsolete(message: "use RowIdInLineItemDataTable")]
        public int RowIndexInLineItemDataTable { get; set; }
        public int LookupFieldId { get; set; }
        public int LineItemTableId { get; set; }
        public string Value { get; set; }
        public string DisplayText { get; set; }
        public bool IsOnlyHeaderFieldOutput { get; set; }
        public bool IsHeaderFieldOutput { get; set; }
        public bool IsTableFieldOutput { get; set; }

        public override string ToString()
        {
            return $"LineItemTableId: {LineItemTableId}, RowIdInLineItemDataTable: {RowIdInLineItemDataTable}, LookupFieldId: {LookupFieldId}, Value: {Value}";
        }

    }
}
