/*
 * Handles an invoice that shows only totals plus a Net3 amount and no per-rate net or VAT lines.
 * It derives Net1 as the net total minus Net3 and checks two things. Gross must equal the VAT
 * total plus both nets, and gross must fit one of the two configured tax factors applied to Net1,
 * with Net3 added untaxed. When both hold, the four read totals are marked safe, and Net1 and Vat1
 * are filled from the derivation unless the user entered them. Any used-part tax excludes the
 * rule.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatTotal
{
    public class TotalNetTax19ExpNotInclVatTotal : ValidationBase
    {
        public TotalNetTax19ExpNotInclVatTotal()
        {
            this.Name = "TotalNetTax19ExpNotInclVatTotal";
        }

        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Requires the four totals to be present and all four per-rate fields to be empty, so
            // the derived Net1 and Vat1 cannot clash with read ones.
            if (!(
                   !container.NetTotal.IsEmpty
                && !container.VatTotal.IsEmpty
                && !container.Gross.IsEmpty
                && !container.Net3.IsEmpty
                && container.Net1.IsEmpty
                && container.Vat1.IsEmpty
                && container.Net2.IsEmpty
                && container.Vat2.IsEmpty))
            {
                return false;
            }
            else if (!container.UsedPartTax.IsEmpty)
            {
                // A used-part tax is one of the parts SumUpVatValues adds into the VAT total, so
                // with it present the whole VAT total could not be assigned to Vat1 below.
                return false;
            }
            else
            {
                return true;
            }
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [VatTotal] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate1] + [Net0] = [Gross]", true)]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [VatTotal] [Gross] [NetTotal] [Net0] [BaseTaxRate1] [Net0]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +19 =124= (105 -5) *1.19 +5; [WRONG] 105 -5 +5 +10 =110= (105 -5) *1.19 +5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // E.g. a net total of 105 with a Net3 of 5 gives Net1 = 100.
            decimal? net1 = container.NetTotal.Value - container.Net3.Value;

            // A zero or negative remainder means Net3 takes up the whole net total, leaving
            // nothing for the taxed share.
            if (net1 <= 0)
            {
                //Net1 MUST be >0 !!!
                return false;
            }

            var calcSum = new List<decimal?>()
                       {
                           container.VatTotal.Value,
                           net1,
                           container.Net3.Value,
                       };

            // Both conditions must hold: the plain sum, e.g. 19 + 100 + 5 = 124, and the rate
            // ratio, where either configured factor may match Net1 with Net3 added untaxed.
            if (container.Gross.Value.IsSum(calcSum, Config.SumTolerance) &&
                (container.Gross.Value.HasVatRatio(net1, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance) ||
                 container.Gross.Value.HasVatRatio(net1, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance)))
            {
                container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;
                // User-entered values are never overwritten; the derived Net1 is stored as both
                // the value and the calculated value.
                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = net1;
                    container.Net1.CalculatedValue = net1;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Vat1.IsUserInput)
                {
                    // With only one taxed share, all of the VAT total is assigned to Vat1.
                    container.Vat1.Value = container.VatTotal.Value;
                    container.Vat1.CalculatedValue = container.VatTotal.Value;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            //Intentionally do nothing if the validation fails
            //Tax19 and Tax7 are Optional!
        }
    }
}
