/*
 * Recomputes VAT from the gross amount and compares it with the recorded VAT total. The gross is
 * multiplied by one over one plus the base tax rate factor to get a net value, and that net value
 * times the factor gives the expected VAT. On a match, VAT and gross are marked safe by
 * calculation, and the derived net value is written into the net total unless a user entered it.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
    public class CalculatedVatEqualsVatTotal : ValidationBase
    {
        public CalculatedVatEqualsVatTotal()
        {
            this.Name = "CalculatedVatEqualsVatTotal";
        }

        [PreConditionDescription("[VatTotal] [Gross]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.VatTotal.IsEmpty || container.Gross.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Gross] / 1.19 = [NetTotal] * [BaseTaxRate1] = [VatTotal]")]
        [CellExampleHeadlineDescription("[Gross] [NetTotal] [BaseTaxRate1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 119/19 =100 *0.19 =19; [WRONG] 119/19 =100 *0.19 =7")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The 1 is added to the tax factor so that the multiplier extracts the net part: with
            // a factor of 0.19, a gross of 119 gives 119 * 1/1.19 = 100, before any rounding that
            // CalculateProduct applies.
            var baseTaxRate1 = 1;

            var netValues = new List<decimal?>
            {
                container.Gross.Value,
                1 / (baseTaxRate1 + Config.BaseTaxRate1AsFactor)
            };

            var resultNet = netValues.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);

            // A null product ends the check with false and leaves all validities unchanged.
            if (resultNet == null)
                return false;

            var taxValues = new List<decimal?> { resultNet, Config.BaseTaxRate1AsFactor };
            var resultTotal = taxValues.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);

            if (resultTotal == null)
                return false;

            // GetValueOrDefault turns a null VAT value into zero. The difference must stay within
            // Config.ProductTolerance; for example, an expected 19 against a recorded 19.01 passes
            // when the tolerance is at least 0.01.
            if (Math.Abs(resultTotal.Value - container.VatTotal.Value.GetValueOrDefault()) <= Config.ProductTolerance)
            {
                container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                // A net total entered by a user is never overwritten. Otherwise both its value and
                // its calculated value receive the derived net, with matching validity states.
                if (!container.NetTotal.IsUserInput)
                {
                    container.NetTotal.Value = resultNet;
                    container.NetTotal.CalculatedValue = resultNet;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }
    }
}
