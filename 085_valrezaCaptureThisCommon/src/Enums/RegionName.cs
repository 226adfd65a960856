namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// Enumerates all regions that are automatically created by the server
    /// </summary>
    public enum RegionName
    {
        /// <summary>
        /// The receiver region field.
        /// </summary>
        ReceiverRegionField,

        /// <summary>
        /// The receiver of goods region field.
        /// </summary>
        ReceiverOfGoodsRegionField,

        /// <summary>
        /// The sender of goods region field.
        /// </summary>
        SenderOfGoodsRegionField,

        /// <summary>
        /// The receiver of invoice region field.
        /// </summary>
        ReceiverOfInvoiceRegionField,

        /// <summary>
        /// The free form receiver address.
        /// </summary>
        FreeFormReceiverAddress,

        /// <summary>
        /// The page 1.
        /// </summary>
        Page1,

        /// <summary>
        /// The receiver organizational level 5.
        /// </summary>
        Page1_ReceiverOrganizationvalreZa5,

        /// <summary>
        /// The full document.
        /// </summary>
        FullDocument,

        /// <summary>
        /// The word groups for page 1.
        /// </summary>
        WordGroupsForPage1,

        /// <summary>
        /// The word groups for region fields.
        /// </summary>
        WordGroupsForRegionFields,
    }
}
