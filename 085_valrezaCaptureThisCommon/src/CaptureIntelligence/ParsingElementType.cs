namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Used within the formula control to distinguish between elements
    /// </summary>
    public enum ParsingElementType
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,

        /// <summary>
        /// The field.
        /// </summary>
        Field,

        /// <summary>
        /// The doctype.
        /// </summary>
        Doctype,

        /// <summary>
        /// The predefined formula.
        /// </summary>
        PredefinedFormula,

        /// <summary>
        /// The line item row.
        /// </summary>
        LineItemRow,

        /// <summary>
        /// The line item column.
        /// </summary>
        LineItemColumn,

        /// <summary>
        /// The table.
        /// </summary>
        Table,

        /// <summary>
        /// The field type.
        /// </summary>
        FieldType,
        // used by the learning services (030)
        Any = 8,
        DataItem = 9,
        DataTable = 10,
        Function = 11,
        ItemType = 12,
        Method = 13,
        PreDefined = 14,
        Property = 15,
        RecognitionFieldId = 16,
        RecognitionFieldName = 17,
        RecognitionFieldTypeId = 18,
        Unknown = 19
    }
}
