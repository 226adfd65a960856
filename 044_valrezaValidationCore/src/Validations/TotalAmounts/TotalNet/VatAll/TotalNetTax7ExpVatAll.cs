/*
 * Validates a block taxed at the second rate, in which NetTotal is the taxed amount and Net3 is
 * added on top of it to reach Gross. Its gate is the same as TotalNetTax7ExpNotInclVatAll, but
 * NetTotal is used whole in both the sum and the ratio. After the sum, the Vat2-to-VatTotal
 * comparison and the ratio all pass, Validate marks the fields safe and copies NetTotal into Net2
 * unless the user entered Net2.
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
    /// NetTotal + Net0 + Vat2 = Gross AND Vat2 = VatTotal.
    /// </summary>
    public class TotalNetTax7ExpVatAll : ValidationBase
    {
        public TotalNetTax7ExpVatAll()
            : base()
        {
            Name = "TotalNetTax7ExpVatAll";
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule needs NetTotal, Vat2, Gross, Net3 and VatTotal filled, and Net1, Net2 and
            // Vat1 empty.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.Net2.IsEmpty || !container.Vat1.IsEmpty || !container.Net1.IsEmpty || container.VatTotal.IsEmpty)
            {
                return false;
            }

            // A UsedPartTax value excludes this rule.
            if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [Vat2] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross] [AND] [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Vat2] [Gross] [NetTotal] [BaseTaxRate2] [Net0] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +5 +7 =112= 100 *1.07 +5 7 =7; [WRONG] 100 +5 +7 =149= 100 *1.07 +5 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // 7 + 100 + 5 = 112 matches a Gross of 112. A Gross of 149 fails unless
            // Config.SumTolerance covers the gap of 37.
            List<decimal?> list = new List<decimal?> { container.Vat2.Value, container.NetTotal.Value, container.Net3.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // VatTotal must equal Vat2 exactly before the ratio is tried.
                if (container.Vat2.Value == container.VatTotal.Value)
                {
                    // The rate is applied to the whole NetTotal and Net3 is added afterwards: 100
                    // * 1.07 + 5 = 112. Only the base factor is tried.
                    if (container.Gross.Value.HasVatRatio(
                        container.NetTotal.Value,
                        Config.BaseTaxRate2AsFactor,
                        container.Net3.Value,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal, Config.ProductTolerance))
                    {
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        // Net2 receives the whole NetTotal here, not NetTotal minus Net3 as in the
                        // NotIncl variant.
                        if (!container.Net2.IsUserInput)
                        {
                            container.Net2.Value = container.NetTotal.Value;
                            container.Net2.CalculatedValue = container.NetTotal.Value;
                            container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            // Reached when the sum, VatTotal or ratio check fails.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // No specific handling needed here as not mandatory
        }
    }
}
