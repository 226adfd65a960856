namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Specifies the type of a CI method
    /// </summary>
    [System.Serializable]
    public enum CiMethodValidity
    {
        /// <summary>
        /// The field.
        /// </summary>
        Field,

        /// <summary>
        /// The doctype.
        /// </summary>
        Doctype,

        /// <summary>
        /// The table.
        /// </summary>
        LineItemTable,

        /// <summary>
        /// The cell.
        /// </summary>
        LineItemCell,

        /// <summary>
        /// The column.
        /// </summary>
        LineItemColumn,

        /// <summary>
        /// The row.
        /// </summary>
        LineItemRow,

        /// <summary>
        /// The field type.
        /// </summary>
        Fieldtype,

        // used by the CI services (136)
        CellFieldFieldFormat,
        RowFieldFixed,
        Table,
        LineItems,
        Context,
        Externals,
        AlwaysValid
    }
}
