/*
 * Fills in a line item's net unit price after discount from its net unit price before discount and
 * its discount rate. Only rows that have a before-discount unit price and an empty after-discount
 * unit price are touched, so rows that already hold a value keep it. The pre-check returns true
 * unconditionally.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Validation.Core.Calculations
{
    public class CalcLineItemNetUnitPricesWithDiscount : ValidationCalculationBase
    {

        public CalcLineItemNetUnitPricesWithDiscount()
        {
            Name = "CalcLineItemNetUnitPricesWithDiscount";
        }

        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            return true;
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            // Rates above 1 are treated as percentages and divided by 100. Rates of 1 or below are
            // used directly as factors.
            var percentRateFactor = 1;
            foreach (var row in container.LineItems.Rows)
            {
                if (row.SinglePriceNetBeforeDiscount.Value != null && row.SinglePriceNetAfterDiscount.ValueIsEmpty)
                {
                    if ((row.SinglePriceNetBeforeDiscount.Value != null) &&  (row.DiscountRate.Value != null))
                    {
                        var percentRate = row.DiscountRate.Value;
                        if (percentRate > percentRateFactor)
                        {
                            percentRate = (decimal?)(percentRate / 100.0M);
                        }
                        // Example: a unit price of 12.50 with rate 0.2, already a factor, gives
                        // 12.50 * (1 - 0.2) = 10.00. A rate of 20 gives the same result after
                        // dividing by 100.
                        row.SinglePriceNetAfterDiscount.CalculatedValue = (decimal?)(row.SinglePriceNetBeforeDiscount.Value * (percentRateFactor - percentRate));
                        row.SinglePriceNetAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                    }
                    // The states and the row flag are set whenever the outer check passed, whether
                    // or not a discount rate allowed a value to be calculated.
                    row.SinglePriceNetAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;

                    row.RowStatesChanged = true;
                }
            }
        }
    }
}
