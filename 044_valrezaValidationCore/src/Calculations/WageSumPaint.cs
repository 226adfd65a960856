/*
 * Sums the net totals of line items categorized "Lackierung" and checks the sum against the
 * recognized WageSumPaint value. It stores the sum as CalculatedValue and sets SafeByCalculation
 * when the difference is within Config.SumTolerance.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    /// <summary>
    /// Description: Calculate all categories with category paint
    /// </summary>
    public class WageSumPaint : ValidationCalculationBase
    {
        public WageSumPaint()
        {
            Name = "WageSumPaint";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var costs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // Rows without a net total, or with a null or Empty category, contribute nothing.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                // The category is trimmed and compared ignoring case, so " lackierung " still
                // counts.
                if (row.Category.Value != null && row.Category.Value.Trim().Equals("Lackierung", StringComparison.OrdinalIgnoreCase))
                {
                    costs.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            var sum = costs.GetSum();

            if (sum.HasValue)
            {
                // CalculatedValue is written only when GetSum yields a value; otherwise any
                // earlier value stays untouched.
                container.WageSumPaint.CalculatedValue = sum;

                if (container.WageSumPaint.Value.HasValue &&
                    Math.Abs(container.WageSumPaint.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.WageSumPaint.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
