/*
 * Adds up the net totals of line items in the "Nebenkosten" category and compares the result with
 * the recognized WageSumAdditionalCosts value. The sum is stored as CalculatedValue. The field is
 * marked SafeByCalculation only when a recognized value exists and lies within Config.SumTolerance
 * of the sum; otherwise its state is left as it was.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculates the total wage additional cost
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class WageSumAdditionCosts : ValidationCalculationBase
    {
        public WageSumAdditionCosts()
        {
            Name = "WageSumAdditionCosts";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var additionalCosts = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // A row is not counted if its total or category equals the Empty field, or if its
                // category text is null.
                if (!Equals(row.TotalPriceNetAfterDiscount, ValidationInputField<decimal?>.Empty) && row.Category.Value != null && !Equals(row.Category, ValidationInputField<string>.Empty))
                {
                    // The comparison ignores case, so "NEBENKOSTEN" and "nebenkosten" both count.
                    if (string.Equals(row.Category.Value, "Nebenkosten", StringComparison.OrdinalIgnoreCase))  
                    {
                        additionalCosts.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }
            }

            var sum = additionalCosts.GetSum();

            if (sum.HasValue)
            {
                container.WageSumAdditionalCosts.CalculatedValue = sum;

                // Example: a recognized 150.00 and a computed 149.98 pass if SumTolerance is at
                // least 0.02.
                if (container.WageSumAdditionalCosts.Value.HasValue &&
                    Math.Abs(container.WageSumAdditionalCosts.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.WageSumAdditionalCosts.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
