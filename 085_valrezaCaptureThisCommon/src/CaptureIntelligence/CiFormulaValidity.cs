using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Defines what type the validity shall be to be allow the functions selection
    /// </summary>
    [Flags]
    public enum CiFormulaValidity
    {
        /// <summary>
        /// The none.
        /// </summary>
        None = 0,

        /// <summary>
        /// All functions are valid
        /// </summary>
        All = 0x1,

        /// <summary>
        /// Only if formula describes a field
        /// </summary>
        Field = 0x2,

        /// <summary>
        /// Only if formula describes a doctype
        /// </summary>
        Doctype = 0x4,

        /// <summary>
        /// Only if formula describes a row
        /// </summary>
        Row = 0x8,

        /// <summary>
        /// Only if formula describes a column
        /// </summary>
        Column = 0x10,

        /// <summary>
        /// Only if formula describes a cell
        /// </summary>
        Cell = 0x20,

        /// <summary>
        /// Only if formula describes a table
        /// </summary>
        Table = 0x40,

        /// <summary>
        /// Only if formula describes a fieldtype
        /// </summary>
        FieldType = 0x80,

        // used by the CI services (136)
        Value = 0x100,
        Text = 0x200,
        Externals = 0x400,
        Expression = 0x800,
        Context = 0x1000,
        TextFormValidity = 0x2000,
        Full = 0x4000,
        Fixed = 0x8000,
        // used by the learning services (030)
        DataTable = 0x10000,
        DocumentType = 0x20000,
        Item = 0x40000,
        Unchecked = 0x80000
    }
}
