/*
 * Sums the net totals of line items in the "Ersatzteil" or "Altteil" categories and compares that
 * sum with the recognized WageSumParts value. It records CalculatedValue and, when the difference
 * is within Config.SumTolerance, the SafeByCalculation state.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    public class WageSumParts : ValidationCalculationBase
    {
        public WageSumParts()
        {
            Name = "WageSumParts";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;

            foreach (var row in rows)
            {
                // Rows lacking a net total or a usable category are skipped.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.Category.Value == null || row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                // "Ersatzteil" matches in any case, but "Altteil" matches only with this exact
                // capitalization because the comparison is ordinal.
                if (row.Category.Value != null && (row.Category.Value.Equals("Ersatzteil", StringComparison.OrdinalIgnoreCase) || row.Category.Value.Equals("Altteil", StringComparison.Ordinal)))  
                {
                    inputs.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }

            var sum = inputs.GetSum();

            if (sum.HasValue)
            {
                container.WageSumParts.CalculatedValue = sum;

                // The state is set only if a recognized value exists; if it is missing, only
                // CalculatedValue is filled.
                if (container.WageSumParts.Value.HasValue &&
                    Math.Abs(container.WageSumParts.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.WageSumParts.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
