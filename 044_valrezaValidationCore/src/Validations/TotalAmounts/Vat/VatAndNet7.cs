namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Validation.Core.Input;
    using valreza.Learning.Domain.Validation;

    /// <summary>
    /// Checks the second VAT pair; runs only when Net2 and Vat2 are filled and Gross is empty.
    /// </summary>
    public class VatAndNet7 : ValidationBase
    {
        public VatAndNet7()
        {
            Name = "VatAndNet7";
            IsMandatory = true;
        }

        [PreConditionDescription("![Gross] [Net2] [Vat2]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || !container.Gross.IsEmpty)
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
            // Accepted with the base rate or, if configured, the alternative rate, within
            // SumTolerance; e.g. net 100 at 0.07 gives 7.
            if (container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2.Value).IsSimilar(container.Vat2.Value, Config.SumTolerance)
                || (Config.BaseTaxRate2Alternative.HasValue
                    && container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2Alternative.Value).IsSimilar(container.Vat2.Value, Config.SumTolerance)))
            {
                container.Net2.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Being mandatory, a failed check flags both fields of the pair.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Net2.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
        }
    }
}
