using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    /// <summary>
    /// This is a mandatory check that Vat2 equals Net2 times base rate 2 or its alternative rate,
    /// within SumTolerance.
    /// </summary>
    public class Vat2AndNet2 : ValidationBase
    {
        public Vat2AndNet2()
        {
            Name = nameof(Vat2AndNet2);
            IsMandatory = true;
        }

        [PreConditionDescription("![Gross] [Net2] [Vat2]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // No value can be computed unless we only know the net amount.
            if (container.Net2.IsEmpty || !container.UsedPartTax.IsEmpty || container.Vat2.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net2] * [BaseTaxRate2] = [Vat2]", false)]
        [CellExampleHeadlineDescription("[Net2] [BaseTaxRate2] [Vat2]", false)]
        [CellExampleDescription("[SAFE] 100 *0.07 =7; [WRONG] ? *0.07 ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // If we know the net2 amount, we can calculate the vat2 and therefore check if our value is possible.
            decimal? calculatedVat2 = container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2);
            decimal? calculatedVat2Alternative = container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2Alternative);

            // && binds tighter than ||, so the alternative comparison counts only when an
            // alternative rate is configured.
            if (calculatedVat2.IsSimilar(container.Vat2.Value, Config.SumTolerance) || Config.BaseTaxRate2Alternative != null && calculatedVat2Alternative.IsSimilar(container.Vat2.Value, Config.SumTolerance))
            {
                container.Net2.Validity = ValidityContainer.SafeByCalculation;

                container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        // In combination with PreConditionFailedMessage we let the user at least know wheter vat2 or net2 are empty, or both are filled.
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Both fields are flagged because a failure cannot tell which of the two values is
            // wrong.
            output.Net2.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
        }
    }
}
