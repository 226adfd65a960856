using System;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// The implicit values follow declaration order. Removing members, even those marked as errors,
    /// would shift the stored values of the later ones.
    /// </summary>
    [Serializable]
    [Obsolete("Sollten nicht mehr verwendet werden!")]
    public enum FieldRecognitionType
    {
        [Obsolete("-> Format")] Format,

        Regex,

        [Obsolete("-> Sonderformat")] Mixed,

        /// <summary>
        /// Will not be used - <seealso cref="FieldtableType"/>
        /// </summary>
        [Obsolete("-> Feld", true)]
        SupplierField,

        /// <summary>
        /// Will not be used - <seealso cref="IValueRow"/>
        /// </summary>
        [Obsolete("-> Feld", true)]
        ValueList,

        [Obsolete("-> Sonderformat")] SpecialFormat,

        /// <summary>
        /// Will not be used - <seealso cref="FieldtableType"/>
        /// </summary>
        [Obsolete("-> Feld", true)]
        ReceiverField,

        /// <summary>
        /// Will not be used - <seealso cref="FieldtableType"/>
        /// </summary>
        [Obsolete("-> Feld", true)]
        ClientField,

        /// <summary>
        /// Both of these follow the error members, so their values depend on those slots.
        /// </summary>
        DocumentInputType,

        FixedValue,

        /// <summary>
        /// A plain field type without format: a table cell must match the trained value exactly.
        /// </summary>
        Default,
        // used by the SplitThis field comparison (032)
        NotSet
    }
}
