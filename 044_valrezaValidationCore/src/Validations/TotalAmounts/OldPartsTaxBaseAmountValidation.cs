/*
 * Starts from the full old-parts tax base and takes ten percent of it as the tenth. It fills or
 * compares the tenth field, then checks the used-part tax against the calculated tenth times
 * either configured tax factor. The used-part tax and the base both get the same safe or wrong
 * mark from that check.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts
{
    public class OldPartsTaxBaseAmountValidation : ValidationBase
    {
        public OldPartsTaxBaseAmountValidation()
        {
            this.Name = "OldPartsTaxBaseAmountValidation";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            else if (container.OldPartsTaxBaseAmount.IsEmpty)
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
            // E.g. a base of 1000 gives a tenth of 100.
            decimal? oldPartsTaxBaseAmountTenth = container.OldPartsTaxBaseAmount.Value * 0.10M;
            // The result of this fill-or-compare is not used, so a disagreeing stored tenth does
            // not affect the verdict below.
            container.OldPartsTaxBaseAmountTenth.SetValueIfEmptyOrValidateIfSimilar(oldPartsTaxBaseAmountTenth, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

            var calculatedPartTaxBase19 = oldPartsTaxBaseAmountTenth * Config.BaseTaxRate1AsFactor;
            var calculatedPartTaxBase7 = oldPartsTaxBaseAmountTenth * Config.BaseTaxRate1AlternativeAsFactor;

            // The calculated tenth, not the stored one, feeds the tax check.
            bool isValid = container.UsedPartTax.Value.IsSimilar(calculatedPartTaxBase19, Config.ProductTolerance) ||
                                container.UsedPartTax.Value.IsSimilar(calculatedPartTaxBase7, Config.ProductTolerance);

            if (isValid)
            {
                container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                container.OldPartsTaxBaseAmount.Validity = ValidityContainer.SafeByCalculation;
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
