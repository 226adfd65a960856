namespace valreza.CaptureThis.Common.Enums
{
    /// <summary>
    /// The file type.
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The pdf.
        /// </summary>
        Pdf,

        /// <summary>
        /// The tiff.
        /// </summary>
        TIFF,

        /// <summary>
        /// The xml.
        /// </summary>
        Xml,

        /// <summary>
        /// The welvorio.
        /// </summary>
        Welvorio,

        /// <summary>
        /// The csv.
        /// </summary>
        Csv,

        /// <summary>
        /// The zugferd pdf.
        /// </summary>
        ZugferdPdf,

        /// <summary>
        /// The zugferd xml.
        /// </summary>
        ZugferdXml,

        /// <summary>
        /// The x rechnung xml.
        /// </summary>
        XrechnungXml,

        /// <summary>
        /// The human readable representation pdf.
        /// </summary>
        HumanReadableRepresentationPdf,

        /// <summary>
        /// The unspecified electronic invoice xml.
        /// </summary>
        UnspecifiedElectronicInvoiceXml,

        /// <summary>
        /// The corrupted xml.
        /// </summary>
        CorruptedXml,

        /// <summary>
        /// The zugferd human readable representation.
        /// </summary>
        ZugferdHumanReadableRepresentation,

        /// <summary>
        /// The eml.
        /// </summary>
        Eml,

        /// <summary>
        /// The compact human readable representation.
        /// </summary>
        CompactHumanReadableRepresentation,

        /// <summary>
        /// The Ksef.
        /// </summary>
        Ksef,

        /// <summary>
        /// The EbInterface
        /// </summary>
        EbInterface,

        /// <summary>
        /// The original document.
        /// </summary>
        Original,

        /// <summary>
        /// A page of the original document.
        /// </summary>
        OriginalPrimaryPage,

        /// <summary>
        /// A virtual page of the original document.
        /// </summary>
        OriginalPrimaryVirtualPage,

        /// <summary>
        /// The XChar document.
        /// </summary>
        XCharDocument,

        /// <summary>
        /// A page of the XChar document.
        /// </summary>
        XCharDocumentPage,

        /// <summary>
        /// A virtual page of the XChar document.
        /// </summary>
        XCharDocumentVirtualPage,

        /// <summary>
        /// A document split off the original.
        /// </summary>
        OriginalSplitDocument,

        /// <summary>
        /// A split document converted to PDF.
        /// </summary>
        ConvertedSplitDocumentPDF,

        /// <summary>
        /// The Factur-X xml.
        /// </summary>
        FacturXXml,

        /// <summary>
        /// The IPEN xml.
        /// </summary>
        IPENXml,

        /// <summary>
        /// The IPEN xml attached to a zugferd pdf.
        /// </summary>
        ZugferdPdfIPENXmlAttachment,
        XRechnungSubset1,
        XRechnungSubset3,
        PEPPOLBxxl,
        PEPPOLBxxx,
        placeholder,
        BarcodeXml,
        HierarchyXml,
        Tiff = TIFF,
        XML = Xml,
        Zugferd_Pdf = ZugferdPdf,
        Zugferd_XML = ZugferdXml,
        Zugferd_XRechnung = XrechnungXml,
        Zugferd_Representation = ZugferdHumanReadableRepresentation,
        EDI_Representation = HumanReadableRepresentationPdf,
        Zugferd_CompactRepresentation = CompactHumanReadableRepresentation,
        Unspecified_ElectronicInvoice_XML = UnspecifiedElectronicInvoiceXml,
        KSeF_XML = Ksef,
        EBInterface_XML = EbInterface,
        ZugferdCii = ZugferdPdf,
        ZugferdCiiHumanReadableRepresentation = ZugferdHumanReadableRepresentation,
        XRechnungUbl = XrechnungXml,
        XRechnungCii = HumanReadableRepresentationPdf,
        // used by the recognition engine (106)
        Txt = 1300,
        Html = 1301,
        ReportXml = 1302,
        Cii = 1303,
        Ubl = 1304,
        // used by the XML recognition (106)
        InvoiceKsefXml = Ksef,
        // used by the nscale export (064)
        OriginalReplacement = 1305,
        OriginalTransformedPdfA = 1306,
        RevisedTransformedPdfA = 1307,
        ExtractedZugferdXml = ZugferdXml,
        ExtractedXinvoice = XrechnungXml,
        ExtractedOther = UnspecifiedElectronicInvoiceXml,
        // sent with a document by the mail export (018)
        ExternalOrigin = 1308,
        InvoiceImage = 1309,
        InvoiceStructureFiles = 1310,
        // the sidecar files that the input station (143) imports with a document: an EML and a WELVORIO file
        FileOther = 1311,
        WELVORIOFile = Welvorio,
        // used by the OCR station (091): files that the OCR makes itself (they may come without
        // content), the embedded e-invoice and order files and their readable representations
        Ocr = 1320,
        EmbeddedTxtToOcr = 1321,
        EmbeddedXmlToOcr = 1322,
        EmbeddedEDIXRechnungToOcr = 1323,
        EmbeddedEDIOrderToOcr = 1324,
        EmbeddedEDIOrder = 1325,
        EmbeddedEDIXRechnung = XrechnungXml,
        EdiXRechnung = XrechnungXml,
        HumanReadableEdiFileRepresentation = HumanReadableRepresentationPdf
    }
}
