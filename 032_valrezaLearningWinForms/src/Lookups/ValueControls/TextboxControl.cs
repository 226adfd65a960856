/*
 * Fills the control with one text box and raises its full text as the value on every change.
 */
using System.Windows.Forms;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// A single-line text input.
    /// </summary>
    public class TextboxControl : ValueControlBase
    {
        private readonly TextBox _textBox = new TextBox { Name = "txtValue", Dock = DockStyle.Fill };

        public TextboxControl()
        {
            Controls.Add(_textBox);
            _textBox.TextChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(_textBox.Text));
        }

        protected override Control InputControl => _textBox;
    }
}
