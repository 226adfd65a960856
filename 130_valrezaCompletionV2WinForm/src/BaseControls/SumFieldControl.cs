/*
 * A two-part control: a fixed-width caption label on the left and a text box that fills the rest.
 * Caption and ReadOnly pass straight through to those children. SetText stores the given validity
 * and shows the value as text, but nothing here changes the display according to that validity.
 */
using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// Shows a sum with its caption (ISumFieldControl), e.g. the wage distribution of a line-item
    /// grid.
    /// </summary>
    public class SumFieldControl : UserControl, ISumFieldControl
    {
        private readonly Label _captionLabel = new Label { Dock = DockStyle.Left, Width = 70 };
        private readonly TextBox _valueTextBox = new TextBox { Dock = DockStyle.Fill };

        public SumFieldControl()
        {
            // The text box is added first on purpose: WinForms docks the controls added later
            // first, so the label takes its left strip and the text box fills what remains.
            Controls.Add(_valueTextBox);
            Controls.Add(_captionLabel);
        }

        public string RefName { get; set; }

        public string Caption
        {
            get { return _captionLabel.Text; }
            set { _captionLabel.Text = value; }
        }

        public bool ReadOnly
        {
            get { return _valueTextBox.ReadOnly; }
            set { _valueTextBox.ReadOnly = value; }
        }

        /// <summary>
        /// Only stored by SetText; nothing in this control reads it.
        /// </summary>
        public ValidityContainer Validity { get; private set; }

        public void SetText(object value, ValidityContainer validatedState)
        {
            Validity = validatedState;
            // Convert.ToString turns a null value into an empty string, so null clears the box.
            _valueTextBox.Text = Convert.ToString(value);
        }
    }
}
