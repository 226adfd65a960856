/*
 * Confirms a second-rate invoice where Net3 and a UsedPartTax amount both sit on top of NetTotal.
 * Gross must equal VatTotal, NetTotal, UsedPartTax and Net3 together, and NetTotal times the
 * second base rate factor plus Net3 and UsedPartTax must match Gross. Only after both checks pass
 * does Validate mark the five inputs SafeByCalculation and copy NetTotal and VatTotal into Net2
 * and Vat2, leaving user-entered slots alone.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax7TaxUsedExpTotalVat : ValidationBase
    {
        public TotalNetTax7TaxUsedExpTotalVat()
        {
            Name = this.GetType().Name;
        }

        /// <summary>
        /// Shares its field pattern with the variant that subtracts Net3 from NetTotal, so only the
        /// arithmetic in Validate separates the two.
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
                && container.Vat1.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [VatTotal] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [VatTotal] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate2] [Net0] [UsedPartTax]")]
        [CellExampleDescription("[SAFE] 100 +5 +7 +20 =132= 105 *1.07 +5 +20; [WRONG] 105 +5 +10 +20 =110= 105 *1.07 +5 +20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 7 + 100 + 20 + 5 = 132 as Gross, and 100 * 1.07 + 5 + 20 = 132, so both
            // checks pass. VatTotal 10 with Gross 110 fails the sum.
            var numbers = new List<decimal?>() { container.VatTotal.Value, container.NetTotal.Value, container.UsedPartTax.Value, container.Net3.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // The two extra amounts go to the rate check as a list, so the taxed base stays
                // the full NetTotal.
                var vatRatioChecker = new List<decimal?>() { container.Net3.Value, container.UsedPartTax.Value };
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, vatRatioChecker, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 takes the full NetTotal here, whereas the subtracting variant stores
                    // NetTotal minus Net3.
                    if (!container.Net2.IsUserInput)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.CalculatedValue = container.NetTotal.Value;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // Vat2 mirrors VatTotal because the second rate is the only rate present.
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
