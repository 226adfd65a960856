/*
 * Shows the given objects in a checked list box that fills the dialog above a bottom strip holding
 * OK and Cancel. The caller sets Items before showing the dialog and reads GetCheckedItems after
 * it closes. The buttons' DialogResult values close the form, and AcceptButton and CancelButton
 * bind them to Enter and Esc.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls
{
    /// <summary>
    /// Lets the user check some of the given items (e.g. value lists); OK closes with
    /// DialogResult.OK, GetCheckedItems returns the checked ones in list order.
    /// </summary>
    public class ChooseItemForm : Form
    {
        private readonly CheckedListBox _lstItems = new CheckedListBox { Name = "lstItems", Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly Button _btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
        private readonly Button _btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };

        public ChooseItemForm()
        {
            Text = "Auswahl";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(420, 480);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(_btnOk);
            buttons.Controls.Add(_btnCancel);
            // The fill list is added before the bottom panel. Docking handles the last-added
            // control first, so the button strip takes the bottom 32 pixels and the list fills
            // what is left.
            Controls.Add(_lstItems);
            Controls.Add(buttons);
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
        }

        public List<object> Items
        {
            // Returns a new list each call, so changing it does not change the box; assign Items
            // again to replace the contents.
            get { return _lstItems.Items.Cast<object>().ToList(); }
            set
            {
                _lstItems.Items.Clear();
                // A null value leaves the box empty after the Clear, and any earlier check marks
                // are lost.
                if (value != null)
                    _lstItems.Items.AddRange(value.ToArray());
            }
        }

        public List<object> GetCheckedItems()
        {
            return _lstItems.CheckedItems.Cast<object>().ToList();
        }
    }
}
