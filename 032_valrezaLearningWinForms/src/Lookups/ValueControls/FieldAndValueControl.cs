/*
 * Extends the field selector with a text box. The value is stored as the field's internal name,
 * the separator and the typed text, and ShowValue splits it back.
 */
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// A field and a text for it; the value is "internal name=text".
    /// </summary>
    public class FieldAndValueControl : FieldSelectControl
    {
        /// <summary>
        /// Shared with FieldAndValueCheckControl, so both controls write and read the same format.
        /// </summary>
        public const char Separator = '=';
        private readonly TextBox _textBox = new TextBox { Name = "txtValue", Dock = DockStyle.Right, Width = 90 };

        public FieldAndValueControl()
        {
            Controls.Add(_textBox);
            _textBox.TextChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(GetValueText()));
        }

        protected override string GetValueText()
        {
            return base.GetValueText() + Separator + _textBox.Text;
        }

        protected override void ShowValue(string value)
        {
            // Splitting into at most two parts keeps any further separators in the text. For
            // example, "X=a=b" shows field X with the text "a=b".
            var parts = value.Split(new[] { Separator }, 2);
            SelectField(parts[0]);
            _textBox.Text = parts.Length > 1 ? parts[1] : string.Empty;
        }
    }
}
