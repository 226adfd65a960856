/*
 * Lets an ISimpleValidationInputField be used wherever an ISimpleRecognitionResult is expected.
 * Name, value and validity are forwarded to the wrapped field. Page, region, field id, date and
 * recognition source throw NotSupportedException on both get and set, and so do the name setters.
 */
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// Adapts the <see cref="ISimpleValidationInputField"/> interface to the <see cref="ISimpleRecognitionResult"/> , so instances
    /// of <see cref="ISimpleValidationInputField"/> can be used to do redecode stuff.
    /// </summary>
    public class RecognitionResultAdapterForValidation : ISimpleRecognitionResult
    {
        /// <summary>
        /// Not checked for null; a null field fails on first member access.
        /// </summary>
        private readonly ISimpleValidationInputField _simpleValidationInputField;

        public RecognitionResultAdapterForValidation(ISimpleValidationInputField simpleValidationInputField)
        {
            _simpleValidationInputField = simpleValidationInputField;
        }

        /// <summary>
        /// FieldName and InternalNameOfField both return the wrapped field's Name.
        /// </summary>
        public string FieldName { get
            {
                return _simpleValidationInputField.Name;
            }
            set { throw new System.NotSupportedException(); } }

        public int FieldId { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException();} }

        public string InternalNameOfField
        {
            get { return _simpleValidationInputField.Name; }
            set { throw new System.NotSupportedException(); }
        }

        public int Page { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }

        public Rectangle Region { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }

        public string Text
        {
            // Text and InternalValue share the field's Value, so assigning Text stores the string
            // itself and InternalValue then returns that string.
            get { return _simpleValidationInputField.Value?.ToString() ?? ""; }
            set { _simpleValidationInputField.Value = value; }
        }

        public object InternalValue
        {
            get { return _simpleValidationInputField.Value; }
            set { _simpleValidationInputField.Value = value; }
        }

        public void Set(object internalValue)
        {
            // A null value passes "" as text and null as value.
            Set(internalValue?.ToString() ?? "", internalValue);
        }

        public void Set(string formattedText, object internalValue)
        {
            // The order matters: InternalValue is written last, so the field ends up holding
            // internalValue. Text then reads back internalValue.ToString(), not formattedText.
            Text = formattedText;
            InternalValue = internalValue;
        }

        public System.DateTime RecognitionDate { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }

        public ValidityContainer Validity
        {
            get => _simpleValidationInputField.Validity;
            set => _simpleValidationInputField.Validity = value;
        }

        public RecognitionSource RecognitionSource { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }
    }
}
