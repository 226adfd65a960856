using System;

namespace valreza.CompletionV2.WinForm.Base.Layout
{

    #region enum: ControlType
    /// <summary>
    /// Specifies all known types of Controls as bitwise enumeration.
    /// </summary>
    [Flags]
    public enum ControlType
    {
        /// <summary>
        /// Unknown Control type
        /// </summary>
        Unknown = 0, // 0

        /// <summary>
        /// Control for Doctype specific dates
        /// </summary>
        DocType = 1, // 1

        /// <summary>
        /// Control for document type specific fields
        /// </summary>
        DocumentInputType = 2, // 2

        /// <summary>
        /// Control for recipient specific data
        /// </summary>
        Client = 4, // 4

        /// <summary>
        /// Control for supplier specific data
        /// </summary>
        Sender = 2 | 4, // 6

        /// <summary>
        /// Control for document recipient specific data
        /// </summary>
        Receiver = 8, // 8

        /// <summary>
        /// Control for additional fields (non supplier specific)
        /// </summary>
        Fields = 16, // 16

        /// <summary>
        /// Control for table columns
        /// </summary>
        Tables = 32, // 32

        /// <summary>
        /// Control for a vehicle data entry
        /// </summary>
        VehicleData = 64, // 64

        /// <summary>
        /// Next free bit after VehicleData; combinations are allowed because of [Flags].
        /// </summary>
        InvoiceHead = 128, // 128

        InvoiceValue = 256, // 256
    }
    #endregion

}
