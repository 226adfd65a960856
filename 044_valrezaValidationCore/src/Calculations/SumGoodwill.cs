using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description:
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumGoodwill : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the "Kulanz" rows and checks the result against the read SumGoodwill.
        /// </summary>
        public SumGoodwill()
        {
            Name = "SumGoodwill";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null
                    || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                // Unlike the other category sums, this match is case-sensitive, so "kulanz" is not
                // counted.
                if (string.Equals(row.Category.Value, "Kulanz", StringComparison.Ordinal))  
                {
                    // The absolute value is used so that goodwill printed as a negative line and
                    // goodwill printed as a positive line both give the same positive sum, e.g.
                    // -50 and 30 give 80.
                    inputs.Add(Math.Abs(row.TotalPriceNetAfterDiscount.Value.GetValueOrDefault()));
                }
            }

            var sum = inputs.GetSum();

            // The read total only counts as confirmed when it lies within SumTolerance of the sum.
            if (sum.HasValue)
            {
                container.SumGoodwill.CalculatedValue = sum;

                //set state for the container
                if (container.SumGoodwill.Value.HasValue &&
                    Math.Abs(container.SumGoodwill.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.SumGoodwill.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
