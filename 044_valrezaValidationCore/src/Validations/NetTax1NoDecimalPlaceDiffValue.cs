/*
 * Confirms a single-rate invoice taxed at rate 1 whose total carries a rounding difference. Gross
 * is first checked by IsSum against Vat1, Net1 and the no-decimal-place difference, then by
 * HasVatRatio against the rate-1 factor. Only when both checks pass are the four involved fields
 * marked safe by calculation. A failing mandatory run flags the same four fields.
 */
namespace valreza.Validation.Core.Validations
{
    using System.Collections.Generic;
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class NetTax1NoDecimalPlaceDiffValue : ValidationBase
    {
        public NetTax1NoDecimalPlaceDiffValue()
        {
            this.Name = "NetTax1NoDecimalPlaceDiffValue";
            this.IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Applies only when the rate-2 fields and the used-part tax are empty, so mixed-rate
            // invoices are left to other rules.
            return !container.Net1.IsEmpty
                && !container.Vat1.IsEmpty
                && !container.Gross.IsEmpty
                && !container.NoDecimalPlaceDiffValue.IsEmpty
                && container.UsedPartTax.IsEmpty
                && container.Net2.IsEmpty
                && container.Vat2.IsEmpty;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // For example, Vat1 19, Net1 100 and a difference of 1 add up to a Gross of 120.
            var other = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.NoDecimalPlaceDiffValue.Value };

            if (container.Gross.Value.IsSum(other, Config.SumTolerance))
            {
                // Evaluated only after the sum check passes. The difference and Net3 are passed
                // along as additional amounts, with rounding settings and ProductTolerance taken
                // from Config.
                if (container.Gross.Value.HasVatRatio(
                        container.Net1.Value,
                        Config.BaseTaxRate1AsFactor,
                        new List<decimal?> { container.NoDecimalPlaceDiffValue.Value, container.Net3.Value },
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance))
                {
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flags exactly the fields that a successful run marks safe.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
