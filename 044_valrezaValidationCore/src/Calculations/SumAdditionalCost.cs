using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculates the total additional cost
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumAdditionalCost : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the net totals of all rows whose category is "Nebenkosten", compared without regard
        /// to case, and checks the result against the read SumAdditionalCosts.
        /// </summary>
        public SumAdditionalCost()
        {
            Name = "SumAdditionalCost";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // Rows without a net total or without a category cannot be assigned to a sum, so
                // they are skipped rather than counted as zero.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                if (string.Equals(row.Category.Value, "Nebenkosten", StringComparison.OrdinalIgnoreCase))  
                {
                    inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            var sum = inputs.GetSum();

            // With no matching rows the sum has no value, so neither the calculated value nor the
            // state is touched.
            if (sum.HasValue)
            {
                container.SumAdditionalCosts.CalculatedValue = sum;

                //set state for container
                if (container.SumAdditionalCosts.Value.HasValue &&
                    Math.Abs(container.SumAdditionalCosts.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    // The state is only raised, never lowered; a read total outside SumTolerance
                    // keeps whatever state it had.
                    container.SumAdditionalCosts.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
