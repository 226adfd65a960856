/*
 * Applies a mandatory check to documents whose only taxed block is Net1 with Vat1, plus a
 * UsedPartTax amount. PreValidationCheck decides from empty and filled fields whether the rule
 * applies. Validate then tests a sum and a tax ratio on the shared ValidationInputContainer and
 * marks the fields SafeByCalculation on success. SetMandatoryFieldsFailed flags the same five
 * fields.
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
    public class AllNetTax19TaxUsedParts : ValidationBase
    {
        #region Constructors
        public AllNetTax19TaxUsedParts () : base ()
        {
            Name = "AllNetTax19TaxUsedParts";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[NetTotal] [Gross] [Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            // Rejects the rule if Net2 or Net3 is filled, because the negated AND is true when
            // either one is non-empty, or if Vat2 is filled. Net3 is the field the descriptions
            // call [Net0].
            if (!(container.Net3.IsEmpty && container.Net2.IsEmpty) || container.Vat2.IsEmpty == false)
                return false;
            return true;
        }
        [ValidationDescription("[Net1] + [Vat1] + [UsedPartTax] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [UsedPartTax] = [Gross] [AND] [Net1] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [UsedPartTax] [Gross] [Net1] [BaseTaxRate1] [UsedPartTax] [Net1] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5 100 =100; [WRONG] 100 +30 +5 =165= 100 *1.19 +5 100 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var sum0 = container.Net1.Value;
            var sum1 = container.Vat1.Value;
            var sum2 = container.UsedPartTax.Value;
            // Gross must match Net1 + Vat1 + UsedPartTax within SumTolerance. With 100, 30 and 5
            // the sum is 135, so a Gross of 165 fails here and nothing is marked.
            if (container.Gross.Value.IsSum(new List<decimal?> { sum0, sum1, sum2 }, Config.SumTolerance))
            {
                var product0 = container.Gross.Value;
                var factor0 = Config.BaseTaxRate1AsFactor;
                // Net1 must equal NetTotal exactly, with no tolerance. HasVatRatio must also
                // accept Gross for Net1 and UsedPartTax under the main BaseTaxRate1 factor or, if
                // that fails, the alternative one; both calls use Config's rounding and
                // ProductTolerance.
                if (container.Net1.Value == container.NetTotal.Value && (product0.HasVatRatio(sum0, factor0, sum2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) || product0.HasVatRatio(sum0, Config.BaseTaxRate1AlternativeAsFactor, sum2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)))
                {
                    // Validity changes only on a full pass; any failed test leaves every field
                    // untouched.
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    return true;
                }
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
        }
        #endregion
    }
}
