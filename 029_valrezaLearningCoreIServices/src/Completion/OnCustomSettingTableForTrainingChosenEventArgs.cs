/*
 * Event data raised when a custom-setting table is picked for training: field, table and row ids,
 * a screen position, optional prefilled search containers and the search switches.
 */
using System.Collections.Generic;
using System.Drawing;

namespace valreza.Learning.Core.IServices.Completion
{
    public class OnCustomSettingTableForTrainingChosenEventArgs : System.EventArgs
    {
        /// <summary>
        /// Backs CustomSettingFormSearchContainers; the list passed in is kept by reference.
        /// </summary>
        private List<CustomSettingFormSearchContainer> _CustomSettingFormInitContainers;
        /// <summary>
        /// Defaults: no search containers (null), RunSearch true and rule id -1; ForceSearch is not
        /// a parameter and stays false unless set afterwards.
        /// </summary>
        public OnCustomSettingTableForTrainingChosenEventArgs(int fieldId, int tableId, int rowId, System.Drawing.Point screenPosition, List<CustomSettingFormSearchContainer> searchContainers = null, bool runSearch = true, int CustomSettingRuleId = -1)
        {
            FieldId = fieldId;
            TableId = tableId;
            RowId = rowId;
            ScreenPosition = screenPosition;
            CustomSettingFormSearchContainers = searchContainers;
            this.CustomSettingRuleId = CustomSettingRuleId;
            RunSearch = runSearch;
        }
        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int RowId { get; set; }
        public Point ScreenPosition { get; set; }
        public List<CustomSettingFormSearchContainer> CustomSettingFormSearchContainers
        {
            get { return _CustomSettingFormInitContainers; }
            set { _CustomSettingFormInitContainers = value; }
        }
        public int CustomSettingRuleId { get; set; }
        public bool RunSearch { get; set; }
        public bool ForceSearch { get; set; }
    }
}
