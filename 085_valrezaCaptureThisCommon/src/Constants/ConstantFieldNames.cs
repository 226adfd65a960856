namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// The constant field names.
    /// </summary>
    public static class ConstantFieldNames
    {
        /// <summary>
        /// The barcode.
        /// </summary>
        public const string Barcode = "Barcode";

        /// <summary>
        /// The external archive key.
        /// </summary>
        public const string ExternalArchiveKey = "ExternalArchiveKey";

        /// <summary>
        /// The document export source.
        /// </summary>
        public const string DocumentExportSource = "DocumentExportSource";

        /// <summary>
        /// The mandant id.
        /// </summary>
        public const string MandantNo = "MandantNo";

        /// <summary>
        /// The document in type.
        /// </summary>
        public const string DokumentEingangsTyp = "DokumentEingangsTyp";

        /// <summary>
        /// The tax beleg art.
        /// </summary>
        public const string TaxBelegArt = "TaxBelegArt";
        /// <summary>
        /// Only the string value is used at run time, so the member can be renamed but changing the
        /// value changes the field name.
        /// </summary>
        public const string ToDo_SupplierRefId = "SupplierRefId";
        /// <summary>
        /// The English key here and the German name below are different strings and cannot stand in
        /// for each other.
        /// </summary>
        public const string FreeFormItemNameForDoctype = "DocType";
        public const string FNAME_DOCTYPE = "Dokumenttyp";
    }
}
