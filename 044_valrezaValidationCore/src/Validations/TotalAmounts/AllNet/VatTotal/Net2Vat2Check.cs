/*
 * Applies the Net1Vat1Check logic to the second rate: Vat2 must match the tax computed from Net2
 * at BaseTaxRate2, or at BaseTaxRate2Alternative when BaseTaxRate2AlternativeAsFactor has a value.
 * The precondition skips the check when either field is empty or both lack a value, and there is
 * no GrossTotalEqualNetTotal guard. Success marks both fields SafeByCalculation, and failure marks
 * both WrongByCalculation.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.VatTotal
{
    public class Net2Vat2Check : ValidationBase
    {
        #region Constructors ...

        public Net2Vat2Check()
        {
            Name = nameof(Net2Vat2Check);
            IsMandatory = true;
        }

        #endregion

        #region Operations ...
        // No precondition description for Net2Vat2Check because this pair is always optional
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty)
            {
                return false;
            }
            
            // This rejects only when both values are missing, so one null value still reaches
            // Validate.
            if (!container.Vat2.Value.HasValue && !container.Net2.Value.HasValue)
                return false;
            
            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // The alternative amount is always computed but is used only when
            // BaseTaxRate2AlternativeAsFactor has a value.
            decimal? calculatedVat = container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2);
            decimal? calculatedVatAlternative = container.Net2.Value.CalcVatFromNet(Config.BaseTaxRate2Alternative);

            // Vat2 passes if IsSimilar with Config.ProductTolerance matches either candidate, so
            // either rate alone is enough.
            if (container.Vat2.Value.IsSimilar(calculatedVat, Config.ProductTolerance) ||
                (Config.BaseTaxRate2AlternativeAsFactor.HasValue &&
                container.Vat2.Value.IsSimilar(calculatedVatAlternative, Config.ProductTolerance)))
            {
                container.Net2.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            // On failure, both fields of the pair are marked wrong together, since the code cannot
            // tell which of the two amounts is off.
            container.Net2.Validity = ValidityContainer.WrongByCalculation;
            container.Vat2.Validity = ValidityContainer.WrongByCalculation;
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Net2.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
