using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculates the total wage cost
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumWages : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the "Lohn" rows, compared without regard to case, and checks the result against the
        /// read SumWages.
        /// </summary>
        public SumWages()
        {
            Name = "SumWages";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // Rows without a net total or without a category are skipped.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null
                    || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                if (string.Equals(row.Category.Value, "Lohn", StringComparison.OrdinalIgnoreCase))  
                {
                    inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            var sum = inputs.GetSum();

            // Without a matching row, the calculated value and the state are left unchanged.
            if (sum.HasValue)
            {
                container.SumWages.CalculatedValue = sum;

                if (container.SumWages.Value.HasValue &&
                    Math.Abs(container.SumWages.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.SumWages.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
