/*
 * Accepts an invoice with a single tax row plus a separate rounding difference. PreValidationCheck
 * admits it only when Net1, Vat1, Gross, NoDecimalPlaceDiffValue and NetTotal are filled and
 * UsedPartTax, Net2 and Vat2 are empty. Validate then needs three checks to pass in order: Gross
 * as the sum, NetTotal against Net1, and the tax ratio. Only then does it mark the five fields as
 * safe.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax19NoDecimalPlaceDiffValue : ValidationBase
    {
        public AllNetTax19NoDecimalPlaceDiffValue()
        {
            Name = "AllNetTax19NoDecimalPlaceDiffValue";
            IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Both guards must pass: the first needs every value that the sum and ratio checks
            // read, and the second turns away anything that looks like a second tax row or a
            // partial tax.
            if (!(!container.Net1.IsEmpty && !container.Vat1.IsEmpty && !container.Gross.IsEmpty &&
                  !container.NoDecimalPlaceDiffValue.IsEmpty) || container.NetTotal.IsEmpty)
            {
                return false;
            }

            if (!(container.UsedPartTax.IsEmpty && container.Net2.IsEmpty) || !container.Vat2.IsEmpty)
            {
                return false;
            }

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var vat = container.Vat1.Value;
            var net = container.Net1.Value;
            var decimalPlaceTax = container.NoDecimalPlaceDiffValue.Value;

            var list = new List<decimal?> {vat, net, decimalPlaceTax};

            // Gross must equal Vat1 + Net1 + rounding difference within Config.SumTolerance. For
            // example, 119.00 passes as 18.99 + 100.00 + 0.01.
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                list = new List<decimal?> {net};

                // NetTotal is compared against Net1 alone, so a second net amount cannot hide
                // inside NetTotal.
                if (container.NetTotal.Value.IsSum(list, Config.SumTolerance))
                {
                    // The rounding difference and Net3 are passed as extra parts to the ratio
                    // check. Net3 is only read here and is never marked.
                    var list2 = new List<decimal?> {decimalPlaceTax, container.Net3.Value};

                    // The primary rate-1 factor is tried first and the alternative only if it
                    // fails. Unlike other validations, no tax rate field is written here.
                    if (container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                        container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Flags exactly the five fields that a successful Validate marks as safe.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
