namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Validation.Core.Input;
    using valreza.Learning.Domain.Validation;

    /// <summary>
    /// Checks the first VAT pair; runs only when Net1 and Vat1 are filled and Gross is empty.
    /// </summary>
    public class VatAndNet19 : ValidationBase
    {
        public VatAndNet19()
        {
            Name = "VatAndNet19";
            IsMandatory = true;
        }

        [PreConditionDescription("![Gross] [Net1] [Vat1]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || !container.Gross.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate1] = [Vat1]", false)]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate1] [Vat1]", false)]
        [CellExampleDescription("[SAFE] 100 *0.19 =19; [WRONG] ? ? ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Accepted with the base rate or, if configured, the alternative rate, within
            // SumTolerance; e.g. net 100 at 0.19 gives 19.
            if (container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1.Value).IsSimilar(container.Vat1.Value, Config.SumTolerance)
                || (Config.BaseTaxRate1Alternative.HasValue
                    && container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1Alternative.Value).IsSimilar(container.Vat1.Value, Config.SumTolerance)))
            {
                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Being mandatory, a failed check flags both fields of the pair.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
        }
    }
}
