/*
 * Extends the field selector with a check box. The stored value joins the chosen field's internal
 * name and the check state with FieldAndValueControl's separator, and ShowValue splits a stored
 * value back into both parts.
 */
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// A field and whether it is set; the value is "internal name=True" or "internal name=False".
    /// </summary>
    public class FieldAndValueCheckControl : FieldSelectControl
    {
        private readonly CheckBox _checkBox = new CheckBox { Name = "chkValue", Dock = DockStyle.Right, Width = 24 };

        public FieldAndValueCheckControl()
        {
            Controls.Add(_checkBox);
            // Any toggle raises the combined text. For a field with internal name X, a ticked box
            // gives "X=True".
            _checkBox.CheckedChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(GetValueText()));
        }

        protected override string GetValueText()
        {
            return base.GetValueText() + FieldAndValueControl.Separator + _checkBox.Checked;
        }

        protected override void ShowValue(string value)
        {
            var parts = value.Split(new[] { FieldAndValueControl.Separator }, 2);
            SelectField(parts[0]);
            // Only a second part that parses as true ticks the box. A missing or unparsable part
            // clears it.
            _checkBox.Checked = parts.Length > 1 && bool.TryParse(parts[1], out var isChecked) && isChecked;
        }
    }
}
