using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculates the total parts cost
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumParts : ValidationCalculationBase
    {
        /// <summary>
        /// Sums new parts ("Ersatzteil", compared without regard to case) together with old parts
        /// ("Altteil", compared case-sensitively) into SumParts.
        /// </summary>
        public SumParts()
        {
            Name = "SumParts";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;
            foreach (var row in rows)
            {
                if (!Equals(row.TotalPriceNetAfterDiscount, ValidationInputField<decimal?>.Empty) 
                    && row.Category.Value != null && !Equals(row.Category, ValidationInputField<string>.Empty))
                {
                    // The two categories use different comparisons, so "altteil" in lower case is
                    // not counted while "ersatzteil" is.
                    if (string.Equals(row.Category.Value, "Ersatzteil", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(row.Category.Value, "Altteil", StringComparison.Ordinal))  
                    {
                        inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }

            }

            var sum = inputs.GetSum();

            // Without any matching row, SumParts is left unchanged.
            if (sum.HasValue)
            {
                container.SumParts.CalculatedValue = sum;

                //Setzen des Status des Containers
                if (container.SumParts.Value.HasValue &&
                    Math.Abs(container.SumParts.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.SumParts.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
