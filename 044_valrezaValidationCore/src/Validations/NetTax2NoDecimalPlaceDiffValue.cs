/*
 * Confirms a single-rate invoice taxed at rate 2 whose total carries a rounding difference. Gross
 * is first checked by IsSum against Vat2, Net2 and the no-decimal-place difference, then by
 * HasVatRatio against the rate-2 factor. Only when both checks pass are the four involved fields
 * marked safe by calculation. A failing mandatory run flags the same four fields.
 */
namespace valreza.Validation.Core.Validations
{
    using System.Collections.Generic;
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class NetTax2NoDecimalPlaceDiffValue : ValidationBase
    {
        public NetTax2NoDecimalPlaceDiffValue()
        {
            this.Name = "NetTax2NoDecimalPlaceDiffValue";
            this.IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Applies only when the rate-1 fields and the used-part tax are empty, so mixed-rate
            // invoices are left to other rules.
            return !container.Net2.IsEmpty
                && !container.Vat2.IsEmpty
                && !container.Gross.IsEmpty
                && !container.NoDecimalPlaceDiffValue.IsEmpty
                && container.UsedPartTax.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat1.IsEmpty;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // For example, Vat2 7, Net2 100 and a difference of 1 add up to a Gross of 108.
            var other = new List<decimal?> { container.Vat2.Value, container.Net2.Value, container.NoDecimalPlaceDiffValue.Value };

            if (container.Gross.Value.IsSum(other, Config.SumTolerance))
            {
                // Evaluated only after the sum check passes. The difference and Net3 are passed
                // along as additional amounts, with rounding settings and ProductTolerance taken
                // from Config.
                if (container.Gross.Value.HasVatRatio(
                        container.Net2.Value,
                        Config.BaseTaxRate2AsFactor,
                        new List<decimal?> { container.NoDecimalPlaceDiffValue.Value, container.Net3.Value },
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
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
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
