/*
 * Derives a missing single price after discount for each line item from its single price before
 * discount. The discount comes either from a discount rate or from an already known unit discount.
 * Rows that have no before-discount price, or that already have an after-discount price, are left
 * alone. The result is before price minus unit discount plus the row's additional charges spread
 * over its quantity, marked unsafe, and the row is flagged as changed.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Helper;
using System;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateSinglePriceWithoutDiscount : ValidationBase
    {
        public LineItemValuesCalculateSinglePriceWithoutDiscount()
        {
            Name = "LineItemValuesCalculateEPWithoutDiscount";
        }

        /// <summary>
        /// Reports false for every container, so this step is never skipped by the abort check.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // just for calculation
            var quantityDefault = 1;

            foreach (var lineItem in container.LineItems.Rows)
            {
                if (lineItem.SinglePriceNetBeforeDiscount.IsEmpty)
                    continue;

                // if EP exists we dont calculate EP = GP / Quantity
                if (!lineItem.SinglePriceNetAfterDiscount.IsEmpty)
                    continue;

                // A missing quantity is set to 1 and marked unsafe. The value is kept on the row,
                // not just used here.
                if (lineItem.Count.IsEmpty || !lineItem.Count.Value.HasValue)
                {
                    lineItem.Count.Value = quantityDefault;
                    lineItem.Count.Validity = ValidityContainer.UnsafeByCalculation;
                }
                // A zero quantity is skipped because the per-unit charge below divides by the
                // count.
                if (lineItem.Count.Value == 0)
                    continue;

                decimal? unitPriceDiscountValue = null;
                decimal discountTotal = lineItem.GetDiscountTotal();
                decimal additionalChargeTotal = lineItem.GetAdditionalChargeTotal();
                // For negative rows, the totals have their sign flipped before use.
                if (lineItem.IsNegative)
                {
                    discountTotal *= -1;
                    additionalChargeTotal *= -1;
                }
                var discountAndAdditionalChargeTotal = discountTotal + additionalChargeTotal;
                
                // Without a rate, a price is only derived when discounts and charges cancel to
                // zero. Otherwise unitPriceDiscountValue stays null and the row is skipped at the
                // check further down.
                if (lineItem.DiscountRate.IsEmpty || !lineItem.DiscountRate.Value.HasValue)
                {
                    if (discountAndAdditionalChargeTotal == 0)
                    {
                        // assume the beforeVat was the final price
                        if (lineItem.UnitPriceNetDiscount.IsEmpty)
                        {
                            lineItem.SinglePriceNetAfterDiscount.Value = lineItem.SinglePriceNetBeforeDiscount.Value;
                            lineItem.DiscountRate.Value = 0;
                        }
                        else
                        {
                            unitPriceDiscountValue = lineItem.UnitPriceNetDiscount.Value;
                            lineItem.SinglePriceNetAfterDiscount.Value = lineItem.SinglePriceNetBeforeDiscount.Value - unitPriceDiscountValue;
                            lineItem.SinglePriceNetAfterDiscount.Validity = ValidityContainer.UnsafeByCalculation;
                            // This rate is a fraction, not a percent. For example, before 10 and
                            // after 8 gives 0.2.
                            lineItem.DiscountRate.Value = (lineItem.SinglePriceNetBeforeDiscount.Value - lineItem.SinglePriceNetAfterDiscount.Value) / lineItem.SinglePriceNetBeforeDiscount.Value;
                        }

                        lineItem.RowStatesChanged = true;
                    }
                }
                else
                {
                    // With a rate, the unit discount is the before price times the factor
                    // DiscountRateHelper returns for that rate.
                    var unitPriceDiscountFactor = DiscountRateHelper.GetPercentRateFactor(lineItem.DiscountRate.Value, true, 1);
                    unitPriceDiscountValue = lineItem.SinglePriceNetBeforeDiscount.Value * unitPriceDiscountFactor;
                }

                if (unitPriceDiscountValue.HasValue)
                {
                    // The unit discount is stored as an absolute value rounded to 4 places, so the
                    // subtraction below always lowers the price.
                    unitPriceDiscountValue = Math.Abs(unitPriceDiscountValue.Value.Round(4, RoundingMode.Mercantile));

                    lineItem.UnitPriceNetDiscount.Value = unitPriceDiscountValue;
                }

                if (!unitPriceDiscountValue.HasValue)
                    continue;

                // calculate the EP
                var unitPriceBackupChargeValue = additionalChargeTotal / lineItem.Count.Value;
                // For example, before 10, unit discount 2, charge total 3 and count 3 give 10 - 2
                // + 1 = 9. When a known unit discount was used above, this overwrites the value
                // set there with one that includes charges.
                lineItem.SinglePriceNetAfterDiscount.Value = lineItem.SinglePriceNetBeforeDiscount.Value - unitPriceDiscountValue + unitPriceBackupChargeValue;
                lineItem.SinglePriceNetAfterDiscount.Validity = ValidityContainer.UnsafeByCalculation;

                lineItem.RowStatesChanged = true;
            }

            return true;
        }
    }
}
