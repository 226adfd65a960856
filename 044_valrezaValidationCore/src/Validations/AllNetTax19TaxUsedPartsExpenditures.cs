/*
 * Extends the Net1/Vat1 plus UsedPartTax check to documents that also carry an untaxed amount in
 * Net3, which the descriptions label [Net0]. PreValidationCheck requires six fields and forbids
 * Net2 and Vat2. Validate then runs three nested tests on the shared container and marks all six
 * fields SafeByCalculation only if each one passes. SetMandatoryFieldsFailed flags the same six.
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
    public class AllNetTax19TaxUsedPartsExpenditures : ValidationBase
    {
        #region Constructors
        public AllNetTax19TaxUsedPartsExpenditures () : base ()
        {
            Name = "AllNetTax19TaxUsedPartsExpenditures";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[NetTotal] [Gross] [Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Unlike the variant without Net3, here Net3 must be filled rather than empty.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            if (!container.Net2.IsEmpty || container.Vat2.IsEmpty == false)
                return false;
            return true;
        }
        [ValidationDescription("[Net1] + [Vat1] + [UsedPartTax] + [Net0] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [Net0] + [UsedPartTax] = [Gross] [AND] [Net1] + [Net0] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [UsedPartTax] [Net0] [Gross] [Net1] [BaseTaxRate1] [UsedPartTax] [Net0] [Net1] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +5 +10 =134= 100 *1.19 +5 +10 100 +10 =110; [WRONG] 100 +30 +5 +10 =165= 100 *1.19 +5 +10 100 +10 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The local named net2 holds Net3, not Net2.
            var tax1 = container.Vat1.Value;
            var tax2 = container.UsedPartTax.Value;
            var net1 = container.Net1.Value;
            var net2 = container.Net3.Value;
            // Gross must equal Vat1 + UsedPartTax + Net1 + Net3 within SumTolerance; the
            // description's example of 19 + 5 + 100 + 10 gives 134.
            if (container.Gross.Value.IsSum(new List<decimal?> { tax1, tax2, net1, net2 }, Config.SumTolerance))
            {
                // NetTotal is checked as a sum within tolerance, Net1 + Net3 (for example 100 + 10
                // = 110), rather than by exact equality.
                if (container.NetTotal.Value.IsSum(new List<decimal?> { net1, net2}, Config.SumTolerance))
                {
                // Net3 and UsedPartTax are passed together as the list of extra amounts that
                // HasVatRatio receives alongside Net1 and the factor.
                var gros2 = new List<decimal?> { net2, tax2 };
                    // Either the main or the alternative BaseTaxRate1 factor is enough, each with
                    // Config's rounding settings and ProductTolerance.
                    if (container.Gross.Value.HasVatRatio(net1, Config.BaseTaxRate1AsFactor, gros2,  Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                        || container.Gross.Value.HasVatRatio(net1, Config.BaseTaxRate1AlternativeAsFactor, gros2,  Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                        )
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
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
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
        }
        #endregion
    }
}
