/*
 * Derives the used-part tax from the old-parts tax base. Ten percent of the base gives the tenth,
 * which is filled or compared, and the tenth times the first configured tax factor gives the
 * used-part tax. The rule's result is that of filling or comparing the used-part tax.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts
{
    public class UsedPartTaxValidation : ValidationBase
    {
        public UsedPartTaxValidation()
        {
            this.Name = "UsedPartTaxValidation";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.OldPartsTaxBaseAmount.IsEmpty)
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
            decimal? oldPartsTaxBaseAmountTenth = container.OldPartsTaxBaseAmount.Value * 0.10M;
            // The outcome of this fill-or-compare is not used; only the used-part tax decides the
            // result.
            container.OldPartsTaxBaseAmountTenth.SetValueIfEmptyOrValidateIfSimilar(oldPartsTaxBaseAmountTenth, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

            // Only the first factor is used here, unlike the checks that also accept the
            // alternative factor; e.g. a base of 1000 gives a tenth of 100 and a tax of 100 times
            // that factor.
            decimal? usedPartTax = oldPartsTaxBaseAmountTenth * Config.BaseTaxRate1AsFactor;
            return container.UsedPartTax.SetValueIfEmptyOrValidateIfSimilar(usedPartTax, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
        }
    }
}
