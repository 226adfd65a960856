/*
 * Validates a combination with NetTotal, VatTotal, UsedPartTax and Gross present, and with Net1,
 * Vat1, Net2, Vat2 and Net3 all empty. PreValidationCheck enforces that pattern. Validate then
 * requires Gross to pass an IsSum check over VAT, UsedPartTax and NetTotal. It also requires a
 * HasVatRatio check in which NetTotal is multiplied by the rate-1 factor or its alternative, with
 * UsedPartTax added. Success marks the four inputs SafeByCalculation and fills Net1 and Vat1 where
 * they are not user input. The rule is mandatory, and its failure hook flags the covered fields.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19TaxUsedTotalVat : ValidationBase
    {
        public TotalNetTax19TaxUsedTotalVat()
        {
            Name = nameof(TotalNetTax19TaxUsedTotalVat);
            // Unlike the Exp variants, this rule is marked mandatory, which pairs with the field
            // flags set in SetMandatoryFieldsFailed.
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Any missing required field or any filled per-rate field rejects the container.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty
                || !container.Net1.IsEmpty || !container.Vat1.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }
            else if (!container.Net3.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] + [UsedPartTax] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [UsedPartTax] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5; [WRONG] 100 +7 +5 =112= 100 *1.19 +5")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate1] [UsedPartTax]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            var buffer1 = new List<decimal?> { container.VatTotal.Value, container.UsedPartTax.Value, container.NetTotal.Value };
            // Example from the attribute: 19 + 5 + 100 = 124, so Gross 124 passes, while a
            // VatTotal of 7 gives 112 and fails.
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // UsedPartTax is added unscaled after the rate factor, e.g. 100 * 1.19 + 5 = 124.
                // The alternative factor is evaluated only when the first fails.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                    container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // Net3 is not marked here because the precondition requires it to be empty.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                    // if only Gross and Net-Total existed fill Net1 and Vat1
                    if (container.Net1.IsUserInput == false)
                    {
                        // With no Net3, the whole NetTotal is the rate-1 net.
                        container.Net1.Value = container.NetTotal.Value;
                        container.Net1.CalculatedValue = container.Net1.Value;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.Vat1.IsUserInput == false)
                    {
                        // All VAT goes to Vat1, as the matching factor is for rate 1.
                        container.Vat1.Value = container.VatTotal.Value;
                        container.Vat1.CalculatedValue = container.VatTotal.Value;
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // test sucessful(?)
                    return true;
                }
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Net1 and Vat1 are flagged as well, though empty by precondition, because this rule
            // would have derived them.
            output.Vat1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
    }
}
