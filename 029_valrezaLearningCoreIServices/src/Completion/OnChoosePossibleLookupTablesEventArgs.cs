/*
 * Event data offering lookup tables to choose from for a field, split into recommended and other
 * tables, along with the field, table and row ids it concerns.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.IServices.Completion
{
    public class OnChoosePossibleLookupTablesEventArgs : System.EventArgs 
	{
        /// <summary>
        /// The lists are stored by reference, so changes a handler makes to them are visible to
        /// anyone holding the same lists.
        /// </summary>
        public OnChoosePossibleLookupTablesEventArgs(List<LookupTable> recommended, List<LookupTable> otherTables, int fieldId, int tableId, int rowId)
        {
            RecommendedTables = recommended;
            OtherTables = otherTables;
            FieldId = fieldId;
            TableId = tableId;
            RowId = rowId;
        }

        public List<LookupTable> RecommendedTables { get; set; }
        public List<LookupTable> OtherTables { get; set; }
        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
    }
}
