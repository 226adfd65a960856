/*
 * Checks that the net total equals the sum of Net1, Net2 and Net3 within the configured sum
 * tolerance, and marks all four amounts safe by calculation when it holds. A mismatch returns
 * false and marks nothing, and the empty SetMandatoryFieldsFailed override adds no marking on
 * failure either.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet
{
    public class TotalNetNet19Net7Net0 : ValidationBase
    {
        public TotalNetNet19Net7Net0()
        {
            this.Name = "TotalNetNet19Net7Net0";
        }

        [PreConditionDescription("[Net0] [Net1] [Net2] [NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // All four amounts must be present; a partial set is not checked here.
            if (!container.NetTotal.IsEmpty && !container.Net1.IsEmpty && !container.Net2.IsEmpty && !container.Net3.IsEmpty)
            {
                return true;
            }
            return false;
        }

        [ValidationDescription("[Net0] + [Net1] + [Net2] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net0] [Net1] [Net2] [NetTotal]")]
        [CellExampleDescription("[SAFE] 10 +19 +7 =36; [WRONG] 10 +19 +7 =100")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The order of the summands does not matter; e.g. 10 + 19 + 7 = 36 matches a net total
            // of 36.
            var calc = new List<decimal?>()
                       {
                           container.Net2.Value,
                           container.Net1.Value,
                           container.Net3.Value,
                       };

            if (container.NetTotal.Value.IsSum(calc, Config.SumTolerance))
            {
                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Net2.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }
            // On a mismatch every validity is left as it was.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //Intentionally do nothing if the validation fails
            //Tax19 and Tax7 are Optional!
        }
    }
}
