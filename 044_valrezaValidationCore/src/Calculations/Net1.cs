/*
 * Sums the discounted net prices of line items whose tax rate matches either
 * Config.BaseTaxRate1AsFactor or its alternative, and stores the sum as the calculated Net1. Net1
 * is marked SafeByCalculation when the extracted value lies within Config.SumTolerance. NetTotal
 * uses the extracted Net1 first when it builds its comparison sum.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class Net1 : ValidationCalculationBase
    {
        public Net1()
        {
            Name = nameof(Net1);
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

                // Rates above 1 are read as percentages: 7 becomes 0.07, while 0.07, and exactly
                // 1, are kept as they are.
                decimal? taxRate = row.TaxRate.Value > base1 ? row.TaxRate.Value / base100 : row.TaxRate.Value;

                if (taxRate != null)
                {
                    if ((taxRate == Config.BaseTaxRate1AsFactor || taxRate == Config.BaseTaxRate1AlternativeAsFactor))
                    {
                        
                        list.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }
            }

            decimal? sum = list.GetSum();
            // With no usable sum the method returns early, leaving Net1's calculated value and
            // state as they were.
            if (sum == null)
                return;

            container.Net1.CalculatedValue = sum;
            if (container.Net1.Value != null && Math.Abs(container.Net1.Value.Value - sum.Value) <= Config.SumTolerance)
            {
                container.Net1.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
            }
        }
    }
}
