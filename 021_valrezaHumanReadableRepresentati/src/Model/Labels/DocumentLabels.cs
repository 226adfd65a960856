/*
 * Provides the caption texts for the invoice layout, each preset to German text and tagged with
 * TranslationConverter. That converter translates the text through the translation service
 * resolved from the IoC kernel. It uses the culture whose LCID is stored under
 * TRANSLATION_HUMAN_READABLE_REPRESENTATION_LCID, and uses no culture when that entry is missing,
 * not an int, or not positive. Blank text yields null. InvoiceReader.FillProperties matches keys
 * by property name, so a caption keeps its preset text when no result carries that name.
 */
using valreza.HumanReadableRepresentation.Conversion;

namespace valreza.HumanReadableRepresentation.Model.Labels
{
    /// <summary>
    /// Holds display labels for various invoice fields shown in the PDF layout.
    /// </summary>
    public class DocumentLabels
    {
        /// <summary>
        /// Each attribute below passes the converter positionally and sets neither optional nor
        /// defaultValue, so Default stays null and the property initializer supplies the fallback
        /// text.
        /// </summary>
        [InvoiceProperty("InvoiceNumberLabel", typeof(TranslationConverter))]
        public string InvoiceNumber { get; set; } = "Rechnungsnummer";
        [InvoiceProperty("InvoiceDateLabel", typeof(TranslationConverter))]
        public string InvoiceDate { get; set; } = "Rechnungsdatum";
        [InvoiceProperty("ProjectNumberLabel", typeof(TranslationConverter))]
        public string ProjectNumber { get; set; } = "Projektnummer";
        [InvoiceProperty("OrderNumberLabel", typeof(TranslationConverter))]
        public string OrderNumber { get; set; } = "Bestellnummer";
        [InvoiceProperty("JobNumberLabel", typeof(TranslationConverter))]
        public string JobNumber { get; set; } = "Auftragsnummer";
        /// <summary>
        /// VatId and FooterVatId share the same preset text but use separate keys, so the header
        /// and footer captions can be filled or translated independently.
        /// </summary>
        [InvoiceProperty("VatIdLabel", typeof(TranslationConverter))]
        public string VatId { get; set; } = "Umsatzsteuer ID";
        [InvoiceProperty("AccountLabel", typeof(TranslationConverter))]
        public string Account { get; set; } = "Sachkonto";
        [InvoiceProperty("AdditionalField1Label", typeof(TranslationConverter))]
        public string AdditionalField1 { get; set; } = "Zusatzfeld 1";
        /// <summary>
        /// OrderNumber2 is a combined order/job caption with its own key, separate from OrderNumber
        /// and JobNumber.
        /// </summary>
        [InvoiceProperty("OrderNumberLabel2", typeof(TranslationConverter))]
        public string OrderNumber2 { get; set; } = "Bestell-/Auftragsnummer";
        [InvoiceProperty("AccountCostLabel", typeof(TranslationConverter))]
        public string AccountCost { get; set; } = "Sachkonto/Kostenstelle";
        [InvoiceProperty("ServicePeriodLabel", typeof(TranslationConverter))]
        public string ServicePeriod { get; set; } = "Leistungszeitraum";
        [InvoiceProperty("ServiceDateLabel", typeof(TranslationConverter))]
        public string ServiceDate { get; set; } = "Leistungsdatum";
        /// <summary>
        /// A &lt;br&gt; in a preset splits a column header into stacked captions, here position and
        /// number. TranslationConverter receives the whole string, markers included, as a single
        /// lookup text.
        /// </summary>
        [InvoiceProperty("PositionLabel", typeof(TranslationConverter))]
        public string Position { get; set; } = "Pos<br>Nr. #";
        [InvoiceProperty("ArticleNumberLabel", typeof(TranslationConverter))]
        public string ArticleNumber { get; set; } = "Artikelnr.<br>1-3";
        [InvoiceProperty("DescriptionLabel", typeof(TranslationConverter))]
        public string Description { get; set; } = "Bezeichnung";
        [InvoiceProperty("QuantityLabel", typeof(TranslationConverter))]
        public string Quantity { get; set; } = "Menge<br>Mengeneinheit";
        [InvoiceProperty("UnitPriceLabel", typeof(TranslationConverter))]
        public string UnitPrice { get; set; } = "Einzelpr.<br>Netto";
        [InvoiceProperty("DiscountLabel", typeof(TranslationConverter))]
        public string Discount { get; set; } = "Rabatt<br>Rabatt %";
        /// <summary>
        /// Three stacked captions in one header: net total, tax rate and tax category.
        /// </summary>
        [InvoiceProperty("TotalPriceLabel", typeof(TranslationConverter))]
        public string TotalPrice { get; set; } = "Gesamtpr.Netto<br>Steuerstatz<br>Steuerkategorie";
        [InvoiceProperty("DueDateLabel", typeof(TranslationConverter))]
        public string DueDate { get; set; } = "Fälligkeitsdatum";
        /// <summary>
        /// Slots 1, 2 and 3 stand for the 19%, 7% and 0% rates named in the keys, matching Net1 to
        /// Net3 and Vat1 to Vat3 in AmountValues.
        /// </summary>
        [InvoiceProperty("Net19Label", typeof(TranslationConverter))]
        public string Net19 { get; set; } = "Netto 1";
        [InvoiceProperty("Net7Label", typeof(TranslationConverter))]
        public string Net7 { get; set; } = "Netto 2";
        [InvoiceProperty("Net0Label", typeof(TranslationConverter))]
        public string Net0 { get; set; } = "Netto 3";
        [InvoiceProperty("Vat19Label", typeof(TranslationConverter))]
        public string Vat19 { get; set; } = "Steuer 1";
        [InvoiceProperty("Vat7Label", typeof(TranslationConverter))]
        public string Vat7 { get; set; } = "Steuer 2";
        [InvoiceProperty("Vat0Label", typeof(TranslationConverter))]
        public string Vat0 { get; set; } = "Steuer 3";
        /// <summary>
        /// The rate keys carry gross captions, numbered in the same 1/2/3 order as the net and tax
        /// labels above.
        /// </summary>
        [InvoiceProperty("Rate19Label", typeof(TranslationConverter))]
        public string Rate19 { get; set; } = "Brutto 1";
        [InvoiceProperty("Rate7Label", typeof(TranslationConverter))]
        public string Rate7 { get; set; } = "Brutto 2";
        [InvoiceProperty("Rate0Label", typeof(TranslationConverter))]
        public string Rate0 { get; set; } = "Brutto 3";
        [InvoiceProperty("TotalNetLabel", typeof(TranslationConverter))]
        public string TotalNet { get; set; } = "Gesamt Netto";
        [InvoiceProperty("VatAmountLabel", typeof(TranslationConverter))]
        public string VatAmount { get; set; } = "Umsatzsteuer";
        [InvoiceProperty("TotalGrossLabel", typeof(TranslationConverter))]
        public string TotalGross { get; set; } = "Gesamt Brutto";
        [InvoiceProperty("PhoneLabel", typeof(TranslationConverter))]
        public string Phone { get; set; } = "Telefon";
        [InvoiceProperty("EmailLabel", typeof(TranslationConverter))]
        public string Email { get; set; } = "Email";
        [InvoiceProperty("IbanLabel", typeof(TranslationConverter))]
        public string Iban { get; set; } = "IBAN";
        [InvoiceProperty("FooterVatIdLabel", typeof(TranslationConverter))]
        public string FooterVatId { get; set; } = "Umsatzsteuer ID";
        [InvoiceProperty("TaxNumberLabel", typeof(TranslationConverter))]
        public string TaxNumber { get; set; } = "Steuernummer";



        // Appendix
        [InvoiceProperty("AppendixImportantLabel", typeof(TranslationConverter))]
        public string AppendixImportantLabel { get; set; } = "Wichtig";
        /// <summary>
        /// States that the rendering is a substitute and refers to the original invoice for tax and
        /// legal purposes. Being one long string, it is translated as a single text.
        /// </summary>
        [InvoiceProperty("AppendixImportantText", typeof(TranslationConverter))]
        public string AppendixImportantText { get; set; } = "Dies ist eine Ersatzdarstellung. Bitte verwenden Sie für steuerliche und rechtliche Zwecke ausschließlich die Originalrechnung.";
        /// <summary>
        /// Column captions for the appendix table: position, field name and value.
        /// </summary>
        [InvoiceProperty("AppendixColumnCaptionPosition", typeof(TranslationConverter))]
        public string AppendixColumnCaptionPosition { get; set; } = "Position";
        [InvoiceProperty("AppendixColumnCaptionFieldName", typeof(TranslationConverter))]
        public string AppendixColumnCaptionFieldName { get; set; } = "Feldname";
        [InvoiceProperty("AppendixColumnCaptionValue", typeof(TranslationConverter))]
        public string AppendixColumnCaptionValue { get; set; } = "Wert";
    }
}
