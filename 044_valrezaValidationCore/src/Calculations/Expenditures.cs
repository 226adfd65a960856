/*
 * Sums the discounted net prices of line items whose tax rate, once normalised to a factor, equals
 * Config.BaseTaxRate3AsFactor, and stores that sum as the calculated Net3 value. When the
 * extracted Net3 lies within Config.SumTolerance of the sum, Net3 is marked SafeByCalculation.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class Expenditures : ValidationCalculationBase
    {
        public Expenditures()
        {
            Name = nameof(Expenditures);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            List<decimal?> list = new List<decimal?>();

            // A row that lacks either a tax rate or a net price is skipped, so it adds nothing to
            // the sum.
            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (!row.TaxRate.IsEmpty && !row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    // Rates above 1 are percentages, so they are scaled to a factor before
                    // comparing, as in Net1 and Net2.
                    if ((row.TaxRate.Value > 1 ? row.TaxRate.Value / 100m : row.TaxRate.Value) == Config.BaseTaxRate3AsFactor)
                    {
                        list.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }
            }

            decimal? sum = list.GetSum();

            // A null sum leaves Net3 untouched: neither its calculated value nor its validated
            // state is written.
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
