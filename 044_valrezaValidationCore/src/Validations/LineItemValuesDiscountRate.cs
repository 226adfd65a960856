/*
 * For each line item, checks that DiscountRate explains the row total and, when it does, writes
 * the per-unit discount into Discount1. Each row needs SinglePriceNetAfterDiscount, Count,
 * TotalPriceNetAfterDiscount and DiscountRate. A row that fails any step is skipped and the next
 * row is tried. The method returns true whatever the rows hold, so its result never signals a
 * mismatch.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.AF.Common.Extensions;
using valreza.Validation.Core.Input;
using System;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesDiscountRate : ValidationBase
    {
        public LineItemValuesDiscountRate()
        {
            Name = "LineItemValuesDiscountRate";
        }

        [PreConditionDescription("[SinglePrice] [Count] [TotalPrice] [Discount] ![DiscountRate]")]
        [ValidationDescription("[SinglePrice] - [Discount] = [DiscountRate] * [Count] - [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Discount] [DiscountRate] [Count] [TotalPrice] [Difference]")]
        [CellExampleDescription("[SAFE] 100 -10 =90 *5 -450 =0; [WRONG] 100 -10 =90 *5 -800 =-350")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.SinglePriceNetAfterDiscount.IsEmpty
                    || row.Count.IsEmpty
                    || row.TotalPriceNetAfterDiscount.IsEmpty
                    || row.DiscountRate.IsEmpty)
                {
                    continue;
                }

                //Zeige-mir-deinen-Rechenweg wird nicht umgewandelt 
                if (!row.Discount1.IsEmpty && row.Discount1.IsUserInput)
                {
                    continue;
                }

                // The rate is turned into a factor by DiscountRateHelper; the trace further down
                // assumes a factor of 0.1.
                decimal? discountRateFactor = DiscountRateHelper.GetPercentRateFactor(row.DiscountRate.Value, true, 1);

                // The per-unit discount is SinglePrice times the factor, rounded down to four
                // places; a null product skips the row.
                decimal? calculatedDiscount = new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, discountRateFactor }.CalculateProduct(Config.RoundProduct, 4, RoundingMode.Down);
                if (!calculatedDiscount.HasValue)
                {
                    continue;
                }

                // The row total before discount is Count times SinglePrice, also rounded down to
                // four places.
                decimal? calculatedTotal = new List<decimal?> { row.Count.Value, row.SinglePriceNetAfterDiscount.Value }.CalculateProduct(Config.RoundProduct, 4, RoundingMode.Down);
                if (!calculatedTotal.HasValue)
                {
                    continue;
                }

                // The total discount for the row is the per-unit discount times Count.
                decimal? calculatedModifiedTotal = new List<decimal?> { calculatedDiscount, row.Count.Value }.CalculateProduct(Config.RoundProduct, 4, RoundingMode.Down);
                if (!calculatedModifiedTotal.HasValue)
                {
                    continue;
                }

                // The total discount is taken by absolute value, so a negative factor still
                // reduces the total. Trace with SinglePrice 100, Count 5, TotalPrice 450 and
                // factor 0.1: the discount is 10, the total 500 and the total discount 50, so the
                // difference is |500 - 50 - 450| = 0.
                decimal difference = Math.Abs(calculatedTotal.Value - Math.Abs(calculatedModifiedTotal.Value) - row.TotalPriceNetAfterDiscount.Value.GetValueOrDefault());
                
                // A fixed 0.05 bound is used here, not Config.ProductTolerance.
                if (difference <= 0.05m)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                    // Discount1 gets the positive per-unit discount rounded down to two places,
                    // e.g. 10.0000 becomes 10.00. The same value goes into CalculatedValue, and
                    // RowValuesChanged is set because a value was written.
                    row.Discount1.Value = Math.Abs(calculatedDiscount.Value).Round(2, RoundingMode.Down);
                    row.Discount1.CalculatedValue = row.Discount1.Value;
                    row.Discount1.Validity = ValidityContainer.SafeByCalculation;
                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;
                }
            }

            return true;
        }
    }
}
