/*
 * Adds up the discounted gross price of every line item and records the result as the calculated
 * gross total. The extracted GrossTotal is marked SafeByCalculation when it differs from that
 * result by no more than Config.SumTolerance.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class GrossTotal : ValidationCalculationBase
    {
        public GrossTotal()
        {
            Name = nameof(GrossTotal);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            decimal? calculatedTotal = container.LineItems.Rows.GetSum((x) => x.TotalPriceGrossAfterDiscount.ValueNotNullOrDefault);
            // Unlike the net calculations, this assigns the calculated value even when the sum is
            // null, which overwrites any earlier calculated gross total.
            container.GrossTotal.CalculatedValue = calculatedTotal;

            if (container.GrossTotal.Value != null && calculatedTotal != null)
            {
                if (Math.Abs(container.GrossTotal.Value.Value - calculatedTotal.Value) <= Config.SumTolerance)
                {
                    container.GrossTotal.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
