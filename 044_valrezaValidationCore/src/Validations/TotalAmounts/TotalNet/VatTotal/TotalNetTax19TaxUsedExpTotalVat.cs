/*
 * Validates a combination where NetTotal excludes the Net3 amount, alongside VAT total,
 * UsedPartTax and gross, with the per-rate Net1, Vat1, Net2 and Vat2 fields empty. Validate
 * requires Gross to pass an IsSum check over VAT, UsedPartTax, NetTotal and Net3. It also requires
 * a HasVatRatio check in which NetTotal is multiplied by the rate-1 factor or its alternative,
 * with Net3 and UsedPartTax added. When both hold, it marks the five inputs SafeByCalculation and
 * fills Net1, NetTotal and Vat1 where they are not user input, in that order.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19TaxUsedExpTotalVat : ValidationBase
    {
        public TotalNetTax19TaxUsedExpTotalVat()
        {
            Name = nameof(TotalNetTax19TaxUsedExpTotalVat);
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The precondition matches the ExpNotIncl variant field for field. The two differ only
            // in whether Validate subtracts Net3 from NetTotal.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty
                || container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty || !container.Vat1.IsEmpty)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [UsedPartTax] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [Net0] + [UsedPartTax] = [Gross]", true)]
        [CellExampleDescription("[SAFE] 100 +5 +19 +20 =144= 100 *1.19 +5 +20; [WRONG] 100 +5 +19 +20 =200= 100 *1.19 +5 +20")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [UsedPartTax] [VatTotal] [Gross] [NetTotal] [BaseTaxRate1] [Net0] [UsedPartTax]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // first calculation
            var buffer1 = new List<decimal?> { container.VatTotal.Value, container.UsedPartTax.Value, container.NetTotal.Value, container.Net3.Value };
            // NetTotal is summed as is, unlike the variant that first subtracts Net3. Example: 19
            // + 20 + 100 + 5 = 144, so Gross 144 passes and Gross 200 fails.
            if (container.Gross.Value.IsSum(buffer1, Config.SumTolerance))
            {
                // Net3 and UsedPartTax are the unscaled addends that HasVatRatio receives
                // alongside the net and factor.
                var buffer2 = new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value };
                // Example: 100 * 1.19 + 5 + 20 = 144. The alternative factor is evaluated only
                // when the first fails.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, buffer2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                    container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, buffer2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // Validity changes only after both checks pass; a failure returns false and
                    // writes nothing.
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // if only Gross and Net-Total existed fill Net1 and Vat1
                    if (container.Net1.IsUserInput == false)
                    {
                        // NetTotal is taken as the rate-1 net, since Net1 was empty by
                        // precondition.
                        container.Net1.Value = container.NetTotal.Value;
                        container.Net1.CalculatedValue = container.Net1.Value;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    if (container.NetTotal.IsUserInput == false)
                    {
                        // This must stay after the Net1 fill because it reads the Net1 value
                        // written above.
                        container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
                    }
                    if (container.Vat1.IsUserInput == false)
                    {
                        // All VAT is attributed to Vat1, matching the rate-1 factor that passed.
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
        /// The constructor leaves IsMandatory unset, and this override flags nothing.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //nothing here yet because it is not mandatory
        }
    }
}
