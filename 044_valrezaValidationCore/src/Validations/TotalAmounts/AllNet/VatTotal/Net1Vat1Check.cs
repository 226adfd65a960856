/*
 * Checks one rate's tax on its own: Vat1 must match the tax computed from Net1 at BaseTaxRate1, or
 * at BaseTaxRate1Alternative when BaseTaxRate1AlternativeAsFactor has a value. The check is
 * skipped when GrossTotalEqualNetTotal reports true, when Net1 or Vat1 is empty, or when both lack
 * a value. Unlike the total-amount checks, a mismatch also marks both fields WrongByCalculation.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.VatTotal
{
    public class Net1Vat1Check : ValidationBase
    {
        #region Constructors ...

        public Net1Vat1Check()
        {
            Name = nameof(Net1Vat1Check);
            IsMandatory = true;
        }

        #endregion

        #region Operations ...
        [PreConditionDescription("[Net1] [Vat1]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (GrossTotalEqualNetTotal(container)) { // Note: IsEmpty is not check, but that should be ok as GrossTotalEqualNetTotal is designed to work without PreCondition.
                return false;
            }

            // Both fields of the pair must be filled before the tax can be compared.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty)
            {
                return false;
            }

            
            // This rejects only when both values are missing. A single missing value still passes,
            // so Validate can run with a null Net1 or Vat1.
            if (!container.Vat1.Value.HasValue && !container.Net1.Value.HasValue)
                return false;

            return true;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate1] = [Vat1]")]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate1] [Vat1]")]
        [CellExampleDescription("[SAFE] 100 *0.19 =19; [WRONG] 100 *0.19 =99")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Both candidate tax amounts are computed up front, but the alternative is compared
            // only when BaseTaxRate1AlternativeAsFactor has a value. In the attribute's example,
            // 100 * 0.19 = 19, so a Vat1 of 19 passes and 99 fails.
            decimal? calculatedVat = container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1);
            decimal? calculatedVatAlternative = container.Net1.Value.CalcVatFromNet(Config.BaseTaxRate1Alternative);
           
            // Each comparison uses IsSimilar with Config.ProductTolerance rather than exact
            // equality.
            if (container.Vat1.Value.IsSimilar(calculatedVat, Config.ProductTolerance) ||
                (Config.BaseTaxRate1AlternativeAsFactor.HasValue &&
                container.Vat1.Value.IsSimilar(calculatedVatAlternative, Config.ProductTolerance)))
            {
                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            // A mismatch writes WrongByCalculation to both fields, replacing any validity set on
            // them earlier.
            container.Net1.Validity = ValidityContainer.WrongByCalculation;
            container.Vat1.Validity = ValidityContainer.WrongByCalculation;
            return false;
        }

        /// <summary>
        /// Flags only the two fields of this pair.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Net1.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
