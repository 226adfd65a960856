using System;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// The Typeenum of the fieldtables
    /// </summary>
    [Serializable]
    public enum FieldtableType
    {
        /// <summary>
        /// Should never be used as value
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Supplier
        /// </summary>
        Supplier = 0,

        /// <summary>
        /// Employee / User
        /// </summary>
        Cloud = 1,

        // used by the learning services (030)
        AlternativeOcr = 2,
        Archiv = 3,
        AutoForm = 4,
        BookingRecord = 5,
        Doch = 6,
        DocumentField = 7,
        FieldRecognition = 8,
        Header = 9,
        Keyword = 10,
        Learning = 11,
        LearningCloud = 12,
        LineItem = 13,
        StandardFormat = 14,
        Text = 15,
        // used by the recognition engine (106)
        Field = 1300,
        Preview_Capture = 1301,
        Preview_Learning = 1302,
        // used by the learning tool (156): fields the user created on a DMS layout for annotations
        UserFieldsForAnnotation = 16
    }
}
