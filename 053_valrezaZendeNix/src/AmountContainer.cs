/*
 * Exposes the amount fields of a recognition document as nullable decimals without storing any
 * values of its own. Each property reads and writes through the wrapped ResultsAdapter. A get
 * converts the adapter's recognition result with GetDecimal, and a set hands the value to that
 * result's Set. Because the adapter's getters fall back to creating a missing result, reading an
 * amount here can add that field's result to the document.
 */
using System;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.ZendeNix
{
    public class AmountContainer
    {
        /// <summary>
        /// Rejects a null adapter, because every property below dereferences it without a check.
        /// </summary>
        public AmountContainer(ResultsAdapter resultsAdapter)
        {
            ResultsAdapter = resultsAdapter ?? throw new ArgumentNullException(nameof(resultsAdapter));
        }

        /// <summary>
        /// Publicly settable, so assigning another adapter makes every amount property work on that
        /// adapter's document.
        /// </summary>
        public ResultsAdapter ResultsAdapter { get; set; }

        public decimal? NetTotal
        {
            get => ResultsAdapter.NetTotal.GetDecimal();
            set => ResultsAdapter.NetTotal.Set(value);
        }

        public decimal? VatTotal
        {
            get => ResultsAdapter.VatTotal.GetDecimal();
            set => ResultsAdapter.VatTotal.Set(value);
        }

        public decimal? GrossTotal
        {
            get => ResultsAdapter.GrossTotal.GetDecimal();
            set => ResultsAdapter.GrossTotal.Set(value);
        }

        /// <summary>
        /// Net1, Vat1 and GrossTotal reach the results named "Net", "VAT" and "Gross" through the
        /// adapter, not names matching these property names.
        /// </summary>
        public decimal? Net1
        {
            get => ResultsAdapter.Net1.GetDecimal();
            set => ResultsAdapter.Net1.Set(value);
        }

        public decimal? Net2
        {
            get => ResultsAdapter.Net2.GetDecimal();
            set => ResultsAdapter.Net2.Set(value);
        }

        public decimal? Net3
        {
            get => ResultsAdapter.Net3.GetDecimal();
            set => ResultsAdapter.Net3.Set(value);
        }

        public decimal? Vat1
        {
            get => ResultsAdapter.Vat1.GetDecimal();
            set => ResultsAdapter.Vat1.Set(value);
        }

        public decimal? Vat2
        {
            get => ResultsAdapter.Vat2.GetDecimal();
            set => ResultsAdapter.Vat2.Set(value);
        }

        public decimal? Vat3
        {
            get => ResultsAdapter.Vat3.GetDecimal();
            set => ResultsAdapter.Vat3.Set(value);
        }

        public decimal? TaxRate1
        {
            get => ResultsAdapter.TaxRate1.GetDecimal();
            set => ResultsAdapter.TaxRate1.Set(value);
        }

        public decimal? TaxRate2
        {
            get => ResultsAdapter.TaxRate2.GetDecimal();
            set => ResultsAdapter.TaxRate2.Set(value);
        }

        public decimal? TaxRate3
        {
            get => ResultsAdapter.TaxRate3.GetDecimal();
            set => ResultsAdapter.TaxRate3.Set(value);
        }
    }
}
