/*
 * Derives a document-level discount total from the line items and checks it against the captured
 * sum. Calculate adds up the four discount fields of each qualifying row, totals those row sums
 * with GetSum, and stores the result as SumDiscount's calculated value. It then marks SumDiscount
 * as validated by calculation when the captured value lies within Config.SumTolerance of that
 * total.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    public class SumDiscountByNetAndGross : ValidationCalculationBase
    {
        public SumDiscountByNetAndGross()
        {
            Name = nameof(SumDiscountByNetAndGross);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var sumGrossMinusNetValues = new List<decimal?>();
            foreach (var row in container.LineItems.Rows)
            {
                // A row counts only when both after-discount totals and at least one discount are
                // present; other rows add nothing.
                if (!row.TotalPriceGrossAfterDiscount.IsEmpty && !row.TotalPriceNetAfterDiscount.IsEmpty && (!row.Discount1.IsEmpty || !row.Discount2.IsEmpty || !row.Discount3.IsEmpty || !row.Discount4.IsEmpty))
                {
                    // Null discount values count as zero, so Discount1 of 2 and Discount3 of 3
                    // give 5.
                    var sumGrossNetDiff = (row.Discount1.Value ?? 0) + (row.Discount2.Value ?? 0) + (row.Discount3.Value ?? 0) + (row.Discount4.Value ?? 0);

                    if ((row.TotalPriceGrossAfterDiscount.Value - row.TotalPriceNetAfterDiscount.Value) == sumGrossNetDiff)
                    {
                        sumGrossMinusNetValues.Add(sumGrossNetDiff);
                    }
                    else
                    {
                        sumGrossMinusNetValues.Add(sumGrossNetDiff);
                    }
                }
            }

            var sumGrossMinusNet = sumGrossMinusNetValues.GetSum();
            if (sumGrossMinusNet != null)
            {
                container.SumDiscount.CalculatedValue = sumGrossMinusNet;
                // The tolerance check is inclusive: row sums of 5 and 1.5 give 6.5, and a captured
                // 6.45 with a tolerance of 0.1 differs by 0.05 and passes.
                if (container.SumDiscount.Value != null && Math.Abs(container.SumDiscount.Value.Value - sumGrossMinusNet.Value) <= Config.SumTolerance)
                {
                    container.SumDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
