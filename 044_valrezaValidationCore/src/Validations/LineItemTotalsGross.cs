/*
 * Checks whether the line items' gross amounts add up to the recognized gross total. Only when
 * they do, each row's gross and tax rate are used to fill or check its net total, gross unit price
 * and net unit price. The row sum is compared within Config.SumTolerance, while per-row values use
 * Config.ProductTolerance. When the sum does not match, Validate returns true without changing
 * anything.
 */
using valreza.Learning.Domain.Validation;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTotalsGross : ValidationBase
    {
        public LineItemTotalsGross()
        {
            this.Name = "LineItemTotalsGross";
        }

        [PreConditionDescription("[GrossTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.GrossTotal.IsEmpty)
                return false;

            return true;
        }

        [ValidationDescription("[TotalPriceGross] + [TotalPriceGross] = [GrossTotal]")]
        [CellExampleDescription("[SAFE] 50 +100 =150; [WRONG] 7 +100 =200")]
        [CellExampleHeadlineDescription("[TotalPriceGross] [TotalPriceGross] [GrossTotal]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Serves as the 1 in gross / (1 + rate).
            int correctionDebitCreditSign = 1;

            var sumLIGross = container.LineItems.Rows.GetSum(v => v.TotalPriceGrossAfterDiscount.Value, true);

            //Gross detected, Net can be calculated!
            if (container.GrossTotal.Value.IsSimilar(sumLIGross, Config.SumTolerance))
            {
                // A matching sum marks both the total and every non-empty row gross as safe.
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;

                foreach (var validationResultRow in container.LineItems.Rows)
                {
                    if (validationResultRow.TotalPriceGrossAfterDiscount.IsEmpty == false)
                    {
                        validationResultRow.TotalPriceGrossAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        validationResultRow.RowStatesChanged = true;
                    }

                    // A percentage rate is turned into a factor; for example, 19 becomes 0.19. A
                    // rate of exactly 1 is not divided and is used as a factor of 1.
                    var taxRate = validationResultRow.TaxRate.Value;
                    if (taxRate != null && taxRate > 1.0m)
                        taxRate = taxRate / 100.0m;

                    //Calculate Net from Gross!
                    if(validationResultRow.TotalPriceGrossAfterDiscount.Value != null && taxRate !=null)
                    {
                        // For example, gross 119 at rate 0.19 gives a net of 119 / 1.19 = 100.
                        var netFromGross = validationResultRow.TotalPriceGrossAfterDiscount.Value/
                                           (correctionDebitCreditSign + taxRate);

                        validationResultRow.TotalPriceNetAfterDiscount.CalculatedValue = netFromGross;
                        validationResultRow.TotalPriceNetAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                        validationResultRow.TotalPriceNetAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(netFromGross, Config.ProductTolerance, 
                            ValidityContainer.SafeByCalculation);
                        // RowValuesChanged is raised for every row with a computed net, while
                        // RowStatesChanged above is raised only for rows with a gross.
                        validationResultRow.RowValuesChanged = true;
                    }

                    //Einzelpreis brutto
                    if (validationResultRow.Quantity.HasValue && validationResultRow.Quantity.Value > 0m)
                    {
                        // For example, gross 150 with quantity 3 gives 50. A missing gross gives
                        // null, because division on decimal? yields null.
                        var singlePriceGross = validationResultRow.TotalPriceGrossAfterDiscount.Value / validationResultRow.Quantity.Value;

                        // The calculated unit price is stored only when none exists yet, so one
                        // set by an earlier step is kept; the field itself is still passed to
                        // SetValueIfEmptyOrValidateIfSimilar.
                        if (validationResultRow.SinglePriceGrossAfterDiscount.CalculatedValue == null)
                        {
                            validationResultRow.SinglePriceGrossAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                            validationResultRow.SinglePriceGrossAfterDiscount.CalculatedValue = singlePriceGross;

                        }

                        validationResultRow.SinglePriceGrossAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(singlePriceGross, Config.ProductTolerance,
                            ValidityContainer.SafeByCalculation);

                        validationResultRow.RowValuesChanged = true;
                    }

                    // This runs only when the gross unit price came from training. For example,
                    // 59.50 / 1.19 gives a net unit price of 50.
                    if (validationResultRow.SinglePriceGrossAfterDiscount.Value != null && validationResultRow.SinglePriceGrossAfterDiscount.RecognitionSource.IsTraining() &&
                        validationResultRow.SinglePriceNetAfterDiscount.Value == null && taxRate != null)
                    {
                        // Einzelpreis brutto gegeben, netto fehlt, tax ist bekannt 
                        // --> netto dann nachrechnen
                        var singlePriceNet = validationResultRow.SinglePriceGrossAfterDiscount.Value / (correctionDebitCreditSign + taxRate);

                        validationResultRow.SinglePriceNetAfterDiscount.CalculatedValue = singlePriceNet;
                        validationResultRow.SinglePriceNetAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                        validationResultRow.SinglePriceNetAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(singlePriceNet, Config.ProductTolerance,
                            ValidityContainer.SafeByCalculation);

                        validationResultRow.RowValuesChanged = true;
                    }

                }

            }

            return true;
        }
    }
}
