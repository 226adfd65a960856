/*
 * Applies a mandatory check to documents carrying Net2/Vat2, UsedPartTax and an untaxed Net3
 * amount, which the descriptions label [Net0]. PreValidationCheck only requires six fields to be
 * filled and forbids none. Validate runs three nested tests on the shared container and marks
 * those six fields SafeByCalculation when all pass. SetMandatoryFieldsFailed flags the same six.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.Validation.Core.Helper;
using valreza.Translation.Domain;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax7TaxUsedPartsExpenditures : ValidationBase
    {
        #region Constructors
        public AllNetTax7TaxUsedPartsExpenditures () : base ()
        {
            Name = "AllNetTax7TaxUsedPartsExpenditures";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[Gross] [NetTotal] [Net2] [Vat2] [Net0] [UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // No field is required to be empty here, so filled Net1 or Vat1 values do not exclude
            // the rule.
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            return true;
        }
        [ValidationDescription("[Net2] + [Vat2] + [UsedPartTax] + [Net0] = [Gross] [AND] [Net2] * [BaseTaxRate2] +  [UsedPartTax] + [Net0] = [Gross] [AND] [Net2] + [Net0] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [UsedPartTax] [Net0] [Gross] [Net2] [BaseTaxRate2] [UsedPartTax] [Net0] [Net2] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 +5 +10 =122= 100 *1.07 +5 +10 100 +10 =110; [WRONG] 100 +30 +5 +10 =150= 100 *1.07 +5 +10 100 +10 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            List<decimal?> summ = new List<decimal?>() { container.Vat2.Value, container.Net2.Value, container.UsedPartTax.Value, container.Net3.Value };
            // Gross must equal Vat2 + Net2 + UsedPartTax + Net3 within SumTolerance; the example 7
            // + 100 + 5 + 10 gives 122.
            if (container.Gross.Value.IsSum(summ, Config.SumTolerance))
            {
                // The list is rebuilt for NetTotal, which must equal Net2 + Net3 within
                // SumTolerance, for example 100 + 10 = 110.
                summ = new List<decimal?>() { container.Net2.Value, container.Net3.Value };
                if (container.NetTotal.Value.IsSum(summ, Config.SumTolerance))
                {
                    // Net3 and UsedPartTax go to HasVatRatio as one list of extra amounts, next to
                    // Net2 and the main BaseTaxRate2 factor. No alternative factor is tried.
                    var gross = new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value };
                    if (container.Gross.Value.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, gross, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }
            return false;
        }
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
