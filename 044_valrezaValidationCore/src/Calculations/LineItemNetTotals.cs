/*
 * Derives each line item's discounted gross price from its net price and tax rate, once the net
 * total itself has been confirmed by calculation. The SafeByCalculation state that NetTotal writes
 * is what this pre-check looks for.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class LineItemNetTotals : ValidationCalculationBase
    {
        public LineItemNetTotals()
        {
            Name = "LineItemTotals";
        }

        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            // Both conditions are set in NetTotal.Calculate: a calculated value exists, and it
            // matched the extracted comparison sum within tolerance.
            bool result = container.NetTotal.CalculatedValue.HasValue && container.NetTotal.CalculatedValidatedState == ValidityContainer.SafeByCalculation;

            return result;
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.TotalPriceNetAfterDiscount.Value != null && row.TaxRate.Value != null)
                {
                    decimal? taxRate = row.TaxRate.Value;

                    // A rate above 1 is taken as a percentage, so 7 becomes 0.07, and a net of 100
                    // then gives a gross of 100 × 1.07 = 107.
                    if (taxRate > 1)
                        taxRate = taxRate / 100.0m;

                    row.TotalPriceGrossAfterDiscount.CalculatedValue = row.TotalPriceNetAfterDiscount.Value * (1 + taxRate);
                    row.TotalPriceGrossAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
                // These lines sit outside the null check, so every row's net price is marked
                // SafeByCalculation, including rows whose gross could not be derived.
                row.TotalPriceNetAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                row.RowStatesChanged = true;
            }
        }
    }
}
