/*
 * Validates a combination where NetTotal already includes the Net3 amount, alongside VAT total,
 * UsedPartTax and gross, while Net1, Vat1, Net2 and Vat2 are empty. Validate first strips Net3 out
 * of NetTotal to get the rate-1 net. It then requires Gross to pass an IsSum check over VAT,
 * UsedPartTax, that net and Net3. It also requires a HasVatRatio check in which the net is
 * multiplied by the rate-1 factor or its alternative, with Net3 and UsedPartTax added. On success
 * it marks the five input fields SafeByCalculation and fills Net1 and Vat1 where they are not user
 * input.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19TaxUSedExpNotInclTotalVat : ValidationBase
    {
        public TotalNetTax19TaxUSedExpNotInclTotalVat()
        {
            Name = nameof(TotalNetTax19TaxUSedExpNotInclTotalVat);
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // All five of NetTotal, VatTotal, UsedPartTax, Gross and Net3 must be present, and
            // every per-rate field must be empty; otherwise the rule does not run.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty 
                || container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty || !container.Vat1.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [VatTotal] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate1] + [Net0] + [UsedPartTax] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 105 -5 +5 +19 +20 =144= (105 -5) *1.19 +5 +20; [WRONG] 105 -5 +5 +10 +20 =110= (105 -5) *1.19 +5 +20")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [VatTotal] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate1] [Net0] [UsedPartTax]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            decimal? netHeuristic = container.NetTotal.Value - container.Net3.Value;
            // A NetTotal equal to or below Net3 leaves no positive rate-1 net, so the rule fails
            // before any sum check, e.g. NetTotal 5 with Net3 5 gives 0.
            if (netHeuristic <= 0)
            {
                return false;
            }
            // Net3 appears both inside NetTotal and as its own addend, so the sum is effectively
            // VatTotal + UsedPartTax + NetTotal. Example: 19 + 20 + 100 + 5 = 144 for NetTotal
            // 105.
            var buffer1 = new List<decimal?> { container.VatTotal.Value, container.UsedPartTax.Value, netHeuristic, container.Net3.Value };
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // Only the stripped net is multiplied by the factor; Net3 and UsedPartTax are
                // added unscaled, e.g. 100 * 1.19 + 5 + 20 = 144.
                var buffer2 = new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value };
                if (container.Gross.Value.HasVatRatio(netHeuristic, Config.BaseTaxRate1AsFactor, buffer2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                    container.Gross.Value.HasVatRatio(netHeuristic, Config.BaseTaxRate1AlternativeAsFactor, buffer2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // NetTotal is marked safe even though the checks used the derived net, because
                    // the derived net is computed from it.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // if only Gross and Net-Total existed fill Net1 and Vat1
                    if (container.Net1.IsUserInput == false)
                    {
                        // Net1 gets the net without Net3, e.g. 100 rather than 105.
                        container.Net1.Value = netHeuristic;
                        container.Net1.CalculatedValue = netHeuristic;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.Vat1.IsUserInput == false)
                    {
                        // The whole VatTotal goes to Vat1, since only a rate-1 factor matched.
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
        /// No IsMandatory is set here, and no fields are flagged.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //nothing here yet because it is not mandatory
        }
    }
}
