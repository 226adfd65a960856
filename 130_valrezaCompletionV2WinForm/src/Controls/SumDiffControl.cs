/*
 * Displays three read-only decimal values under a caption: a sum field's value, the value
 * calculated from the line items, and field minus calculated. SetText accepts raw objects or
 * decimals, converts them with the current culture, stores them and refreshes all three boxes
 * together, so the shown difference always matches the stored pair. HighlightRegion can look up
 * the field value on the OCR page and asks the viewer, through DrawRegionsOnViewer, to draw where
 * it was found.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Events;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Shows a sum field's value, the value calculated from the line items and their difference
    /// (ISumDiffControl), as the sum panels of the line-item grids place it.
    /// </summary>
    public class SumDiffControl : UserControl, ISumDiffControl
    {
        private readonly Label _captionLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 16 };
        private readonly TextBox _fieldValueTextBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
        private readonly TextBox _calculatedValueTextBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
        private readonly TextBox _differenceTextBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true };

        public SumDiffControl()
        {
            // With Dock Top, the control added last sits highest. Adding in reverse puts the
            // caption on top, then the field value, the calculated value and the difference.
            Controls.Add(_differenceTextBox);
            Controls.Add(_calculatedValueTextBox);
            Controls.Add(_fieldValueTextBox);
            Controls.Add(_captionLabel);
        }

        public string RefName { get; set; }

        public string Caption
        {
            get { return _captionLabel.Text; }
            set { _captionLabel.Text = value; }
        }

        public string InternalNameOfField { get; set; }

        /// <summary>
        /// Only stored; the SetText overloads that take a ValidityContainer set it, and nothing
        /// here displays it.
        /// </summary>
        public ValidityContainer Validity { get; set; }

        public bool IgnoreInitializationFromFields { get; set; }

        /// <summary>
        /// When true, the field's value is searched on the OCR page.
        /// </summary>
        public bool FindOcrItem { get; set; }

        /// <summary>
        /// Set when the user changed the value by hand.
        /// </summary>
        public bool ManualEdited { get; set; }

        /// <summary>
        /// Set only by SetText; null when the input was missing or could not be converted.
        /// </summary>
        public decimal? DecimalFieldValue { get; private set; }

        public decimal? CalculatedDecimalValue { get; private set; }

        public decimal? Difference
        {
            // Null when either value is missing. A field value of 100.00 and a calculated value of
            // 95.50 give 4.50; a calculated value of 105 gives -5.00.
            get { return DecimalFieldValue == null || CalculatedDecimalValue == null ? (decimal?)null : DecimalFieldValue - CalculatedDecimalValue; }
        }

        public void SetText(object fieldValue, object calculatedValue)
        {
            // Object inputs go through ToDecimal first, so unparsable values arrive as null.
            SetText(ToDecimal(fieldValue), ToDecimal(calculatedValue));
        }

        public void SetText(object fieldValue, object calculatedValue, ValidityContainer validityContainer)
        {
            SetText(ToDecimal(fieldValue), ToDecimal(calculatedValue), validityContainer);
        }

        public void SetText(decimal? decimalFieldValue, decimal? calculatedDecimalValue)
        {
            DecimalFieldValue = decimalFieldValue;
            CalculatedDecimalValue = calculatedDecimalValue;
            _fieldValueTextBox.Text = Format(decimalFieldValue);
            _calculatedValueTextBox.Text = Format(calculatedDecimalValue);
            _differenceTextBox.Text = Format(Difference);
        }

        public void SetText(decimal? decimalFieldValue, decimal? calculatedDecimalValue, ValidityContainer validityContainer)
        {
            // Validity is stored before the texts are refreshed.
            Validity = validityContainer;
            SetText(decimalFieldValue, calculatedDecimalValue);
        }

        public event DrawRegionsOnViewerEventHandler DrawRegionsOnViewer;

        /// <summary>
        /// When FindOcrItem is set, searches the field's value on the OCR page and asks the viewer to draw it.
        /// </summary>
        public void HighlightRegion()
        {
            // Does nothing unless OCR search is on, a field value exists and a completion session
            // is running.
            if (!FindOcrItem || DecimalFieldValue == null || CompletionSession.Instance == null) return;
            // The search uses the decimal value, not its formatted text. A null result means
            // nothing was found, and nothing is drawn.
            var region = CompletionSession.Instance.FindItem(DecimalFieldValue.Value);
            if (region != null)
                DrawRegionsOnViewer?.Invoke(this, new DrawRegionsOnViewerEventArgs(new System.Collections.Generic.List<AF.Common.ImageViewer.HighlightRegion> { region }, region.Page));
        }

        private static decimal? ToDecimal(object value)
        {
            // Null and DBNull both count as no value.
            if (value == null || value is DBNull) return null;
            if (value is decimal d) return d;
            decimal parsed;
            // Anything else is turned into text and parsed with NumberStyles.Any in the current
            // culture. "1.234,56" under a German culture gives 1234.56, and unparsable text gives
            // null instead of throwing.
            return decimal.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out parsed) ? parsed : (decimal?)null;
        }

        private static string Format(decimal? value)
        {
            // Shows two decimals with group separators, so 1234.5 shows as "1,234.50" under an
            // English culture; null leaves the box empty.
            return value?.ToString("N2", CultureInfo.CurrentCulture) ?? string.Empty;
        }
    }
}
