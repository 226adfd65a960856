/*
 * For each line item, checks that an existing Discount1 amount and DiscountRate agree with the
 * row's single price, count and total, marking all five fields SafeByCalculation on a match.
 * Discount1 is first tried as a discount on the whole row, then as a per-unit discount multiplied
 * by Count. The matching total discount is turned into a rate and compared with DiscountRate. Only
 * validities are written, never values, and the method returns true for any row contents.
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
    public class LineItemValuesDiscountRateAndValue : ValidationBase
    {
        public LineItemValuesDiscountRateAndValue()
        {
            Name = "LineItemValuesDiscountRateAndValue";
        }

        [PreConditionDescription("[SinglePrice] [Count] [TotalPrice] [Discount] [DiscountRate]")]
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
                    || row.Discount1.IsEmpty)
                {
                    continue;
                }

                // Both the amount and the rate must be present, since the rate comparison below
                // uses both.
                if (row.DiscountRate.IsEmpty)
                {
                    continue;
                }
                // The sign of Discount1 is dropped, so -10 and 10 are treated alike.
                decimal? calculatedDiscount = Math.Abs(row.Discount1.Value.GetValueOrDefault());

                // This is the undiscounted row total, rounded down to six places; a null product
                // skips the row.
                decimal? calculatedTotal = new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, row.Count.Value }.CalculateProduct(Config.RoundProduct, 6, RoundingMode.Down);
                if (!calculatedTotal.HasValue)
                {
                    continue;
                }

                decimal? calculatedDiscountTotal;
                // The || short-circuits, so the per-unit check runs only if the whole-row check
                // fails, and calculatedDiscountTotal comes from whichever check passed. With
                // SinglePrice 100, Count 5, TotalPrice 450 and Discount1 10, the whole-row check
                // sees |500 - 10 - 450| = 40 and fails unless ProductTolerance is that large. The
                // per-unit check finds 5 * 10 = 50 and |500 - 50 - 450| = 0, giving a total
                // discount of 50.
                if (this.CheckByTotalDiscount(calculatedTotal, calculatedDiscount, row.TotalPriceNetAfterDiscount.Value, out calculatedDiscountTotal)
                 || this.CheckBySingleDiscount(calculatedTotal, calculatedDiscount, row.TotalPriceNetAfterDiscount.Value, row.Count.Value, out calculatedDiscountTotal))
                {
                    // A zero or missing total discount leaves nothing to derive a rate from, so
                    // the row stays unmarked.
                    if (!calculatedDiscountTotal.HasValue || calculatedDiscountTotal.Value == 0m)
                    {
                        continue;
                    }

                    // The rate is derived from the row total and the total discount, kept to six
                    // places and rounded down; a null result skips the row.
                    decimal? calculatedDiscountRate = row.TotalPriceNetAfterDiscount.Value.GetDiscountRate(calculatedDiscountTotal, true, 6, RoundingMode.Down);
                    if (!calculatedDiscountRate.HasValue)
                    {
                        continue;
                    }

                    //Delta von Berechnung und Inputvalue - durch teilen von Discounts entsteht entsprechende rundungsdifferenzen
                    decimal? percentRateFactor = DiscountRateHelper.GetPercentRateFactor(row.DiscountRate.Value, true, 1);
                    // The derived rate is compared with the absolute factor of the stated rate;
                    // 0.099 is a fixed bound, independent of Config.
                    decimal diff = Math.Abs(calculatedDiscountRate.Value - Math.Abs(percentRateFactor.Value));
                    if (diff <= 0.099m)
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.Discount1.Validity = ValidityContainer.SafeByCalculation;
                        row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                        // Only RowStatesChanged is set, because no row value was written.
                        row.RowStatesChanged = true;
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Treats the discount as covering the whole row. The check passes when the calculated
        /// total minus |discount| lies within ProductTolerance of the total, and then hands the
        /// discount back unchanged as the total discount; otherwise the out value is null.
        /// </summary>
        private bool CheckByTotalDiscount(decimal? calculatedTotal, decimal? discount, decimal? total, out decimal? calculatedDiscountTotal)
        {
            decimal difference = Math.Abs(calculatedTotal.GetValueOrDefault() - Math.Abs(discount.GetValueOrDefault()) - total.GetValueOrDefault());

            if (difference <= Config.ProductTolerance)
            {
                calculatedDiscountTotal = discount;
                return true;
            }
            else
            {
                calculatedDiscountTotal = null;
                return false;
            }
        }

        /// <summary>
        /// Treats the discount as per-unit: it is multiplied by count under Config.RoundProduct to
        /// six places, then put through the same tolerance test. The out value stays null on any
        /// failure, including a null product.
        /// </summary>
        private bool CheckBySingleDiscount(decimal? calculatedTotal, decimal? discount, decimal? total, decimal? count, out decimal? calculatedDiscountTotal)
        {
            calculatedDiscountTotal = null;

            decimal? calculatedDiscount = new List<decimal?> { count, discount }.CalculateProduct(Config.RoundProduct, 6);
            if (!calculatedDiscount.HasValue)
            {
                return false;
            }

            decimal difference = Math.Abs(calculatedTotal.GetValueOrDefault() - Math.Abs(calculatedDiscount.Value) - total.GetValueOrDefault());

            if (difference <= Config.ProductTolerance)
            {
                calculatedDiscountTotal = calculatedDiscount;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
