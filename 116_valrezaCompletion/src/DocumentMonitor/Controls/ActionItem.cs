/*
 * Menu entry that holds a DropDownAction and labels itself with that action's text.
 */
using System.Windows.Forms;

namespace valreza.Completion.DocumentMonitor.Controls
{
    internal class ActionItem : ToolStripMenuItem
    {
        private DropDownAction _action;

        public DropDownAction Action
        {
            get
            {
                return _action;
            }
            set
            { 
                _action = value;
                // The text is copied once here, so later edits to the action's Text leave the
                // label unchanged.
                Text = value.Text;
            }
        }
    }
}
