/*
 * Confirms a second-rate invoice where NetTotal already includes Net3 and a UsedPartTax amount is
 * added to Gross. The taxed net is NetTotal minus Net3. Gross must equal VatTotal, that net,
 * UsedPartTax and Net3 together, and the net times the second base rate factor plus Net3 and
 * UsedPartTax must match Gross. On success every input is marked SafeByCalculation, and the
 * derived net and VatTotal go into Net2 and Vat2 unless the user entered those.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax7TaxUsedExpNotInclTotalVat : ValidationBase
    {
        public TotalNetTax7TaxUsedExpNotInclTotalVat()
        {
            Name = this.GetType().Name;
        }

        /// <summary>
        /// Unlike the variants without UsedPartTax, a filled UsedPartTax is required here rather
        /// than rejected.
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.VatTotal.IsEmpty
                && !container.UsedPartTax.IsEmpty
                && !container.Gross.IsEmpty
                && !container.Net3.IsEmpty
                && container.Net2.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat1.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [VatTotal] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [VatTotal] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [Net0] [UsedPartTax]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +7 +20 =132= (105 -5) *1.07 +5 +20; [WRONG] 105 -5 +5 +10 +20 =110= (105 -5) *1.07 +5 +20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: NetTotal 105 less Net3 5 gives 100; 7 + 100 + 20 + 5 = 132 as Gross, and
            // 100 * 1.07 + 5 + 20 = 132.
            var projectedNet = container.NetTotal.Value - container.Net3.Value;

            // Stops on a zero or negative taxed net before any field changes.
            if (projectedNet <= 0m)
            {
                return false;
            }

            var numbers = new List<decimal?>() { container.VatTotal.Value, projectedNet, container.UsedPartTax.Value, container.Net3.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // Both Net3 and UsedPartTax are passed as extra amounts beside the taxed net,
                // matching the added terms in the sum check.
                var vatRatioChecker = new List<decimal?>() { container.Net3.Value, container.UsedPartTax.Value };
                if (container.Gross.Value.HasVatRatio(projectedNet, Config.BaseTaxRate2AsFactor, vatRatioChecker, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    if (!container.Net2.IsUserInput)
                    {
                        // Net2 receives the reduced net, not NetTotal, so Net2 plus Net3 gives
                        // back NetTotal, as 100 + 5 = 105.
                        container.Net2.Value = projectedNet;
                        container.Net2.CalculatedValue = projectedNet;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (!container.Vat2.IsUserInput)
                    {
                        container.Vat2.Value = container.VatTotal.Value;
                        container.Vat2.CalculatedValue = container.VatTotal.Value;
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    return true;
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // ignored
        }
    }
}
