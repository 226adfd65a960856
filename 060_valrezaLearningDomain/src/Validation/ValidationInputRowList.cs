/*
 * A row list with helpers that extract per-row amounts, quantities and tax rates, and that group
 * or total rows by tax rate. The per-rate totals read each row's DebitAndCreditSign and add the
 * amount unless the sign is "S", in which case they subtract it. Rows without a tax rate are
 * grouped under rate 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Validation
{
    public class ValidationInputRowList : List<ValidationInputRow>
    {
        [System.Obsolete("Warn S/H not checked!")]
        public IList<decimal?> GetTotalPriceNetBeforeDiscount()
        {
            // Returns one entry per row in list order, with no sign applied.
            return this.Select(v => v.TotalPriceNetBeforeDiscount.ValueNotNullOrDefault).ToList();
        }

        [System.Obsolete("Warn S/H not checked!")]
        public IList<decimal?> GetTotalPriceNetAfterDiscount()
        {
            return this.Select(v => v.TotalPriceNetAfterDiscount.ValueNotNullOrDefault).ToList();
        }

        public IList<decimal?> GetQuantities()
        {
            // Skips rows without a Count value and keeps duplicates, so the result can be shorter
            // than the list.
            return this.Where(c => c.Count.Value.HasValue).Select(v => v.Count.Value).ToList();
        }

        [System.Obsolete("Warn S/H not checked!")]
        public IList<decimal?> GetTotalPriceGrossAfterDiscount()
        {
            return this.Select(v => v.TotalPriceGrossAfterDiscount.ValueNotNullOrDefault).ToList();
        }

        public IList<decimal?> GetTaxRates()
        {
            // Returns each tax rate once. Rows without a rate contribute nothing here, so 0
            // appears only if some row really has rate 0.
            return this.Where(c => c.TaxRate.Value.HasValue).Select(v => v.TaxRate.Value).Distinct().ToList();
        }

        /// <summary>
        /// Each row lands in exactly one group. A missing rate is filed under 0 together with rows
        /// whose rate is 0, and rows keep their list order within a group.
        /// </summary>
        public Dictionary<decimal, List<ValidationInputRow>> GetRowsByTaxRate()
        {
            Dictionary<decimal, List<ValidationInputRow>> table = new Dictionary<decimal, List<ValidationInputRow>>();
            foreach (ValidationInputRow validationRowData in this)
            {
                decimal val = validationRowData.TaxRate.Value.GetValueOrDefault();

                if (!table.ContainsKey(val))
                    table[val] = new List<ValidationInputRow>();
                table[val].Add(validationRowData);
            }
            return table;
        }

        /// <summary>
        /// Net per rate comes from TotalPriceNetAfterDiscount, or from PostingNet when that is zero
        /// or missing. Unlike GetSum, any sign other than "S" adds, including unexpected values.
        /// For example, at rate 19, net 100 with "H" and net 40 with "S" give 60.
        /// </summary>
        public Dictionary<decimal, decimal> GetNetByTaxRate()
        {
            Dictionary<decimal, decimal> table = new Dictionary<decimal, decimal>();
            foreach (ValidationInputRow validationRowData in this)
            {
                decimal val = validationRowData.TaxRate.Value.GetValueOrDefault();

                if (!table.ContainsKey(val))
                    table[val] = decimal.Zero;

                decimal netValue = validationRowData.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                if (netValue == 0)
                    netValue = validationRowData.PostingNet.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                bool isDebitIndicator = (validationRowData.DebitAndCreditSign.Value != "S");
                if (isDebitIndicator)
                    table[val] += netValue;
                else
                    table[val] -= netValue;

            }
            return table;
        }
        
        /// <summary>
        /// VAT per rate is gross minus net, each taken with its own fallback, so the sources can
        /// mix. For example, a net of 0 falling back to PostingNet 50, with a gross of 59.5, gives
        /// 9.5. If both gross sources are zero, the row contributes minus its net.
        /// </summary>
        public Dictionary<decimal, decimal> GetVatByTaxRate()
        {
            Dictionary<decimal, decimal> table = new Dictionary<decimal, decimal>();
            foreach (ValidationInputRow validationRowData in this)
            {
                decimal val = validationRowData.TaxRate.Value.GetValueOrDefault();

                if (!table.ContainsKey(val))
                    table[val] = decimal.Zero;

                decimal netValue = validationRowData.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                if (netValue == 0)
                    netValue = validationRowData.PostingNet.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                decimal grossValue = validationRowData.TotalPriceGrossAfterDiscount.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                if (grossValue == 0)
                    grossValue = validationRowData.PostingGross.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                // Computed per row before signing, so an "S" row subtracts its whole
                // gross-minus-net difference.
                decimal vat = grossValue - netValue;

                bool isDebitIndicator = (validationRowData.DebitAndCreditSign.Value != "S");
                if (isDebitIndicator)
                    table[val] += vat;
                else
                    table[val] -= vat;

            }
            return table;
        }
        
        /// <summary>
        /// Gross per rate comes from TotalPriceGrossAfterDiscount, falling back to PostingGross
        /// when that is zero or missing, and is signed as in GetNetByTaxRate.
        /// </summary>
        public Dictionary<decimal, decimal> GetGrossByTaxRate()
        {
            Dictionary<decimal, decimal> table = new Dictionary<decimal, decimal>();
            foreach (ValidationInputRow validationRowData in this)
            {
                decimal val = validationRowData.TaxRate.Value.GetValueOrDefault();

                if (!table.ContainsKey(val))
                    table[val] = decimal.Zero;

                decimal grossValue = validationRowData.TotalPriceGrossAfterDiscount.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                if (grossValue == 0)
                    grossValue = validationRowData.PostingGross.ValueOrCalculatedValueOrDefault.GetValueOrDefault();

                bool isDebitIndicator = (validationRowData.DebitAndCreditSign.Value != "S");
                if (isDebitIndicator)
                    table[val] += grossValue;
                else
                    table[val] -= grossValue;

            }
            return table;
        }
    }
}
