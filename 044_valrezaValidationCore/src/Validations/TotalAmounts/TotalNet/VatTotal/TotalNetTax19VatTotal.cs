/*
 * Validates the simplest combination: only NetTotal, VatTotal and Gross are present. Net1, Vat1,
 * Net2, Vat2, UsedPartTax and Net3 must all be empty. Validate requires Gross to pass an IsSum
 * check over VAT and NetTotal, and to pass a HasVatRatio check of NetTotal under the rate-1 factor
 * or its alternative, with no extra addend. Success marks the three inputs SafeByCalculation and
 * fills Net1 and Vat1 where they are not user input. The rule is mandatory, and its failure hook
 * flags the covered fields.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19VatTotal : ValidationBase
    {
        public TotalNetTax19VatTotal()
        {
            Name = nameof(TotalNetTax19VatTotal);
            // Mandatory, so SetMandatoryFieldsFailed below flags fields for this rule.
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The three totals must be present and all per-rate fields empty, or the rule does not
            // run.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.Gross.IsEmpty
                || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat1.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }
            else if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19; [WRONG] 100 +10 =110= 100 *1.19")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [Gross] [NetTotal] [BaseTaxRate1]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            var buffer1 = new List<decimal?> { container.VatTotal.Value, container.NetTotal.Value };
            // Example: 19 + 100 = 119, so Gross 119 passes, while a VatTotal of 10 gives 110 and
            // fails.
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // This HasVatRatio call passes no addend list, so Gross must match NetTotal times
                // the factor alone, e.g. 100 * 1.19 = 119.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                    container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // Validity is set only after both checks pass; a failure returns false and
                    // leaves every field unchanged.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                    // if only Gross and Net-Total existed fill Net1 and Vat1
                    if (container.Net1.IsUserInput == false)
                    {
                        // Net1 takes the whole NetTotal, since no other net amount exists.
                        container.Net1.Value = container.NetTotal.Value;
                        container.Net1.CalculatedValue = container.NetTotal.Value;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.Vat1.IsUserInput == false)
                    {
                        // All VAT goes to Vat1, matching the rate-1 factor.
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

        /// <summary>
        /// These five fields are the ones this rule reads or derives.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }

    }
}
