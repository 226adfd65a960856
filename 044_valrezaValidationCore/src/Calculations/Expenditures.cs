using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    /// <summary>
    /// Sums the net after discount of line items whose tax rate equals the third base rate and
    /// checks the sum against the read Net3.
    /// </summary>
    public class Expenditures : ValidationCalculationBase
    {
        public Expenditures()
        {
            Name = nameof(Expenditures);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            List<decimal?> list = new List<decimal?>();

            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (!row.TaxRate.IsEmpty && !row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    // Compares the raw field value with a factor without scaling, so a rate stored
                    // as a percentage does not match a factor.
                    if (row.TaxRate.Value == Config.BaseTaxRate3AsFactor)
                    {
                        list.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }
            }

            decimal? sum = list.GetSum();

            // With no matching rows the sum is null and Net3 is left untouched.
            if (sum != null)
            {
                container.Net3.CalculatedValue = sum;

                if (container.Net3.Value != null && Math.Abs(container.Net3.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.Net3.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
