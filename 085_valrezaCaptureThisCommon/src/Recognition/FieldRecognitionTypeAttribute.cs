using System;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Attribut-Klasse, die bestimmt, wie ein Feld erkannt wird
    /// </summary>
    public class FieldRecognitionTypeAttribute : Attribute
    {
        public FieldRecognitionType FieldRecognitionType { get; set; }

        /// <summary>
        /// Marks how a field is recognised; the constructor sets the recognition type that
        /// FieldRecognitionType exposes.
        /// </summary>
        public FieldRecognitionTypeAttribute(FieldRecognitionType t)
        {
            FieldRecognitionType = t;
        }
    }
}
