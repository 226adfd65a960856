/*
 * Totals a tax amount for line items whose category is exactly "Altteil" and checks that total
 * against the recognized UsedPartTax value. For each such row, the tax rate becomes a factor and
 * is scaled by 0.1. GetLineItemVat then applies it to the net single price, and the result is
 * multiplied by the row count. The sum goes to CalculatedValue, and the state becomes
 * SafeByCalculation only when the recognized value is within Config.SumTolerance.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    public class UsedPartTax : ValidationCalculationBase
    {
        //MWST
        public UsedPartTax()
        {
            Name = "UsedPartTax";
        }
    
        protected override void Calculate(ValidationInputContainer container)
        {
            // Rates above taxFactor are read as percentages and divided by taxQuotient: 19 becomes
            // 0.19, while 0.19 stays 0.19.
            int taxFactor = 1;
            int taxQuotient = 100;
          
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;
            foreach (var row in rows)
            {
                // A row needs a single price, a non-null, non-Empty category and a tax rate, or it
                // is left out of the sum.
                if (row.SinglePriceNetAfterDiscount.IsEmpty || row.Category.Value == null
                    || row.Category.Equals(ValidationInputField<string>.Empty) || row.TaxRate.IsEmpty)
                {
                    continue;
                }

                // The comparison is ordinal, so only this exact spelling and capitalization
                // counts.
                if (row.Category.Value.Equals("Altteil", StringComparison.Ordinal)) 
                {
                    // Estimate tax rate as factor
                    decimal? quotient = row.TaxRate.Value > taxFactor
                        ? row.TaxRate.Value / taxQuotient
                        : row.TaxRate.Value;

                    // Calculate tax
                    decimal? partSum =
                        row.SinglePriceNetAfterDiscount.Value.GetLineItemVat(
                            quotient * (decimal) .1,
                            Config.RoundRate, Config.RoundRateDecimals);

                    // An empty count is treated as 1, so such a row adds its single-item tax once.
                    inputs.Add(row.Count.Value.GetValueOrDefault(1) * partSum);
                }
            }
                var sum = inputs.GetSum();

                if (sum.HasValue)
                {
                    container.UsedPartTax.CalculatedValue = sum;

                    if (container.UsedPartTax.Value.HasValue &&
                        Math.Abs(container.UsedPartTax.Value.Value - sum.Value) <= Config.SumTolerance)
                    {
                        container.UsedPartTax.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                    }
                }
        }
    }
}
