/*
 * Validates an invoice that has only Net2 and Gross, the second-slot counterpart of the Net1 rule.
 * It derives a tax rate from the two amounts and accepts it when it is the second base rate or its
 * alternative, or when Gross fits Net2 at BaseTaxRate2. It then computes or confirms Vat2,
 * confirms Net2 and Gross, and sets NetTotal to Net2. A learned NetTotal that disagrees with a
 * form-trained Net2 ends the rule without changes.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    public class OnlyNet2AndGross : ValidationBase
    {
        public OnlyNet2AndGross()
        {
            Name = "OnlyNet2AndGross";
            // Mandatory rule, although SetMandatoryFieldsFailed flags no fields.
            IsMandatory = true;
        }

        [PreConditionDescription("[Gross] [Net2]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Only Net2 and Gross must be present; Vat2 is filled or checked during Validate.
            return !container.Net2.IsEmpty && !container.Gross.IsEmpty;
        }

        [ValidationDescription("[Net2] * [BaseTaxRate2] = [Gross] [THEN] [Vat2]")]
        [CellExampleHeadlineDescription("[Net2] [BaseTaxRate2] [Gross] [Vat2]")]
        [CellExampleDescription("[SAFE] 100 *1.07 =107 =7; [WRONG] 100 *1.07 =200 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            decimal? gross = container.Gross.Value;
            // A present no-decimal-place difference is subtracted first. For example, Gross 107.30
            // with a difference of 0.30 is checked as 107.00.
            if (container.NoDecimalPlaceDiffValue.Value != null)
            {
                //compensate subtraction for no decimal places since grand total can be below limit and is finally discarded in MATCH IX entity
                gross = container.Gross.Value - container.NoDecimalPlaceDiffValue.Value;
            }

            // A null result is handled by the check below the same way as a rate outside the
            // second slot.
            var taxResult = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(container.Net2.Value, gross, Config.TaxRates);

            //if no vat ratio and net is found default to second base tax rate
            if ((!taxResult.HasValue || (taxResult.Value != Config.BaseTaxRate2 && taxResult.Value != Config.BaseTaxRate2Alternative)) && !gross.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
            {
                // Both tests must fail to reject: no second-slot rate is derived, and Gross is not
                // Net2 times BaseTaxRate2AsFactor within tolerance. For example, Net2 100 against
                // Gross 200 fails, as in the WRONG example.
                return false;
            }
            else
            {
                // A null rate can only pass through the ratio test, so BaseTaxRate2 is used. A
                // non-null rate from another slot is kept unchanged.
                if (!taxResult.HasValue)
                {
                    taxResult = Config.BaseTaxRate2;
                }

                // Only a learned NetTotal combined with a form-trained Net2 is compared. A gap
                // beyond ProductTolerance returns without touching any field.
                if (container.NetTotal.RecognitionSource.IsLearning() && container.Net2.RecognitionSource == RecognitionSource.FormTraining && !MathExtensions.IsSimilar(container.NetTotal.Value, container.Net2.Value, Config.ProductTolerance))
                {
                    // skip learning template operation
                    // can override correct results with wrong total
                    return false;
                }

                //write back calculated vat if no value could be recognized
                if (container.Vat2.IsEmpty)
                {
                    // Example: Net2 100 at the second base rate from the SAFE case yields Vat2 7.
                    container.Vat2.CalculatedValue = container.Net2.Value.CalcVatFromNet(taxResult);
                    container.Vat2.Value = container.Vat2.CalculatedValue;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }
                else if (MathExtensions.IsSimilar(container.Vat2.Value, container.Net2.Value.CalcVatFromNet(taxResult), Config.ProductTolerance))
                {
                    // A recognised Vat2 that does not match the computed VAT keeps its value and
                    // stays unconfirmed, but the rule still returns true.
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }

                container.Net2.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                // NetTotal is replaced by Net2 on every success, regardless of whether it was user
                // input or learned.
                container.NetTotal.CalculatedValue = container.Net2.Value;
                container.NetTotal.Value = container.Net2.Value;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // Confirmed only when the difference was subtracted from Gross above.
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
