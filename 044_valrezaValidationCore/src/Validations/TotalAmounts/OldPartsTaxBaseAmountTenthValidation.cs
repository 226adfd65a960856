/*
 * Works from the tenth of the old-parts tax base. It rebuilds the full base as ten times the tenth
 * and checks the used-part tax against the tenth times either configured tax factor. The base is
 * filled if empty or compared if present. That comparison decides the base's mark only when the
 * tax check passes; a failed tax check marks both the used-part tax and the base wrong.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts
{
    public class OldPartsTaxBaseAmountTenthValidation : ValidationBase
    {
        public OldPartsTaxBaseAmountTenthValidation()
        {
            this.Name = "OldPartsTaxBaseAmountTenthValidation";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            else if (container.OldPartsTaxBaseAmountTenth.IsEmpty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        protected override bool Validate(ValidationInputContainer container)
        {
            int tenthLimit = 10;
            // E.g. a tenth of 100 gives a base of 1000.
            decimal? oldPartsTaxBaseAmount = container.OldPartsTaxBaseAmountTenth.Value * tenthLimit;
            // The boolean result is kept so that a base disagreeing with ten times the tenth can
            // still be marked wrong below, after this call's own marking.
            bool baseMatches = container.OldPartsTaxBaseAmount.SetValueIfEmptyOrValidateIfSimilar(oldPartsTaxBaseAmount, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

            var calculatedPartTaxBase = container.OldPartsTaxBaseAmountTenth.Value * Config.BaseTaxRate1AsFactor;
            var craculatedPartContainer = container.OldPartsTaxBaseAmountTenth.Value * Config.BaseTaxRate1AlternativeAsFactor;

            // Either factor may match; the used-part tax passes if it is within the product
            // tolerance of the tenth times one of them.
            bool isValid = container.UsedPartTax.Value.IsSimilar(calculatedPartTaxBase, Config.ProductTolerance) ||
                                container.UsedPartTax.Value.IsSimilar(craculatedPartContainer, Config.ProductTolerance);

            if (isValid)
            {
                container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                // The base is confirmed only if it also agreed with the tenth; otherwise the tax
                // passes while the base is flagged.
                container.OldPartsTaxBaseAmount.Validity = baseMatches ? ValidityContainer.SafeByCalculation : ValidityContainer.WrongByCalculation;
            }
            else
            {
                container.UsedPartTax.Validity = ValidityContainer.WrongByCalculation;
                container.OldPartsTaxBaseAmount.Validity = ValidityContainer.WrongByCalculation;
            }

            return isValid;
        }
    }
}
