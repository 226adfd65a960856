/*
 * Validates a combination where NetTotal includes the Net3 amount, alongside VAT total and gross,
 * while Net1, Vat1, Net2, Vat2 and UsedPartTax are empty. It does so against the rate-2 factor
 * rather than rate 1. Validate strips Net3 from NetTotal, then requires an IsSum check of Gross
 * over VAT, the stripped net and Net3. It also requires a HasVatRatio check of the stripped net
 * under the rate-2 factor, with Net3 added. Success marks the four inputs SafeByCalculation and
 * fills Net2 and Vat2 where they are not user input.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax7ExpNotInclTotalVat : ValidationBase
    {
        public TotalNetTax7ExpNotInclTotalVat()
        {
            Name = nameof(TotalNetTax7ExpNotInclTotalVat);
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The required and forbidden fields match the rate-1 Exp variant; only the factor and
            // the filled fields differ.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.Gross.IsEmpty
                || container.Net3.IsEmpty || !container.Net2.IsEmpty || !container.Net1.IsEmpty || !container.Vat1.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }
            else if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [VatTotal] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 105 -5 +5 +7 =112= (105 -5) *1.07 +5; [WRONG] 105 -5 +5 +10 =110= (105 -5) *1.07 +5")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [VatTotal] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [Net0]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            decimal? netHeuristic = container.NetTotal.Value - container.Net3.Value;
            // A NetTotal at or below Net3 leaves no positive rate-2 net, so the rule fails early.
            if (netHeuristic <= 0)
            {
                return false;
            }
            // Example from the attribute: NetTotal 105 minus Net3 5 gives 100, and 7 + 100 + 5 =
            // 112 matches Gross 112.
            var buffer1 = new List<decimal?> { container.VatTotal.Value, netHeuristic, container.Net3.Value };
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // Only the rate-2 factor is tried here; there is no alternative factor, e.g. 100 *
                // 1.07 + 5 = 112.
                if (container.Gross.Value.HasVatRatio(netHeuristic, Config.BaseTaxRate2AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // NetTotal is marked safe because the checked net was derived from it.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // if only Gross and Net-Total existed fill Net2 and Vat2
                    if (container.Net2.IsUserInput == false)
                    {
                        // The derived net goes to the rate-2 slot, e.g. 100 rather than 105.
                        container.Net2.Value = netHeuristic;
                        container.Net2.CalculatedValue = netHeuristic;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.Vat2.IsUserInput == false)
                    {
                        // All VAT goes to Vat2, since the matched factor is rate 2.
                        container.Vat2.Value = container.VatTotal.Value;
                        container.Vat2.CalculatedValue = container.VatTotal.Value;
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // test sucessful(?)
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// No IsMandatory is set, and no fields are flagged.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //nothing here yet because it is not mandatory
        }
    }
}
