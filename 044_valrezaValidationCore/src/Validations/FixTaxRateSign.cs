/*
 * Turns every negative tax rate in the line-item rows into its absolute value, and flags each
 * changed row's values and states as changed; rows without a value are skipped, and the check
 * always returns true.
 */
using System;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class FixTaxRateSign : ValidationBase
    {
        public FixTaxRateSign()
        {
            Name = "PositiveTaxRate";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (!row.TaxRate.IsEmpty && row.TaxRate.Value.HasValue)
                {
                    var newValue = Math.Abs(row.TaxRate.Value.Value);
                    // Only a negative rate differs from its absolute value, so rows that are
                    // already positive or zero are left alone and keep their change flags unset.
                    if (row.TaxRate.Value.Value != newValue)
                    {
                        row.TaxRate.Value = newValue;
                        row.TaxRate.CalculatedValue = newValue;
                        row.RowValuesChanged = true;
                        row.RowStatesChanged = true;
                    }
                }
            }
            return true;
        }
    }
}
