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

        // the names of the organisational-level recognition (030) for the regions above
        ReceiverRegion = ReceiverRegionField,
        ReceiverAddress = ReceiverRegionField,
        ReceiverOfGoods = ReceiverOfGoodsRegionField,
        ReceiverGoodsReceiptAddress = ReceiverOfGoodsRegionField,
        SenderOfGoods = SenderOfGoodsRegionField,
        SenderGoodsReceiptAddress = SenderOfGoodsRegionField,
        ReceiverOfInvoice = ReceiverOfInvoiceRegionField,
        ReceiverInvoiceAddress = ReceiverOfInvoiceRegionField,
        DetectedAddressOnPage1PlusPadding = FreeFormReceiverAddress,
        FirstPage = Page1,
        MergedReceiverRegionOfPage1PlusPadding = Page1_ReceiverOrganizationvalreZa5,
        WordGroups = WordGroupsForPage1,
        AllPages = FullDocument,
        All = WordGroupsForRegionFields + 1,
        AttachmentTable = WordGroupsForRegionFields + 2,
        AttachmentRecognition = WordGroupsForRegionFields + 3,
    }
}
