/*
 * Confirms the simplest second-rate invoice, with only NetTotal, VatTotal and Gross. Gross must
 * equal their sum, and NetTotal times the second base rate factor must match Gross. The rule is
 * mandatory: on success it fills Net2 and Vat2 from the totals, and it also supplies
 * SetMandatoryFieldsFailed, which flags the five fields it covers.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax7TotalVat : ValidationBase
    {
        public TotalNetTax7TotalVat()
        {
            Name = this.GetType().Name;
            // Set alongside the non-empty SetMandatoryFieldsFailed below; the non-mandatory
            // variants leave that method empty.
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.VatTotal.IsEmpty
                && !container.Gross.IsEmpty
                && container.Net2.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat1.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                // A filled UsedPartTax or Net3 rejects the document here; the variants whose
                // preconditions require those fields handle it instead.
                if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty) return false;
                else return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [Gross] [NetTotal] [BaseTaxRate2]")]
        [CellExampleDescription("[SAFE] 100 +7 =107= 100 *1.07; [WRONG] 100 +7 =120= 100 *1.07")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 100 + 7 = 107 as Gross, and 100 * 1.07 = 107. With a Gross of 120 the sum
            // check fails and nothing is marked.
            var numbers = new List<decimal?>() { container.VatTotal.Value, container.NetTotal.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // This overload takes no extra amount, since no Net3 or UsedPartTax is present.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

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
        /// Flags Net2 and Vat2 as well as the three filled totals, so the slots this rule would
        /// have filled are marked too.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
    }
}
