/*
 * Accepts a single-rate invoice whose Net1, Vat1, Gross and NetTotal agree, and marks those four
 * fields SafeByCalculation. PreValidationCheck first requires those four fields to be filled and
 * UsedPartTax, NoDecimalPlaceDiffValue, Net3, Net2 and Vat2 to be empty. Validate then runs three
 * chained checks against Config tolerances and tax factors. Because IsMandatory is true,
 * SetMandatoryFieldsFailed flags the same four fields that Validate would mark.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax19 : ValidationBase
    {
        public AllNetTax19()
        {
            Name = "AllNetTax19";
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [Gross] [Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // A missing core amount rules the check out, since every calculation in Validate reads
            // all four values.
            if (container.Net1.IsEmpty
                || container.Vat1.IsEmpty
                || container.Gross.IsEmpty
                || container.NetTotal.IsEmpty)
            {
                return false;
            }
            // A filled second rate, partial tax, Net3 or NoDecimalPlaceDiffValue means this is not
            // a plain single-rate case, so the check does not apply.
            if (!container.UsedPartTax.IsEmpty || !container.NoDecimalPlaceDiffValue.IsEmpty
                || !container.Net3.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net1] + [Vat1] = [Gross] [AND] [Net1] * [BaseTaxRate1] = [Gross] [AND] [Net1] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 100 =100; [WRONG] 100 +30 =150= 100 *1.19 100 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Gross must equal Vat1 plus Net1 within SumTolerance; for example, Net1 200 and Vat1
            // 38 pass only with a Gross near 238.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.Net1.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // This is exact equality with no tolerance, so Net1 200 against NetTotal 200.01
                // fails.
                if (container.Net1.Value == container.NetTotal.Value)
                {
                    // Either the primary or the alternative first-rate factor may explain the
                    // Gross-to-Net1 ratio, using Config's product rounding settings and
                    // ProductTolerance.
                    if (container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                        || container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        // Validity changes only when all three checks pass; on any failure the
                        // fields stay as they were and false is returned.
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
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
        }
    }
}
