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

        SupplierFingerPrint = Supplier,

        DMSFingerPrint = Cloud,

        FieldTableSupplier = Supplier,

        FieldTableCloud = Cloud,
        Simple = Supplier,
        Local = Supplier
    }
}
