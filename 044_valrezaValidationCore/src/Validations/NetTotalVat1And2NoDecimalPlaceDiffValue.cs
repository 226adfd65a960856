/*
 * Confirms a two-rate invoice at total level. Gross is checked by IsSum with SumTolerance against
 * NetTotal, Vat1, Vat2 and the no-decimal-place rounding difference. If it passes, those five
 * fields are marked safe by calculation. No VAT ratio is checked, so only the sum ties the amounts
 * together.
 */
namespace valreza.Validation.Core.Validations
{
    using System.Collections.Generic;
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class NetTotalVat1And2NoDecimalPlaceDiffValue : ValidationBase
    {
        public NetTotalVat1And2NoDecimalPlaceDiffValue()
        {
            this.Name = "NetTotalVat1And2NoDecimalPlaceDiffValue";
            this.IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net1 and Net2 are not examined, so they may be empty or filled. Only the total-level
            // fields and an empty used-part tax matter.
            return !container.NetTotal.IsEmpty
                && !container.Vat1.IsEmpty
                && !container.Vat2.IsEmpty
                && !container.Gross.IsEmpty
                && !container.NoDecimalPlaceDiffValue.IsEmpty
                && container.UsedPartTax.IsEmpty;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // For example, NetTotal 200, Vat1 14, Vat2 38 and a difference of 1 add up to a Gross
            // of 253.
            var other = new List<decimal?> { container.NetTotal.Value, container.Vat1.Value, container.Vat2.Value, container.NoDecimalPlaceDiffValue.Value };

            if (container.Gross.Value.IsSum(other, Config.SumTolerance))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the five summed fields.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Gross.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
