using System.Collections.Generic;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// The items selected on a DesignerCanvas, in the order they were selected.
    /// </summary>
    public class SelectionService
    {
        public List<DesignerItem> CurrentSelection { get; } = new List<DesignerItem>();

        public void AddToSelection(DesignerItem item)
        {
            if (!CurrentSelection.Contains(item))
                CurrentSelection.Add(item);
        }

        public void ClearSelection()
        {
            CurrentSelection.Clear();
        }
    }
}
