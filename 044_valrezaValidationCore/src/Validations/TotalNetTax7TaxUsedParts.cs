/*
 * Checks an invoice where a UsedPartTax amount is added to the taxed net. Gross must equal Vat2 +
 * NetTotal + UsedPartTax within Config.SumTolerance. It must also equal NetTotal times
 * Config.BaseTaxRate2AsFactor plus UsedPartTax under the configured rounding and
 * Config.ProductTolerance. Its preconditions reverse those of the Net3 rules: UsedPartTax must be
 * filled and Net3 empty, so it never applies to the same container as TotalNetTax7Expenditures or
 * TotalNetTax7ExpNotIncl. On success the inputs become SafeByCalculation, and Net2 and VatTotal
 * are filled unless the user entered them.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class TotalNetTax7TaxUsedParts : ValidationBase
    {
        public TotalNetTax7TaxUsedParts()
        {
            Name = "TotalNetTax7TaxUsedParts";
            IsMandatory = true;
        }

        [PreConditionDescription(
                "[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal, Vat2, UsedPartTax and Gross must be filled, and Net2, Net1 and Vat1 must
            // be empty.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty ||
                !container.Net2.IsEmpty || !container.Net1.IsEmpty || !container.Vat1.IsEmpty)
            {
                return false;
            }

            // A filled Net3 belongs to the Net3 rules, so it keeps this rule from running.
            if (!container.Net3.IsEmpty)
            {
                return false;
            }
            
            return true;
        }

        [ValidationDescription(
                "[NetTotal] + [Vat2] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [UsedPartTax] = [Gross]")]
        [CellExampleHeadlineDescription(
                "[NetTotal] [Vat2] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate2] [UsedPartTax]")]
        [CellExampleDescription(
                "[SAFE] 100 +7 +20 =127= 100 *1.07 +20; [WRONG] 100 +7 +20 =149= 100 *1.07 +20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // SAFE example: 100 + 7 + 20 = 127 and 100 * 1.07 + 20 = 127, so both tests pass. A
            // Gross of 149 fails the sum, and nothing is changed.
            if (container.Gross.Value.IsSum(new List<decimal?>
            {
                container.Vat2.Value,
                container.NetTotal.Value,
                container.UsedPartTax.Value
            }, Config.SumTolerance))
            {
                // UsedPartTax fills the slot the other rules give to Net3, so it is added after
                // the rate is applied and is not taxed itself.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, container.UsedPartTax.Value,
                        Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 is set to NetTotal because UsedPartTax lies outside the net; a
                    // user-typed Net2 is kept.
                    if (container.Net2.IsUserInput == false)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.CalculatedValue = container.NetTotal.Value;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (container.VatTotal.IsUserInput == false)
                    {
                        container.VatTotal.Value = container.Vat2.Value;
                        container.VatTotal.CalculatedValue = container.Vat2.Value;
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike TotalNetTax7Tax19Expenditures, this rule also flags VatTotal and UsedPartTax, and
        /// it leaves Net1 and Net3 unflagged.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
    }
}
