/*
 * Event data raised when a lookup table is chosen for training: the table, field, table and row
 * ids, a screen position, optional prefilled search containers, the search switches and CreateNew.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;
using System.Drawing;

namespace valreza.Learning.Core.IServices.Completion
{
    public class OnLookupTableForTrainingChosenEventArgs : System.EventArgs 
	{
        private List<LookupFormSearchContainer> _lookupFormInitContainers;
        /// <summary>
        /// Starts true; the constructor never touches it, so only a later assignment turns it off.
        /// </summary>
        private bool _createNew = true;
        /// <summary>
        /// Defaults: searchContainers null, runSearch true and lookupRuleId -1; ForceSearch stays
        /// false unless set after construction.
        /// </summary>
        public OnLookupTableForTrainingChosenEventArgs(LookupTable table, int fieldId, int tableId, int rowId, System.Drawing.Point screenPosition, List<LookupFormSearchContainer> searchContainers = null, bool runSearch = true, int lookupRuleId = -1)
        {
            LookupTable = table;
            FieldId = fieldId;
            TableId = tableId;
            RowId = rowId;
            ScreenPosition = screenPosition;
            LookupFormSearchContainers = searchContainers;
            LookupRuleId = lookupRuleId;
            RunSearch = runSearch;
        }

        public LookupTable LookupTable { get; set; }
        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
        public Point ScreenPosition { get; set; }
        public List<LookupFormSearchContainer> LookupFormSearchContainers
        {
            get { return _lookupFormInitContainers; }
            set { _lookupFormInitContainers = value; }
        }
        public int LookupRuleId { get; set; }
        public bool RunSearch { get; set; }
        public bool ForceSearch { get; set; }
        public bool CreateNew
        {
            get { return _createNew; }
            set { _createNew = value; }
        }
    }
}
