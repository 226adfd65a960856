using System;
using System.Collections.Generic;
using valreza.Validation.Core.Helper;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Calculations
{
    /* Description:
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class SumDiscount : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the discount of every row that has a single price, a count and either an absolute
        /// discount or a discount rate.
        /// </summary>
        public SumDiscount()
        {
            Name = "SumDiscount";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var inputs = new List<decimal?>();

            foreach (var row in container.LineItems.Rows)
            {
                //no value available -> can not validate
                if (row.SinglePriceNetAfterDiscount.IsEmpty
                    || row.Count.IsEmpty
                    || (row.Discount1.IsEmpty && row.DiscountRate.IsEmpty))
                {
                    continue;
                }

                decimal? discount = row.Discount1.Value;
                var factors = new List<decimal?>();

                // Without an absolute discount the rate is turned into a factor and multiplied by
                // count and single price, e.g. 10 % of 3 x 20.00 gives 6.00.
                if (discount == null)
                {
                    decimal? discountFactor = DiscountRateHelper.GetPercentRateFactor(row.DiscountRate.Value);

                    factors.Add(discountFactor);
                    factors.Add(row.Count.Value);
                    factors.Add(row.SinglePriceNetAfterDiscount.Value);
                }
                else
                {
                    factors.Add(row.SinglePriceNetAfterDiscount.Value);
                    factors.Add(discount);
                }
                // The product is computed here; the discount read from the row is added to the sum
                // below when present.
                var discountCalculation = factors.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);

                // For rows that only have a rate, the computed product is added to the sum.
                inputs.Add(discount ?? discountCalculation);
            }

            var sum = inputs.GetSum();

            // No usable rows means no value, so neither the calculated value nor the state is
            // changed.
            if (sum.HasValue)
            {
                container.SumDiscount.CalculatedValue = sum;

                //set state of the container
                if (container.SumDiscount.Value.HasValue &&
                    Math.Abs(container.SumDiscount.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.SumDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
