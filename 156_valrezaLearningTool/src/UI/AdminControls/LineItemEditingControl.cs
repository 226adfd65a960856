/*
 * Builds one tab control with two pages, each holding a single child control filled to its page,
 * and forwards the working object to both children in Initialize. The two children share no state
 * here; they only receive the same working object.
 */
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// The admin tab "Tabellen": the line item tables (<see cref="TablesControl"/>) and the cell
    /// types of their columns (<see cref="LineItemTypesControl"/>), each on its own page.
    /// </summary>
    public class LineItemEditingControl : ControlBase
    {
        private readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly TabPage tabTables = new TabPage("Tabellen");
        private readonly TabPage tabLineItemTypes = new TabPage("Zelltypen");
        private readonly TablesControl tablesControl = new TablesControl { Dock = DockStyle.Fill };
        private readonly LineItemTypesControl lineItemTypesControl = new LineItemTypesControl { Dock = DockStyle.Fill };

        public LineItemEditingControl()
        {
            tabTables.Controls.Add(tablesControl);
            tabLineItemTypes.Controls.Add(lineItemTypesControl);
            // The tables page is added first, so it is the first tab and the one a TabControl
            // selects by default.
            tabControl.TabPages.Add(tabTables);
            tabControl.TabPages.Add(tabLineItemTypes);
            Controls.Add(tabControl);
        }

        public void Initialize(WorkingObject workingObject)
        {
            // Tables are initialized before cell types.
            tablesControl.Initialize(workingObject);
            lineItemTypesControl.Initialize(workingObject);
        }
    }
}
