using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    /// <summary>
    /// This is a mandatory check that Vat1 equals Net1 times base rate 1 or its alternative rate,
    /// within SumTolerance.
    /// </summary>
    public class Vat1AndNet1 : ValidationBase
    {
        public Vat1AndNet1()
        {
            Name = nameof(Vat1AndNet1);
            IsMandatory = true;
        }

        [PreConditionDescription("![Gross] [Net1] [Vat1]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // No value can be computed unless we only know the net amount.
            if (container.Net1.IsEmpty || !container.UsedPartTax.IsEmpty || container.Vat1.IsEmpty)
            {
                return false;
            }

            // First of all we eliminate all invalid tries, which we know. We do not want, that e.g. 18.06 = 67 * 0.19 to be validated and displayed as correct whilst we only skip the advanced check.
            if (this.GrossTotalEqualNetTotal(container)) return false;

            return true;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate1] = [Vat1]", false)]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate1] [Vat1]", false)]
        [CellExampleDescription("[SAFE] 100 *0.19 =19; [WRONG] ? ? ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // If we know the net1 amount, we can calculate the vat1 and therefore check if our value is possible.
            decimal? calculatedVat1 = container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1);
            decimal? calculatedVat1Alternative = container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1Alternative);

            // The alternative rate counts only when it is configured, because && binds tighter
            // than ||.
            if (calculatedVat1.IsSimilar(container.Vat1.Value, Config.SumTolerance) || Config.BaseTaxRate1Alternative != null && calculatedVat1Alternative.IsSimilar(container.Vat1.Value, Config.SumTolerance))
            {
                container.Net1.Validity = ValidityContainer.SafeByCalculation;

                container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        // In combination with PreConditionFailedMessage we let the user at least know wheter vat1 or net1 are empty, or both are filled.
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Both fields are flagged because a failure cannot tell which of the two values is
            // wrong.
            output.Vat1.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
        }
    }
}
