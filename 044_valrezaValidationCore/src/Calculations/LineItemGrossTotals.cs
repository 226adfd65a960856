/*
 * Derives net line item amounts from gross amounts and each row's tax rate. It runs only after the
 * document's gross total has been calculated and marked SafeByCalculation. For each row it
 * computes the net total from the gross total and fills a missing gross unit price from the gross
 * total and the quantity. For gross unit prices whose source is training, it also derives the net
 * unit price. Every row's gross total is then marked SafeByCalculation and the row is flagged as
 * changed.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Calculations
{
    public class LineItemGrossTotals : ValidationCalculationBase
    {
        public LineItemGrossTotals()
        {
            Name = "LineItemGrossTotals";
        }

        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            var foundFactor = container.GrossTotal.CalculatedValue.HasValue && container.GrossTotal.CalculatedValidatedState == CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;

            return foundFactor;
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            var percentRateFactor = 1;
            foreach (var row in container.LineItems.Rows)
            {
                var taxRate = row.TaxRate.Value;
                // Tax rates above 1 are percentages, so 19 becomes 0.19. A null rate stays null
                // and blocks both net calculations below.
                if (taxRate > percentRateFactor)
                {
                    taxRate = (decimal?)(taxRate / 100.0M);
                }

                if (row.TotalPriceGrossAfterDiscount.Value != null && taxRate != null)
                {
                    // Example: a gross total of 119 with rate 0.19 gives 119 / (1 + 0.19) = 100.
                    row.TotalPriceNetAfterDiscount.CalculatedValue = row.TotalPriceGrossAfterDiscount.Value / (percentRateFactor + taxRate);
                    row.TotalPriceNetAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                }

                // A zero or missing quantity is skipped so there is no division by zero. If the
                // gross total is null, the unit price stays null. Example: 50 / 2 units gives 25.
                if (row.SinglePriceGrossAfterDiscount.Value == null && row.Quantity.HasValue && row.Quantity.Value != 0)
                {
                    row.SinglePriceGrossAfterDiscount.Value = row.TotalPriceGrossAfterDiscount.Value / row.Quantity.Value;
                }

                if (row.SinglePriceGrossAfterDiscount.Value != null && row.SinglePriceGrossAfterDiscount.RecognitionSource.IsTraining() && row.SinglePriceNetAfterDiscount.Value == null && taxRate != null)
                {
                    row.SinglePriceNetAfterDiscount.CalculatedValue = row.SinglePriceGrossAfterDiscount.Value / (percentRateFactor + taxRate);
                }

                // These run for every row, whether or not any value above was calculated.
                row.TotalPriceGrossAfterDiscount.CalculatedValidatedState = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                row.TotalPriceGrossAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;

                row.RowStatesChanged = true;
            }
        }
    }
}
