/*
 * Checks the gross amount against the sum of all net, VAT, used-part tax and no-decimal-place
 * difference fields, and on a match fills in or checks the net and VAT totals. The validation is
 * mandatory, so when it fails SetMandatoryFieldsFailed flags only Gross. A match marks Gross Safe
 * by calculation; no field is changed when the sum does not match.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    public class ValidateGrossTotalByNetsAndVats : AmountValidationBase
    {
        public ValidateGrossTotalByNetsAndVats()
        {
            Name = "ValidateGrossTotalByNetsAndVats";
            IsMandatory = true;
        }

        [PreConditionDescription("[Gross]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.GrossTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var sumList = new List<decimal?> { container.Net3.Value, container.Net1.Value, container.Net2.Value, container.Vat1.Value, container.Vat2.Value, container.UsedPartTax.Value, container.NoDecimalPlaceDiffValue.Value };
            if (container.Gross.Value.IsSum(sumList, Config.SumTolerance))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;

                // Nullable addition gives null if any of the three is missing, e.g. Net1 100 and
                // Net2 null leave netTotal null and NetTotal untouched, so NetTotal is only set
                // when all three nets resolve; the same holds for vatTotal below.
                var netTotal = container.Net1.ValueOrCalculatedValueOrDefault + container.Net2.ValueOrCalculatedValueOrDefault + container.Net3.ValueOrCalculatedValueOrDefault;
                if (netTotal != null)
                {
                    container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(netTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                }

                var vatTotal = container.Vat1.ValueOrCalculatedValueOrDefault + container.Vat2.ValueOrCalculatedValueOrDefault + container.UsedPartTax.ValueOrCalculatedValueOrDefault;
                if (vatTotal != null)
                {
                    container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(vatTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                }

                // Among the summed parts only NoDecimalPlaceDiffValue and Net3 are marked Safe
                // here, and only when they hold a value; Net1, Net2, Vat1, Vat2 and UsedPartTax
                // keep their validity.
                if (container.NoDecimalPlaceDiffValue.HasValue)
                {
                    container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                }

                if (container.Net3.HasValue)
                {
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Gross.MandatoryValidationFailed = true;
        }
    }
}
