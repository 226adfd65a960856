/*
 * Fills in a line item's net total after discount from its net total before discount and its
 * discount rate. Only rows that have a before-discount total and an empty after-discount total are
 * touched, so rows that already hold a value keep it. The pre-check returns true unconditionally.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Validation.Core.Calculations
{
    public class CalcLineItemNetTotalsWithDiscount : ValidationCalculationBase
    {

        public CalcLineItemNetTotalsWithDiscount()
        {
            Name = "CalcLineItemNetTotalsWithDiscount";
        }

        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            return true;
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            // Rates above 1 are read as percentages and divided by 100. Rates of 1 or below are
            // used as factors as they are, so a rate of exactly 1 yields a total of 0.
            var percentRateFactor = 1;
            foreach (var row in container.LineItems.Rows)
            {
                if (row.TotalPriceNetBeforeDiscount.Value != null && row.TotalPriceNetAfterDiscount.ValueIsEmpty)
                {
                    if ((row.TotalPriceNetBeforeDiscount.Value != null) && (row.DiscountRate.Value != null))
                    {
                        var percentRate = row.DiscountRate.Value;
                        if (percentRate > percentRateFactor)
                        {
                            percentRate = (decimal?)(percentRate / 100.0M);
                        }
                        // Example: a before-discount total of 200 with rate 15 gives 15 / 100 =
                        // 0.15, then 200 * (1 - 0.15) = 170.
                        row.TotalPriceNetAfterDiscount.CalculatedValue = (decimal?)(row.TotalPriceNetBeforeDiscount.Value * (percentRateFactor - percentRate));
                        row.TotalPriceNetAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                    }
                    // These states and RowStatesChanged are set for every row that passed the
                    // outer check, even when there was no discount rate and nothing was
                    // calculated.
                    row.TotalPriceNetAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                    row.TotalPriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;

                    row.RowStatesChanged = true;
                }
            }
        }
    }
}
