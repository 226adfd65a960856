/*
 * Validates a totals block in which Gross is made up of the NetTotal part taxed at the Vat1 rate,
 * plus Vat1, UsedPartTax and a Net3 amount that NetTotal already contains. PreValidationCheck lets
 * the rule run only for one exact set of filled and empty fields. Validate subtracts Net3 from
 * NetTotal to get the taxed net, then checks in order the plain sum, the rate ratio and Vat1
 * against VatTotal. It marks fields safe and fills Net1 only after all three checks pass.
 * SetMandatoryFieldsFailed does nothing, because the rule is not marked mandatory.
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
    /// NetTotal + Net0 + Vat1 + UsedPartTax = Gross AND Vat1 = VatTotal.
    /// </summary>
    public class TotalNetTax19TaxUsedExpNotInclVatAll : ValidationBase
    {
        /// <summary>
        /// Unlike TotalNetTax19VatAll, this constructor does not set IsMandatory.
        /// </summary>
        public TotalNetTax19TaxUsedExpNotInclVatAll()
            : base()
        {
            Name = "TotalNetTax19TaxUsedExpNotInclVatAll";
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule needs NetTotal, Vat1, UsedPartTax, Gross, Net3 and VatTotal filled, and
            // Net1, Net2 and Vat2 empty. Net1 has to start empty because Validate fills it on
            // success.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty
                || container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty || container.VatTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [Vat1] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate1] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat1] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [Vat1] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate1] [Net0] [UsedPartTax] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +19 +20 =144= (105 -5) *1.19 +5 +20 19 =19; " + "[WRONG] 100 -5 +5 +19 +20 =149= (100 -5) *1.19 +5 +20 19 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The taxed net part is NetTotal minus Net3. In the safe example, 105 - 5 = 100.
            var net1 = container.NetTotal.Value - container.Net3.Value;
            // A zero or negative remainder fails the rule at once. For example, a Net3 of 5
            // against a NetTotal of 5 gives 0.
            if (net1 <= 0)
            {
                return false;
            }

            // The four parts must add up to Gross within Config.SumTolerance. 19 + 20 + 100 + 5 =
            // 144 passes against a Gross of 144. A NetTotal of 100 gives a net of 95 and a sum of
            // 139, which misses a Gross of 149.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.UsedPartTax.Value, net1, container.Net3.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // The list is reused for the amounts added after the rate factor is applied to the
                // net. Vat1 is not in it, because the factored net stands for net plus tax.
                list = new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value };
                // The base factor is tried first and the alternative factor second, so either
                // configured rate is accepted. With 1.19, 100 * 1.19 + 5 + 20 = 144, which matches
                // Gross. Product rounding and tolerance come from Config.
                if (container.Gross.Value.HasVatRatio(
                    net1,
                    Config.BaseTaxRate1AsFactor,
                    list,
                    Config.RoundProduct,
                    Config.RoundProductDecimals,
                    RoundingMode.Normal, Config.ProductTolerance)
                    || container.Gross.Value.HasVatRatio(
                        net1,
                        Config.BaseTaxRate1AlternativeAsFactor,
                        list,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal, Config.ProductTolerance))
                {
                    // VatTotal must equal Vat1 exactly, with no sum tolerance, because Vat2 is
                    // empty and Vat1 is the only tax amount.
                    if (container.VatTotal.Value == container.Vat1.Value)
                    {
                        // These fields are marked only after all three checks pass. Every earlier
                        // exit returns without touching the container.
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        // A Net1 entered by the user is kept. Otherwise Net1 gets the derived net
                        // as its value, its calculated value and safe validity.
                        if (!container.Net1.IsUserInput)
                        {
                            container.Net1.Value = net1;
                            container.Net1.CalculatedValue = net1;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            // Reached whenever the sum, ratio or VatTotal check fails.
            return false;
        }

        /// <summary>
        /// Left empty because the rule is not mandatory. Compare TotalNetTax19VatAll, which flags
        /// its fields.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // No specific handling needed here as not mandatory
        }
    }
}
