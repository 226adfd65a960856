/*
 * Validates the plain single-rate block: NetTotal plus Vat1 equals Gross, with no Net3,
 * UsedPartTax, Net2 or Vat2 present. Validate checks the sum first, then VatTotal against Vat1,
 * then the rate ratio. Only when all three pass does it mark the fields safe and copy NetTotal
 * into an empty Net1. The rule is mandatory, and SetMandatoryFieldsFailed flags every field it
 * reads or fills.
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
    /// NetTotal + Vat = Gross AND net1 = NetTotal.
    /// </summary>
    public class TotalNetTax19VatAll : ValidationBase
    {
        public TotalNetTax19VatAll()
            : base()
        {
            Name = "TotalNetTax19VatAll";
            // Marks the rule as mandatory, which pairs with the field flagging in
            // SetMandatoryFieldsFailed.
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The rule needs NetTotal, Vat1, Gross and VatTotal filled, and Net1, Net2 and Vat2
            // empty.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || !container.Net1.IsEmpty || container.VatTotal.IsEmpty
                || !container.Vat2.IsEmpty || !container.Net2.IsEmpty)
            {
                return false;
            }

            // Any Net3 or UsedPartTax value excludes this rule, leaving those inputs to the Exp
            // and TaxUsed variants.
            if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[NetTotal] + [Vat1] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] = [Gross] [AND] [Vat1] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [Gross] [NetTotal] [BaseTaxRate1] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 19 =19; [WRONG] 100 +19 =149= 100 *1.19 19 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // 100 + 19 = 119 matches a Gross of 119 within Config.SumTolerance. A Gross of 149
            // does not match.
            List<decimal?> list = new List<decimal?> { container.Vat1.Value, container.NetTotal.Value };
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // Here VatTotal is compared before the ratio, so a VatTotal of 24 against a Vat1
                // of 19 fails without any product being computed.
                if (container.Vat1.Value == container.VatTotal.Value)
                {
                    // This HasVatRatio overload takes no list of add-ons. With 1.19, 100 * 1.19 =
                    // 119 matches Gross. The alternative factor is tried only if the base factor
                    // fails.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
                        container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals,
                        RoundingMode.Normal, Config.ProductTolerance))
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                        // A Net1 entered by the user is kept. Otherwise Net1 receives NetTotal as
                        // its value and its calculated value.
                        if (!container.Net1.IsUserInput)
                        {
                            container.Net1.Value = container.NetTotal.Value;
                            container.Net1.CalculatedValue = container.NetTotal.Value;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }

            // Reached when any of the three checks fails.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // These are the five fields the rule reads or fills, including Net1, which only a
            // successful run would have set.
            output.Vat1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
    }
}
