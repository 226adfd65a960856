using System;
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Representation for a specific erkennungsergebnis
    /// </summary>
    public interface ISimpleRecognitionResult
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the field.
        /// Used in communication with all non-fieldtype dependant modules, such as the clients and the badge handling.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the id of the Field as in ProfileField.
        /// Used in communication with fieldtype dependant modules, such as the mapping, the training and the overview.
        /// </summary>
        /// <value>
        /// The id of the Field.
        /// </value>
        int FieldId { get; set; }

        /// <summary>
        /// The internalName of the ProfileField.
        /// Used in communication with all non-fieldtype dependant modules, such as the clients and the badge handling.
        /// </summary>
        string InternalNameOfField { get; set; }

        /// <summary>
        /// Page on which Region lies.
        /// </summary>
        int Page { get; set; }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>
        /// The region.
        /// </value>
        Rectangle Region { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the internaler wert.
        /// </summary>
        /// <value>
        /// The internaler wert.
        /// </value>
        object InternalValue { get; set; }

        #endregion Properties
        #region Methodes

        /// <summary>
        /// Set(object) stores the internal value only. The two-argument overload also stores the
        /// formatted text, and keeps Text and InternalValue consistent.
        /// </summary>
        void Set(object internalValue);

        void Set(string formattedText, object internalValue);

        /// <summary>
        /// Time of recognition.
        /// </summary>
        DateTime RecognitionDate { get; set; }

        /// <summary>
        /// Validity container for this field's value.
        /// </summary>
        ValidityContainer Validity { get; set; }

        /// <summary>
        /// How the value was obtained.
        /// </summary>
        RecognitionSource RecognitionSource { get; set; }

        #endregion
    }
}
