/*
 * Sums the net totals of line items categorized "Lohn" or "TÜV", compared ignoring case, and
 * checks the total against the recognized WageSumWages value. The sum becomes CalculatedValue, and
 * SafeByCalculation is set only when the recognized value lies within Config.SumTolerance.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    /// <summary>
    /// Description: Calculate all categories with category wage or wage tuev
    /// </summary>
    public class WageSumWages : ValidationCalculationBase
    {
        public WageSumWages()
        {
            Name = "WageSumWages";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // A row counts only if it has a net total and a category that is neither null nor
                // Empty.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                if (row.Category.Value != null && (row.Category.Value.Equals("Lohn", StringComparison.OrdinalIgnoreCase) || row.Category.Value.Equals("TÜV", StringComparison.OrdinalIgnoreCase)))  
                {
                    inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            var sum = inputs.GetSum();

            if (sum.HasValue)
            {
                container.WageSumWages.CalculatedValue = sum;

                // Example: a recognized 300.00 against a computed 300.01 is accepted when
                // SumTolerance is 0.01 or more, since the absolute difference is 0.01.
                if (container.WageSumWages.Value.HasValue &&
                    Math.Abs(container.WageSumWages.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.WageSumWages.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
