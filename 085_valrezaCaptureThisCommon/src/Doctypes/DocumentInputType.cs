using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Doctypes
{
    /// <summary>
    /// Specifies the type of the document
    /// </summary>
    [System.Serializable]
    public enum DocumentInputType
    {
        /// <summary>
        /// document input type is unknown
        /// </summary>
        [DisplayName("Unbekannt")]
        Unknown = 0,

        /// <summary>
        /// document input type is incoming
        /// </summary>
        [DisplayName("Eingangsdokument")]
        Incoming,

        /// <summary>
        /// document input type is outgoing
        /// </summary>
        [DisplayName("Ausgangsdokument")]
        Outgoing,

        /// <summary>
        /// document input type is a line item
        /// </summary>
        [DisplayName("Position")]
        LineItem,
        [DisplayName("Nicht erkannt")]
        NotDetected = 4,
        [DisplayName("Firma")]
        Company = 7,
        [DisplayName("Person")]
        Person = 5,
        [DisplayName("Kreditkarte")]
        CreditCard = 6,
        // input channels and booking kinds used by the learning services (030)
        [DisplayName("Scan")]
        Scan = 8,
        [DisplayName("Digitaler Import")]
        DigitalImport = 9,
        [DisplayName("Daten")]
        Data = 10,
        [DisplayName("Maschinell extrahiert")]
        ExtractedByMachine = 11,
        [DisplayName("Gutschrift mit Habenwerten")]
        CreditNoteWithCreditValues = 12,
        [DisplayName("Selbst erstellte Buchungen")]
        SelfCreationBookings = 13,
        // imported booking file (070's BTE import)
        [DisplayName("PM-Datei")]
        PmFile = 14,
        [DisplayName("XML-Datei")]
        XmlFile = 15,
        [DisplayName("OCR")]
        Ocr = 16,
        [DisplayName("Fax")]
        Fax = 17,
        [DisplayName("E-Mail")]
        Email = 18,
        [DisplayName("Scanner")]
        Scanner = 19,
        [DisplayName("2D-Import")]
        Import2D = 20,
        [DisplayName("Offline-Stapel")]
        OfflineBatch = 21,
        [DisplayName("CaptureThis")]
        CaptureThis = 22,
        [DisplayName("Optimale Erkennung")]
        OptimalRecognition4Values = 23,
        [DisplayName("Dokumenttyp")]
        DocumentType = 24,
        [DisplayName("Kreditor")]
        Kreditor = 25,
        [DisplayName("Debitor")]
        Debitor = 26,
        // used by the completion screen (116)
        PlainDocument = 1600,
        Other = 1601,
        // the kinds whose sender the export station (050) takes from the personal account or the organisational level
        [DisplayName("Persönlich")]
        Personal = 1602,
        [DisplayName("Gemischt")]
        Mixed = 1603,
        [DisplayName("Belege")]
        Belege = 1604
    }

    public static class DocumentInputTypeExtension
    {
        /// <summary>
        /// The input type by its name (any case) or its display name; Unknown when neither fits.
        /// </summary>
        public static DocumentInputType FromString(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return DocumentInputType.Unknown;
            DocumentInputType byName;
            if (System.Enum.TryParse(text.Trim(), true, out byName) && System.Enum.IsDefined(typeof(DocumentInputType), byName)) return byName;
            foreach (DocumentInputType value in System.Enum.GetValues(typeof(DocumentInputType)))
            {
                if (string.Equals(value.GetName(), text.Trim(), System.StringComparison.OrdinalIgnoreCase)) return value;
            }
            return DocumentInputType.Unknown;
        }

        /// <summary>
        /// Whether the document comes in (from a creditor), as opposed to outgoing documents.
        /// </summary>
        public static bool IsIncoming(this DocumentInputType documentInputType)
        {
            return documentInputType == DocumentInputType.Incoming || documentInputType == DocumentInputType.Kreditor;
        }

        public static bool IsOutgoing(this DocumentInputType documentInputType)
        {
            return documentInputType == DocumentInputType.Outgoing || documentInputType == DocumentInputType.Debitor;
        }

        /// <summary>
        /// The direction read from the text of a DocumentInputType result (name or display name).
        /// </summary>
        public static bool IsIncoming(this string documentInputTypeText)
        {
            return FromString(documentInputTypeText).IsIncoming();
        }

        public static bool IsOutgoing(this string documentInputTypeText)
        {
            return FromString(documentInputTypeText).IsOutgoing();
        }

        /// <summary>
        /// The display names that the completion screen offers for a document's direction.
        /// </summary>
        public static System.Collections.Generic.List<string> GetSelectableValues()
        {
            return new System.Collections.Generic.List<string> { DocumentInputType.Unknown.GetName(), DocumentInputType.Incoming.GetName(), DocumentInputType.Outgoing.GetName() };
        }
    }

    public static class DocumentInputTypeNameExtensions
    {
        /// <summary>
        /// Der im <see cref="DisplayNameAttribute"/> gepflegte Name des Werts.
        /// </summary>
        public static string GetName(this DocumentInputType documentInputType)
        {
            return DisplayNameAttributeHelper.GetDisplayName(typeof(DocumentInputType), documentInputType.ToString());
        }
    }
}
