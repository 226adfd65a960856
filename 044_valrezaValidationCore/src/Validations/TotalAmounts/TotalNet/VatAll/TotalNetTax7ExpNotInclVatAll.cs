/*
 * Validates a block taxed at the second rate, in which NetTotal contains a Net3 amount that is
 * added to Gross without the Vat2 factor. The gate requires Vat2 and Net3 and excludes Vat1, Net1,
 * Net2 and UsedPartTax. Validate subtracts Net3 from NetTotal to get the taxed net, then checks
 * the sum, then Vat2 against VatTotal, then the ratio. On success it marks the fields safe and
 * fills Net2 with the derived net unless the user entered Net2.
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
    public class TotalNetTax7ExpNotInclVatAll : ValidationBase
    {
        public TotalNetTax7ExpNotInclVatAll()
            : base()
        {
            Name = "TotalNetTax7ExpNotInclVatAll";
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule needs NetTotal, Vat2, Gross, Net3 and VatTotal filled, and Net1, Net2 and
            // Vat1 empty.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.Net2.IsEmpty || !container.Net1.IsEmpty || !container.Vat1.IsEmpty || container.VatTotal.IsEmpty)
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

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [Vat2] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] = [Gross] [AND] [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [Vat2] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [Net0] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +7 =124= (105 -5) *1.07 +5 7 =7; " + "[WRONG] 105 -5 +5 +7 =149= (105 -5) *1.07 +5 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The taxed net part is NetTotal minus Net3. For example, 105 - 5 = 100.
            var net2 = container.NetTotal.Value - container.Net3.Value;
            // If Net3 equals or exceeds NetTotal, the remainder is zero or negative and the rule
            // fails immediately.
            if (net2 <= 0)
            {
                return false;
            }

            // With a Vat2 of 7, 7 + 100 + 5 = 112 must match Gross within Config.SumTolerance.
            List<decimal?> list = new List<decimal?> { container.Vat2.Value, net2, container.Net3.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // This is an exact comparison, made before the ratio is computed.
                if (container.Vat2.Value == container.VatTotal.Value)
                {
                    // This overload takes Net3 as a single add-on, and only BaseTaxRate2AsFactor
                    // is tried, with no alternative factor. With 1.07, 100 * 1.07 + 5 = 112.
                    if (container.Gross.Value.HasVatRatio(
                        net2,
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

                        // A user-entered Net2 is kept. Otherwise Net2 receives the net without
                        // Net3.
                        if (!container.Net2.IsUserInput)
                        {
                            container.Net2.Value = net2;
                            container.Net2.CalculatedValue = net2;
                            container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            // Reached when the net is not positive or any check fails, with the container
            // untouched.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // No specific handling needed here as not mandatory
        }
    }
}
