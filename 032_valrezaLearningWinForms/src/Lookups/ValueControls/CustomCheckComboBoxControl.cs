/*
 * A fixed drop-down list holding the two Boolean strings. A pick raises ValueChanged with that
 * text, and ShowValue selects the item matching a stored value.
 */
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// The expected result of a custom check: true or false.
    /// </summary>
    public class CustomCheckComboBoxControl : ValueControlBase
    {
        private readonly ComboBox _comboBox = new ComboBox { Name = "cboCheckResult", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public CustomCheckComboBoxControl()
        {
            _comboBox.Items.AddRange(new object[] { bool.TrueString, bool.FalseString });
            Controls.Add(_comboBox);
            _comboBox.SelectedIndexChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(_comboBox.Text));
        }

        protected override Control InputControl => _comboBox;

        protected override void ShowValue(string value)
        {
            // FindStringExact ignores case, so "true" selects True. A value that matches neither
            // item gives -1, which clears the selection.
            var index = _comboBox.FindStringExact(value);
            _comboBox.SelectedIndex = index;
        }
    }
}
