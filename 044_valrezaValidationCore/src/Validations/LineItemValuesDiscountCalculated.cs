/*
 * Checks each line item's prices against a discount rate shared across the table. Where they
 * agree, the row is marked safe by calculation and its discount rate and discount amount are
 * filled in. GetCalculatedDiscount first derives a single common rate from all rows. Validate then
 * combines each row's single price, count and that rate into an expected total, and compares it,
 * after subtracting the row's discount, with the stated net total. Rows missing a price or count,
 * or already carrying both a discount rate and a discount amount, are skipped.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesDiscountCalculated : ValidationBase
    {
        /// <summary>
        /// Receives exceptions thrown while checking a single row, so one failing row does not stop
        /// the rest.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(LineItemValuesDiscountCalculated));

        public LineItemValuesDiscountCalculated()
        {
            Name = nameof(LineItemValuesDiscountCalculated);
        }

        [PreConditionDescription("[SinglePrice] [Count] [TotalPrice] ![Discount] ![DiscountRate]")]
        [ValidationDescription("[SinglePrice] - [Discount] = [DiscountRate] * [Count] - [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Discount] [DiscountRate] [Count] [TotalPrice] [Difference]")]
        [CellExampleDescription("[SAFE] 100 -10 =90 *5 -450 =0; [WRONG] 100 -10 =90 *5 -800 =-350")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (row.SinglePriceNetAfterDiscount.IsEmpty ||
                    row.Count.IsEmpty ||
                    row.TotalPriceNetAfterDiscount.IsEmpty ||
                    (!row.DiscountRate.IsEmpty &&
                    !row.Discount1.IsEmpty))
                {
                    continue;
                }

                try
                {
                    // The common rate depends only on prices and counts, which this loop never
                    // changes, so every row gets the same result.
                    var calculatedDiscount = GetCalculatedDiscount(container.LineItems);
                    if (!calculatedDiscount.HasValue)
                    {
                        // Without a common rate no row can be checked, so the whole validation
                        // ends here while still reporting success.
                        return true;
                    }

                    var test = new List<decimal?>()
                    {
                        row.SinglePriceNetAfterDiscount.Value,
                        row.Count.Value,
                        calculatedDiscount
                    };

                    var actualTotalPrice = test.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
                    if (actualTotalPrice == null)
                        continue;

                    // Example: an expected total of 450, an empty discount treated as 0 and a
                    // stated total of 450 give a difference of 0, which is within any non-negative
                    // tolerance.
                    if (Math.Abs(actualTotalPrice.Value - (row.Discount1.Value ?? 0) - (row.TotalPriceNetAfterDiscount.Value ?? 0)) <= Config.ProductTolerance)
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.DiscountRate.Value = calculatedDiscount;
                        row.DiscountRate.CalculatedValue = calculatedDiscount;
                        row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                        row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;

                        // The discount is rewritten as stated total minus expected total, so with
                        // an expected 450 and a stated 460 it becomes 10.
                        row.Discount1.Value = (row.TotalPriceNetAfterDiscount.Value - actualTotalPrice);
                        row.Discount1.CalculatedValue = (row.TotalPriceNetAfterDiscount.Value - actualTotalPrice);

                        row.Discount1.Validity = ValidityContainer.SafeByCalculation;

                        row.RowStatesChanged = true;
                        row.RowStatesChanged = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }

            return true;
        }

        // the one discount rate shared by enough rows to pass the threshold
        private decimal? GetCalculatedDiscount(ValidationInputTable table)
        {
            var discountRates = new List<decimal>();

            foreach (var row in table.Rows)
            {
                var discountRate = row.TotalPriceNetAfterDiscount.Value.GetDiscountRate(
                    row.SinglePriceNetAfterDiscount.Value,
                    row.Count.Value,
                    Config.RoundRate,
                    Config.RoundRateDecimals);

                if (discountRate.HasValue)
                {
                    discountRates.Add(discountRate.Value);
                }
            }

            var grouped =
                from v in discountRates
                group v by v;

            var commonDiscountRates = new List<decimal>();

            foreach (var group in grouped)
            {
                // Each group's share is taken against all rows, including those that yielded no
                // rate: with 10 rows of which 7 share 0.9, the share is 0.7 and passes a threshold
                // of 0.6.
                var relation = (decimal)group.Count() / table.Rows.Count;
                if (relation >= Config.DiscountRateCalculationThreshold)
                {
                    commonDiscountRates.Add(group.Key);
                }
            }

            // Null is returned both when no rate reaches the threshold, as with an empty table,
            // and when two or more do.
            return commonDiscountRates.Count == 1 ? commonDiscountRates[0] : (decimal?)null;
        }
    }
}
