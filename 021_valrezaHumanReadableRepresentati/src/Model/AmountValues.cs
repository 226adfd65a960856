/*
 * Holds the per-rate and total invoice amounts as nullable decimals. InvoiceReader.FillProperties
 * looks each property up by its own name, not by the attribute identifier, and parses the first
 * matching string. A property with no matching key, or with a null value, stays null.
 */
namespace valreza.HumanReadableRepresentation.Model
{
    /// <summary>
    /// Represents aggregated tax and total amounts derived from invoice XML.
    /// </summary>
    /// <remarks>
    /// Used to populate templates with calculated totals or breakdowns per tax rate (19%, 7%, 0%).
    /// </remarks>
    public class AmountValues
    {
        /// <summary>
        /// Slot 1 is the 19% rate, 2 is 7% and 3 is 0%, the same order every numbered group below
        /// follows. Under de-DE, a value of "1234.50" still fills this as 1234.50 through the
        /// invariant-culture path.
        /// </summary>
        [InvoiceProperty("Rate19Value")]
        public decimal? TaxRate1 { get; set; }
        [InvoiceProperty("Rate7Value")]
        public decimal? TaxRate2 { get; set; }
        [InvoiceProperty("Rate0Value")]
        public decimal? TaxRate3 { get; set; }

        [InvoiceProperty("Gross19Value")]
        public decimal? Gross1 { get; set; }
        [InvoiceProperty("Gross7Value")]
        public decimal? Gross2 { get; set; }
        [InvoiceProperty("Gross0Value")]
        public decimal? Gross3 { get; set; }

        [InvoiceProperty("Gross")]
        public decimal? Gross { get; set; }

        [InvoiceProperty("Vat19Value")]
        public decimal? Vat1 { get; set; }
        [InvoiceProperty("Vat7Value")]
        public decimal? Vat2 { get; set; }
        [InvoiceProperty("Vat0Value")]
        public decimal? Vat3 { get; set; }

        [InvoiceProperty("VatTotal")]
        public decimal? VatTotal { get; set; }

        [InvoiceProperty("Net19Value")]
        public decimal? Net1 { get; set; }
        [InvoiceProperty("Net7Value")]
        public decimal? Net2 { get; set; }
        [InvoiceProperty("Net0Value")]
        public decimal? Net3 { get; set; }

        [InvoiceProperty("NetTotal")]
        public decimal? NetTotal { get; set; }
    }
}
