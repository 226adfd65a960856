/*
 * Validates an invoice that has only Net1 and Gross. It derives a tax rate from those two and
 * accepts it when it is the first base rate or its alternative, or when Gross fits Net1 at
 * BaseTaxRate1. It then fills or confirms Vat1, confirms Net1 and Gross, and sets NetTotal to
 * Net1. A learned NetTotal that disagrees with a form-trained Net1 stops the rule without changes.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    public class OnlyNet1AndGross : ValidationBase
    {
        public OnlyNet1AndGross()
        {
            Name = "OnlyNet1AndGross";
        }

        [PreConditionDescription("[Gross] [Net1]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Only Net1 and Gross are required; Vat1 is either computed or checked later.
            return !container.Net1.IsEmpty && !container.Gross.IsEmpty;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate1] = [Gross] [THEN] [Vat1]")]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate1] [Gross] [Vat1]")]
        [CellExampleDescription("[SAFE] 100 *1.19 =119 =19; [WRONG] 100 *1.19 =200 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            decimal? gross = container.Gross.Value;
            // When a no-decimal-place difference is present, it is subtracted first. For example,
            // Gross 119.40 with a difference of 0.40 is checked as 119.00.
            if (container.NoDecimalPlaceDiffValue.Value != null)
            {
                //compensate subtraction for no decimal places since grand total can be below limit and is finally discarded in MATCH IX entity
                gross = container.Gross.Value - container.NoDecimalPlaceDiffValue.Value;
            }

            // The derived rate is nullable; the check below treats null the same as a rate outside
            // the first slot.
            var taxResult = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(container.Net1.Value, gross, Config.TaxRates);

            //if no vat ratio and net is found default to first base tax rate
            if ((!taxResult.HasValue || (taxResult.Value != Config.BaseTaxRate1 && taxResult.Value != Config.BaseTaxRate1Alternative)) && !gross.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
            {
                // Rejected only when both tests fail: the derived rate is missing or is not a
                // first-slot rate, and Gross is not Net1 times BaseTaxRate1AsFactor within
                // tolerance. For example, Net1 100 with Gross 200 fails, as in the WRONG example.
                return false;
            }
            else
            {
                // A missing rate gets here only through the ratio test, so BaseTaxRate1 is used. A
                // derived rate from another slot that passed through the ratio test is kept as it
                // is.
                if (!taxResult.HasValue)
                {
                    taxResult = Config.BaseTaxRate1;
                }

                // This applies only when NetTotal comes from learning and Net1 from form training.
                // Their disagreement beyond ProductTolerance leaves every field unchanged.
                if (container.NetTotal.RecognitionSource.IsLearning() && container.Net1.RecognitionSource == RecognitionSource.FormTraining && !MathExtensions.IsSimilar(container.NetTotal.Value, container.Net1.Value, Config.ProductTolerance))
                {
                    // skip learning template operation
                    // can override correct results with wrong total
                    return false;
                }

                //write back calculated vat if no value could be recognized
                if (container.Vat1.IsEmpty)
                {
                    // Example: Net1 100 at the first base rate from the SAFE case gives Vat1 19.
                    container.Vat1.CalculatedValue = container.Net1.Value.CalcVatFromNet(taxResult);
                    container.Vat1.Value = container.Vat1.CalculatedValue;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }
                else if(MathExtensions.IsSimilar(container.Vat1.Value, container.Net1.Value.CalcVatFromNet(taxResult), Config.ProductTolerance))
                {
                    // A recognised Vat1 that differs from the computed VAT is kept but not
                    // confirmed, and the rule still succeeds.
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }

                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                // On success NetTotal always becomes Net1, even when it was user input or learned.
                container.NetTotal.CalculatedValue = container.Net1.Value;
                container.NetTotal.Value = container.Net1.Value;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // Confirmed only when the difference was actually subtracted from Gross above.
                if (container.NoDecimalPlaceDiffValue.Value != null)
                {
                    container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
