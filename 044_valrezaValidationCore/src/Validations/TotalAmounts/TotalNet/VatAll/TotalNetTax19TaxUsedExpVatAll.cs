/*
 * Validates a totals block in which NetTotal itself is the amount taxed at the Vat1 rate, and
 * Net3, Vat1 and UsedPartTax are added on top of it to reach Gross. The field gate is the same as
 * in TotalNetTax19TaxUsedExpNotInclVatAll, but here NetTotal is not reduced by Net3 before the sum
 * and ratio checks. Validate checks the sum, then the ratio, then Vat1 against VatTotal. On
 * success it marks the fields safe, copies NetTotal into Net1 and then rebuilds NetTotal from Net1
 * and Net3, skipping either write where the user entered the value.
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
    public class TotalNetTax19TaxUsedExpVatAll : ValidationBase
    {
        public TotalNetTax19TaxUsedExpVatAll()
            : base()
        {
            Name = "TotalNetTax19TaxUsedExpVatAll";
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The gate matches the NotIncl variant exactly, so both rules accept the same inputs
            // and differ only in how Validate treats NetTotal.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty
                || container.Net3.IsEmpty || !container.Net1.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty || container.VatTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [Vat1] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat1] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Vat1] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate1] [Net0] [UsedPartTax] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +5 +19 +20 =144= 100 *1.19 +5 +20 19 =19; " + "[WRONG] 100 +5 +19 +20 =149= 100 *1.19 +5 +20 19 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // NetTotal enters the sum whole. 100 + 5 + 19 + 20 = 144 matches Gross in the safe
            // example. A Gross of 149 misses by 5 and fails whenever Config.SumTolerance is
            // smaller than that.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.UsedPartTax.Value, container.NetTotal.Value, container.Net3.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // Only Net3 and UsedPartTax are added after the rate factor is applied to
                // NetTotal.
                list = new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value };
                // The base factor is tried first and the alternative second. With 1.19, 100 * 1.19
                // + 5 + 20 = 144, which equals Gross.
                if (container.Gross.Value.HasVatRatio(
                    container.NetTotal.Value,
                    Config.BaseTaxRate1AsFactor,
                    list,
                    Config.RoundProduct,
                    Config.RoundProductDecimals,
                    RoundingMode.Normal, Config.ProductTolerance)
                    || container.Gross.Value.HasVatRatio(
                        container.NetTotal.Value,
                        Config.BaseTaxRate1AlternativeAsFactor,
                        list,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal, Config.ProductTolerance))
                {
                    // This exact comparison is reached only after both the sum check and the ratio
                    // check pass.
                    if (container.Vat1.Value == container.VatTotal.Value)
                    {
                        // Fields are marked here and nowhere else, so a failed check leaves all
                        // validity values as they were.
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        // When Net1 is not user input, it takes NetTotal. Its calculated value is
                        // then read back from the Net1 value just written.
                        if (!container.Net1.IsUserInput)
                        {
                            container.Net1.Value = container.NetTotal.Value;
                            container.Net1.CalculatedValue = container.Net1.Value;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        // This step runs after the Net1 step, so it reads Net1 either as just
                        // written or as the user entered it. A NetTotal entered by the user is
                        // left as it is.
                        if (!container.NetTotal.IsUserInput)
                        {
                            container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                            container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            // Reached when the sum, ratio or VatTotal check fails.
            return false;
        }

        /// <summary>
        /// Left empty because the rule is not marked mandatory.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // No specific handling needed here as not mandatory
        }
    }
}
