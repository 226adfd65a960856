using System.Collections.Generic;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// Context-menu entry for one lookup table: carries what the lookup completion service needs to
    /// open the table for lookup training when the entry is clicked.
    /// </summary>
    public class LookupTableMenuItem : ToolStripMenuItem
    {
        public LookupTableMenuItem(LookupTable lookupTable, int fieldId, int rowId, int tableId, string text,
            int lookupRuleId, List<LookupFormSearchContainer> searchContainers, bool runSearch)
            : base(text)
        {
            LookupTable = lookupTable;
            FieldId = fieldId;
            RowId = rowId;
            TableId = tableId;
            LookupRuleId = lookupRuleId;
            SearchContainers = searchContainers;
            RunSearch = runSearch;
        }

        public LookupTable LookupTable { get; }
        public int FieldId { get; }
        public int RowId { get; }
        public int TableId { get; }
        public int LookupRuleId { get; }
        public List<LookupFormSearchContainer> SearchContainers { get; }
        public bool RunSearch { get; }
    }
}
