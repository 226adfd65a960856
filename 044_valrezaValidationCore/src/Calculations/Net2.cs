/*
 * Works like Net1, but for the second configured base rate and its alternative. The discounted net
 * prices of matching rows are summed into the calculated Net2, which is marked SafeByCalculation
 * when the extracted Net2 is within Config.SumTolerance. NetTotal uses the extracted Net2 as its
 * comparison sum when Net1 is empty.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class Net2 : ValidationCalculationBase
    {
        public Net2()
        {
            Name = nameof(Net2);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            decimal base1 = 1;
            decimal base100 = 100;
            
            List<decimal?> list = new List<decimal?>();

            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.TaxRate.IsEmpty)
                    continue;

                decimal? taxRate = row.TaxRate.Value > base1 ? row.TaxRate.Value / base100 : row.TaxRate.Value;

                // There is no separate null check here, unlike Net1: a null rate fails both
                // comparisons unless a configured factor is itself null, since nullable equality
                // treats two nulls as equal.
                if ((taxRate == Config.BaseTaxRate2AsFactor || taxRate == Config.BaseTaxRate2AlternativeAsFactor))
                {
                    list.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            decimal? sum = list.GetSum();
            // An empty sum ends the method before Net2 is touched.
            if (sum == null)
                return;

            container.Net2.CalculatedValue = sum;
            if (container.Net2.Value != null && Math.Abs(container.Net2.Value.Value - sum.Value) <= Config.SumTolerance)
            {
                container.Net2.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
            }
        }
    }
}
