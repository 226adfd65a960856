/*
 * Confirms an invoice taxed at the second base rate that carries only totals plus a Net3 amount.
 * Gross must equal VatTotal plus NetTotal plus Net3, and NetTotal times the second base rate
 * factor plus Net3 must match Gross. When both hold, Validate marks the four inputs
 * SafeByCalculation and copies the totals into the empty Net2 and Vat2 slots, skipping any slot
 * the user filled in. When either check fails, the container is left untouched.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax7ExpTotalVat : ValidationBase
    {
        public TotalNetTax7ExpTotalVat()
        {
            Name = this.GetType().Name;
        }

        /// <summary>
        /// Applies only with NetTotal, VatTotal, Gross and Net3 filled, and with every per-rate
        /// field and UsedPartTax empty.
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.VatTotal.IsEmpty
                && !container.Gross.IsEmpty
                && !container.Net3.IsEmpty
                && container.Net2.IsEmpty
                && container.Vat1.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                if (!container.UsedPartTax.IsEmpty) return false;
                else return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [VatTotal] [Gross] [NetTotal] [BaseTaxRate2] [Net0]")]
        [CellExampleDescription("[SAFE] 100 +5 +7 =112= 100 *1.07 +5; [WRONG] 100 +5 +7 =120= 100 *1.07 +5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 7 + 100 + 5 = 112 as Gross, and 100 * 1.07 + 5 = 112, so both checks pass;
            // a Gross of 120 fails the sum check.
            var numbers = new List<decimal?>() { container.VatTotal.Value, container.NetTotal.Value, container.Net3.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // No equality between VatTotal and a per-rate VAT is checked here, because the
                // preconditions require Vat2 to be empty.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 and Vat2 are filled because the whole total is attributed to the second
                    // rate.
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

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // ignored
        }
    }
}
