/*
 * Validates a two-rate block in which NetTotal, Vat1 and Vat2 add up to Gross and the two taxes
 * add up to VatTotal. No rate ratio is checked, and no Net field is derived or written. The rule
 * is mandatory, and on failure SetMandatoryFieldsFailed flags the four fields of the Gross sum.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatAll
{
    using System.Collections.Generic;
    using Input;

    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;

    /// <summary>
    /// Category: VatAll.
    /// NetTotal + Vat1 + Vat2 = Gross AND Vat1 + Vat2 = VatTotal.
    /// </summary>
    public class TotalNetTax7Tax19VatAll : ValidationBase
    {
        public TotalNetTax7Tax19VatAll()
            : base()
        {
            Name = "TotalNetTax7Tax19VatAll";
            // Marks the rule as mandatory, which pairs with the flagging in
            // SetMandatoryFieldsFailed.
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] [Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule needs NetTotal, Vat1, Vat2, Gross and VatTotal filled, and Net1 and Net2
            // empty.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || !container.Net2.IsEmpty || !container.Net1.IsEmpty || container.VatTotal.IsEmpty)
            {
                return false;
            }

            // A UsedPartTax or Net3 value excludes this rule.
            if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[NetTotal] + [Vat1] + [Vat2] = [Gross] [AND] [Vat1] + [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [Vat2] [Gross] [Vat1] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 200 +19 +7 =226 19 +7 =26; " + "[WRONG] 100 +19 +7 =226 19 +7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // 19 + 7 + 200 = 226 matches a Gross of 226 within Config.SumTolerance.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.Vat2.Value, container.NetTotal.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // Unlike the single-rate rules, VatTotal is checked with the sum tolerance. 19 + 7
                // = 26 passes against 26, while 24 fails if the tolerance is below 2.
                list = new List<decimal?> { container.Vat2.Value, container.Vat1.Value };
                if (container.VatTotal.Value.IsSum(list, Config.SumTolerance))
                {
                    // With no net part derived, only the five fields that were read are marked.
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    return true;
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Flags the four fields of the Gross sum. VatTotal is not among them.
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
        }
    }
}
