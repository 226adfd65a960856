/*
 * A modal dialog that puts the caller's setting objects themselves into a checked list, with no
 * copies, and pre-ticks each one from Selected. displayMember names the property the list shows.
 * OK copies the ticks back onto those same objects, so the caller's settings collection changes in
 * place.
 */
using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Completion;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Picks the address columns that the address data display of a field shows: one check box a
    /// column, labelled by the given member of its setting. OK writes the ticks back into the
    /// settings; Cancel leaves them as they were.
    /// </summary>
    public class AddressDataDisplayControlColumnSelector : Form
    {
        private readonly AddressDataDisplayColumnSettings _settings;
        private CheckedListBox checkedListBoxColumns;
        private Button btnOk;
        private Button btnCancel;

        public AddressDataDisplayControlColumnSelector(AddressDataDisplayColumnSettings settings, string displayMember, string caption)
        {
            _settings = settings;
            InitializeComponent();
            Text = caption;
            // Set before the items are added, so each entry is labelled by the named member
            // instead of its ToString.
            checkedListBoxColumns.DisplayMember = displayMember;
            foreach (var setting in settings)
                checkedListBoxColumns.Items.Add(setting, setting.Selected);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Writes back by index over the list's own items, so the order and identity of the
            // added objects are what count, not the order of the settings collection.
            for (var i = 0; i < checkedListBoxColumns.Items.Count; i++)
                ((AddressDataDisplayColumnSetting)checkedListBoxColumns.Items[i]).Selected = checkedListBoxColumns.GetItemChecked(i);
            // The OK button has no DialogResult of its own, so this assignment is what closes the
            // modal dialog; Cancel closes through its button's DialogResult without touching any
            // setting.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            checkedListBoxColumns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "checkedListBoxColumns" };
            btnOk = new Button { Text = "OK", Name = "btnOk", Dock = DockStyle.Right };
            btnCancel = new Button { Text = "Abbrechen", Name = "btnCancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            btnOk.Click += btnOk_Click;
            buttonPanel.Controls.Add(btnOk);
            buttonPanel.Controls.Add(btnCancel);
            Controls.Add(checkedListBoxColumns);
            Controls.Add(buttonPanel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(260, 320);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
