/*
 * Checks each line item's net totals against its own discounts and charges and marks the fields
 * safe when they agree. For such rows it also fills an empty discount rate as a percent. The
 * signed discount and charge totals of all rows are accumulated along the way. At the end they are
 * compared with the header discount and charge sums, and every row's discount or charge fields are
 * marked safe on a match. The check always returns true.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Dieser Check prüft die geschätzen Rabatte und Aufschläge in den Positionen. Vorraussetzung ist, dass wir
    /// wissen welche Booking Direction der Belegung zugrundeliegt.
    /// </summary>
    public class LineItemValuesUpTo4FixedDiscounts : ValidationBase
    {
        public LineItemValuesUpTo4FixedDiscounts()
        {
            Name = "LineItemValuesUpTo4FixedDiscounts";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var quantityDefault = 1;
            decimal discountTotal = 0;
            decimal additionalChargeTotal = 0;

            foreach (var lineItem in container.LineItems.Rows)
            {
                // Rows lacking either net total are skipped and add nothing to the document totals
                // below.
                if (!lineItem.TotalPriceNetAfterDiscount.Value.HasValue || !lineItem.TotalPriceNetBeforeDiscount.Value.HasValue)
                    continue;

                decimal lineDiscountTotal = lineItem.GetDiscountTotal();
                decimal lineAdditionalChargeTotal = lineItem.GetAdditionalChargeTotal();
                if (lineItem.IsNegative)
                {
                    lineDiscountTotal *= -1;
                    lineAdditionalChargeTotal *= -1;
                }

                // Totals are accumulated for every row with both net totals, whether or not the
                // row's own check below succeeds.
                discountTotal += lineDiscountTotal;
                additionalChargeTotal += lineAdditionalChargeTotal;

                // Absolute values make the check independent of sign. For example, before 100,
                // discounts 15 and charges 5 give 90, which must match an after total of 90.
                decimal amountGoods = Math.Abs(lineItem.TotalPriceNetBeforeDiscount.Value.Value) - Math.Abs(lineDiscountTotal) + Math.Abs(lineAdditionalChargeTotal);
                if (amountGoods.IsSimilar(Math.Abs(lineItem.TotalPriceNetAfterDiscount.Value.Value), Config.SumTolerance))
                {
                    lineItem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.TotalPriceNetBeforeDiscount.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount1.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount2.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount3.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount4.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge1.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge2.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge3.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge4.Validity = ValidityContainer.SafeByCalculation;

                    try
                    {
                        // The try catches a zero before-discount total, which throws on division.
                        var amountFactor = lineItem.TotalPriceNetAfterDiscount.Value / lineItem.TotalPriceNetBeforeDiscount.Value;

                        decimal defaultCount = quantityDefault;
                        // Rate in percent from after/before, e.g. 80/100 = 0.8 gives 20.
                        var discountRate = ((defaultCount - amountFactor) * 100.0m);

                        // A rate already present is kept, even though the row's prices were just
                        // confirmed.
                        if (lineItem.DiscountRate.IsEmpty)
                        {
                            lineItem.DiscountRate.Value = discountRate;
                            lineItem.DiscountRate.CalculatedValue = discountRate;
                            lineItem.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here only loses the rate; the safe states set above stay in
                        // place.
                        Log.Error(ex);// never fail because of this if something is wrong with prices
                    }

                    lineItem.RowValuesChanged = true;
                    lineItem.RowStatesChanged = true;

                }
            }

            // The signed accumulated total is compared here, not its absolute value. On a match,
            // the discount fields of every row are marked safe, including rows skipped in the loop
            // above.
            if (container.SumDiscount.Value.HasValue && discountTotal.IsSimilar(container.SumDiscount.Value.Value, Config.SumTolerance))
            {
                container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;

                foreach (var lineItem in container.LineItems.Rows)
                {
                    lineItem.Discount1.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount2.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount3.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.Discount4.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.RowValuesChanged = true;
                    lineItem.RowStatesChanged = true;
                }
            }

            // Same as for discounts, applied to the additional-charge sum and the charge fields of
            // every row.
            if (container.AdditionalChargeTotal.Value.HasValue && additionalChargeTotal.IsSimilar(container.AdditionalChargeTotal.Value.Value, Config.SumTolerance))
            {
                container.AdditionalChargeTotal.Validity = ValidityContainer.SafeByCalculation;

                foreach (var lineItem in container.LineItems.Rows)
                {
                    lineItem.AdditionalCharge1.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge2.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge3.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.AdditionalCharge4.Validity = ValidityContainer.SafeByCalculation;
                    lineItem.RowValuesChanged = true;
                    lineItem.RowStatesChanged = true;
                }
            }

            return true;
        }
    }
}
