/*
 * Derives the old-parts tax base from an already calculated used-part tax. The tax is divided by
 * the first tax rate as a factor to get the tenth of the base, and that tenth times ten gives the
 * full base. Both results are written to the container marked safe by calculation. The rule fills
 * the base only when it is still empty and the used-part tax was itself confirmed by calculation.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts
{
    public class CalculateOldPartsTaxBaseAmount : ValidationBase
    {
        public CalculateOldPartsTaxBaseAmount()
        {
            this.Name = "CalculateOldPartsTaxBaseAmount";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            else if (!container.OldPartsTaxBaseAmount.IsEmpty)
            {
                return false;
            }
            else if (container.UsedPartTax.Validity != ValidityContainer.SafeByCalculation)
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
            // Falls back to the configured base rate when neither a read nor a calculated TaxRate1
            // exists; either value is treated as a percentage and divided by 100 below.
            decimal? taxRate = container.TaxRate1.ValueOrCalculatedValue;
            if (!taxRate.HasValue)
                taxRate = Config.BaseTaxRate1;

            decimal? tenthTaxBase;

            decimal? usedPartTaxCalculated = container.UsedPartTax.ValueOrCalculatedValue;
            decimal? parttaxTaxRate1AsFactor = taxRate / 100M;

            // A zero rate would divide by zero, so it yields null and the rule fails; e.g. a
            // used-part tax of 19 at rate 19 gives 19 / 0.19 = 100.
            tenthTaxBase = parttaxTaxRate1AsFactor == 0M ? null : usedPartTaxCalculated / parttaxTaxRate1AsFactor;

            if (tenthTaxBase != null)
            {
                container.OldPartsTaxBaseAmountTenth.Value = tenthTaxBase;
                container.OldPartsTaxBaseAmountTenth.Validity = ValidityContainer.SafeByCalculation;

                // The factor variable is reused to hold the full base: 100 × 10 = 1000.
                parttaxTaxRate1AsFactor = tenthTaxBase * tenthLimit;

                container.OldPartsTaxBaseAmount.Value = parttaxTaxRate1AsFactor;
                container.OldPartsTaxBaseAmount.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }
            else
                return false;
        }
    }
}
