/*
 * For each line item that has a Discount1 amount but no DiscountRate, checks that the discount
 * explains the row total and then computes and stores the missing rate. The discount is tested
 * both as a whole-row amount and as a per-unit amount times Count. If either fits, the four source
 * fields are marked SafeByCalculation and DiscountRate is written as a calculated value. The
 * method returns true whatever the rows hold.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using System;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesFixedDiscount : ValidationBase
    {
        public LineItemValuesFixedDiscount()
        {
            Name = "LineItemValuesFixedDiscount";
        }

        [PreConditionDescription("[SinglePrice] [Count] [TotalPrice] [Discount] ![DiscountRate]")]
        [ValidationDescription("[SinglePrice] - [Discount] = [DiscountRate] * [Count] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Discount] [DiscountRate] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 100 -10 =90 *5 =450; [WRONG] 100 -10 =90 *5 =800")]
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

                // A row that already has a rate is left alone, so this check only fills the rate
                // in.
                if (!row.DiscountRate.IsEmpty)
                {
                    continue;
                }

                // The sign is dropped, so a discount recognised as -10 is used as 10.
                decimal? calculatedDiscount = Math.Abs(row.Discount1.Value.GetValueOrDefault());

                // The undiscounted row total uses Config's product rounding and decimals; a null
                // product skips the row.
                var calculatedSingleTotal = new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, row.Count.Value }.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
                if (!calculatedSingleTotal.HasValue)
                {
                    continue;
                }

                // Both checks are always evaluated, because each result decides below how the rate
                // is derived.
                bool discountByTotalEquealsDiscountValue = this.CheckByTotalDiscount(calculatedSingleTotal, calculatedDiscount, row.TotalPriceNetAfterDiscount.Value);
                bool discountBySingleEquealsDiscountValue = this.CheckBySingleDiscount(calculatedSingleTotal, calculatedDiscount, row.TotalPriceNetAfterDiscount.Value, row.Count.Value);
                if (discountByTotalEquealsDiscountValue
                    || discountBySingleEquealsDiscountValue)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    row.Discount1.Validity = ValidityContainer.SafeByCalculation;

                    decimal? calculatedDiscountRate = null;
                    if (discountByTotalEquealsDiscountValue)
                        calculatedDiscountRate = row.TotalPriceNetAfterDiscount.Value.GetDiscountRate(calculatedDiscount, true, 0);
                    // When both checks pass, the per-unit branch runs last and its rate wins; this
                    // happens with Count 1, where 1 * discount equals the discount. With
                    // SinglePrice 100, Count 5, TotalPrice 450 and Discount1 10, only the per-unit
                    // check passes (a difference of 0 versus 40), so the rate is derived from 100
                    // - 10 = 90 and the discount 10.
                    if (discountBySingleEquealsDiscountValue)
                        calculatedDiscountRate = (row.SinglePriceNetAfterDiscount.Value - calculatedDiscount).GetDiscountRate(calculatedDiscount, true, 0);
                    // The rate is stored as both Value and CalculatedValue, and RowValuesChanged
                    // is set because a value was written.
                    row.DiscountRate.Value = calculatedDiscountRate;
                    row.DiscountRate.CalculatedValue = calculatedDiscountRate;
                    row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Whole-row test: the undiscounted total minus the discount must lie within
        /// ProductTolerance of the recognised total. Null inputs count as zero through
        /// GetValueOrDefault.
        /// </summary>
        private bool CheckByTotalDiscount(decimal? calculatedTotal, decimal? discount, decimal? total)
        {
            decimal difference = calculatedTotal.GetValueOrDefault() - discount.GetValueOrDefault() - total.GetValueOrDefault();

            if (Math.Abs(difference) <= Config.ProductTolerance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-unit test: count times discount, rounded per Config, takes the discount's place in
        /// the same tolerance test; a null product fails the test.
        /// </summary>
        private bool CheckBySingleDiscount(decimal? calculatedTotal, decimal? discount, decimal? total, decimal? count)
        {
            decimal? calculatedDiscount = new List<decimal?> { count, discount }.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
            if (!calculatedDiscount.HasValue)
            {
                return false;
            }

            decimal difference = calculatedTotal.GetValueOrDefault() - calculatedDiscount.Value - total.GetValueOrDefault();

            if (Math.Abs(difference) <= Config.ProductTolerance)
            {
                return true;
            }
            return false;
        }
    }
}
