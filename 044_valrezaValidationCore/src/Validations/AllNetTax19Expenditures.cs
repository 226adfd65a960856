/*
 * Accepts a first-rate invoice that also carries a Net3 amount, marking Net1, Vat1, Net3, Gross
 * and NetTotal SafeByCalculation when the amounts add up. PreValidationCheck demands those five
 * fields and rejects any UsedPartTax, Net2 or Vat2 value. Validate then checks the gross sum, the
 * net sum and the first-rate ratio in that order, stopping at the first failure.
 * SetMandatoryFieldsFailed flags the same five fields, since IsMandatory is true.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax19Expenditures : ValidationBase
    {
        public AllNetTax19Expenditures()
        {
            Name = "AllNetTax19Expenditures";
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [Gross] [Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net3 is required here because every sum below includes it.
            if (container.Net1.IsEmpty
                || container.Vat1.IsEmpty
                || container.Gross.IsEmpty
                || container.Net3.IsEmpty
                || container.NetTotal.IsEmpty)
            {
                return false;
            }
            // NoDecimalPlaceDiffValue is not tested in this check, so a filled value does not
            // block it.
            if (!container.UsedPartTax.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net1] + [Vat1] + [Net0] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [Net0] = [Gross] [AND] [Net1] + [Net0] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net0] [Net1] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5 100 +5 =105; [WRONG] 100 +30 +5 =165= 100 *1.19 +5 100 +5 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Gross must match Vat1 + Net1 + Net3 within SumTolerance; for example, Net1 200, Vat1
            // 38 and Net3 10 need a Gross near 248.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Net3.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // The list is rebuilt without Vat1 for the net sum, so with the same numbers
                // NetTotal must be near 210.
                list = new List<decimal?> { container.Net1.Value, container.Net3.Value };
                if (container.NetTotal.Value.IsSum(list, Config.SumTolerance))
                {
                    // This HasVatRatio overload also receives Net3, so Net3 takes part in the
                    // ratio check; either first-rate factor is accepted.
                    if (container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                        || container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        // Fields are marked only on a full pass; partial matches leave every
                        // validity unchanged.
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
        }
    }
}
