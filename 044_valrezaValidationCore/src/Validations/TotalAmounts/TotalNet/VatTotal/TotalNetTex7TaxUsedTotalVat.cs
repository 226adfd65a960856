/*
 * Confirms a second-rate invoice with NetTotal, VatTotal, Gross and a UsedPartTax amount but no
 * Net3. Gross must equal VatTotal, NetTotal and UsedPartTax together, and NetTotal times the
 * second base rate factor plus UsedPartTax must match Gross. The rule is mandatory: on success it
 * marks the four inputs SafeByCalculation and fills Net2 and Vat2 from the totals unless the user
 * entered them. SetMandatoryFieldsFailed flags six fields, including UsedPartTax.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTex7TaxUsedTotalVat : ValidationBase
    {
        public TotalNetTex7TaxUsedTotalVat()
        {
            Name = this.GetType().Name;
            // Pairs with the populated SetMandatoryFieldsFailed at the end of the class.
            IsMandatory = true;
        }

        /// <summary>
        /// UsedPartTax must be filled and Net3 empty; a filled Net3 is left to the variants that
        /// add it as an extra amount.
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.VatTotal.IsEmpty
                && !container.UsedPartTax.IsEmpty
                && !container.Gross.IsEmpty
                && container.Net2.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat1.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                if (!container.Net3.IsEmpty) return false;
                else return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] + [VatTotal] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate2] [UsedPartTax]")]
        [CellExampleDescription("[SAFE] 100 +7 +20 =127= 100 *1.07 +20; [WRONG] 100 +7 +20 =120= 100 *1.07 +20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 7 + 100 + 20 = 127 as Gross, and 100 * 1.07 + 20 = 127. A Gross of 120
            // fails the sum check.
            var numbers = new List<decimal?>() { container.VatTotal.Value, container.NetTotal.Value, container.UsedPartTax.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // UsedPartTax is passed as the extra amount, so the rate check uses the used tax
                // part.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 gets the full NetTotal because UsedPartTax is kept outside the taxed
                    // net.
                    if (!container.Net2.IsUserInput)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.CalculatedValue = container.NetTotal.Value;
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

        /// <summary>
        /// Same fields as the mandatory variant without UsedPartTax, with UsedPartTax added.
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
