/*
 * Wraps a multiline text box whose height follows its line count on each edit and raises the raw
 * text as the value. The constructor fixes the mode, profile id and field. The box is not docked,
 * so its width is set from outside through SetTextBoxWidth.
 */
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// A text input that grows with its lines; in multi-select mode (the list operators) each line
    /// is one value.
    /// </summary>
    public class MultiLineTextboxControl : ValueControlBase
    {
        private const int LineHeight = 15;
        private readonly TextBox _textBox = new TextBox { Name = "txtValue", Multiline = true, Location = new System.Drawing.Point(0, 0), Height = 20 };

        public MultiLineTextboxControl(bool useMultiSelectMode, int profileId, Field field)
        {
            UseMultiSelectMode = useMultiSelectMode;
            ProfileId = profileId;
            Field = field;
            Controls.Add(_textBox);
            _textBox.TextChanged += (sender, e) =>
            {
                FitHeight();
                OnValueChanged(new ValueChangedEventArgs(_textBox.Text));
            };
        }

        public bool UseMultiSelectMode { get; }

        protected override Control InputControl => _textBox;

        public void SetTextBoxWidth(int width)
        {
            _textBox.Width = width;
        }

        private void FitHeight()
        {
            var lines = System.Math.Max(1, _textBox.Lines.Length);
            // The height is 15 pixels per line plus 6, with at least one line. Three lines give
            // 51, and the control becomes 55.
            _textBox.Height = 6 + lines * LineHeight;
            Height = _textBox.Height + 4;
        }
    }
}
