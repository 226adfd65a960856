using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculates the total paint costs
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumPaint : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the net totals of the "Lackierung" rows, compared without regard to case, and
        /// checks the result against the read SumPaint.
        /// </summary>
        public SumPaint()
        {
            Name = "SumPaint";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;
            foreach (var row in rows)
            {
                // Emptiness is tested here by equality with the shared Empty instance rather than
                // by IsEmpty, so a field that is empty but not that instance is not skipped.
                if (!Equals(row.TotalPriceNetAfterDiscount, ValidationInputField<decimal?>.Empty) 
                    && row.Category.Value != null && !Equals(row.Category, ValidationInputField<string>.Empty))
                {
                    if (string.Equals(row.Category.Value, "Lackierung", StringComparison.OrdinalIgnoreCase))  
                    {
                        inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }

            }

            var sum = inputs.GetSum();

            // Without any matching row, the calculated value and the state stay as they were.
            if (sum.HasValue)
            {
                container.SumPaint.CalculatedValue = sum;

                //set state for container
                if (container.SumPaint.Value.HasValue &&
                    Math.Abs(container.SumPaint.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.SumPaint.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
