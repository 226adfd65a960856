using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// A trained field: where keyword and value were found on a trained document.
    /// </summary>
    [Serializable]
    public class LearningField : FieldTableBase
    {
        public LearningField()
        {
        }

        /// <summary>
        /// A field read from its table row with this id.
        /// </summary>
        public LearningField(int id)
        {
            Id = id;
        }

        /// <summary>
        /// True for the field that trains the doctype rather than a value.
        /// </summary>
        public bool IsDoctype { get; set; }

        /// <summary>
        /// The table the field is stored in.
        /// </summary>
        public FieldtableType TableType { get; set; }

        public int FingerprintId { get; set; }

        /// <summary>
        /// Regex the value text must match.
        /// </summary>
        public string ValueRegex { get; set; }

        /// <summary>
        /// Formats matched by the trained value; null when none was matched.
        /// </summary>
        public StandardFormatMatchResult FormatMatchResult { get; set; }
        public KeywordStatus KeywordStatus { get; set; }
        public int DoctypeFingerprintId { get; set; }
        /// <summary>
        /// The doctype fingerprint of DoctypeFingerprintId once it is loaded or built; not stored with the field.
        /// </summary>
        [NonSerialized]
        private valreza.CaptureThis.Common.Fingerprints.IFingerprint _doctypeFingerprint;
        public valreza.CaptureThis.Common.Fingerprints.IFingerprint DoctypeFingerprint
        {
            get { return _doctypeFingerprint; }
            set { _doctypeFingerprint = value; }
        }
        public int DoctypeId { get; set; }
    }
}
