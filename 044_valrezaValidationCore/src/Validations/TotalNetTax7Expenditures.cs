/*
 * Checks an invoice where NetTotal is the taxed net on its own and Net3 comes on top of it. Gross
 * must equal Vat2 + NetTotal + Net3 within Config.SumTolerance. It must also equal NetTotal times
 * Config.BaseTaxRate2AsFactor plus Net3 under the configured rounding. Unlike
 * TotalNetTax7ExpNotIncl, which subtracts Net3 from NetTotal first, this rule uses NetTotal as it
 * is. Both rules need the same filled and empty fields, so both can run on one container; which
 * one passes depends on whether NetTotal contains Net3.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class TotalNetTax7Expenditures : ValidationBase
    {
        public TotalNetTax7Expenditures()
        {
            Name = "TotalNetTax7Expenditures";
        }

        [PreConditionDescription(
                "[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal, Vat2, Gross and Net3 must be filled, and Net2, Vat1 and Net1 must be
            // empty.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || 
                !container.Net2.IsEmpty || !container.Vat1.IsEmpty || !container.Net1.IsEmpty)
            {
                return false;
            }

            // Any value in UsedPartTax excludes this rule.
            if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
                "[NetTotal] + [Vat2] + [Net0] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription(
                "[NetTotal] [VatTotal] [Net0] [Gross] [NetTotal] [BaseTaxRate2] [Net0]")]
        [CellExampleDescription(
                "[SAFE] 100 +7 +5 =107= 100 *1.07 +5; [WRONG] 100 +19 +5 =149= 100 *1.07 +5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: NetTotal 100, Vat2 7 and Net3 5 give a sum of 112 and a product of 100 *
            // 1.07 + 5 = 112. With Vat2 at 19 the sum is 124, it misses a Gross of 112, and no
            // field is changed.
            if (container.Gross.Value.IsSum(new List<decimal?>
            {
                container.Vat2.Value,
                container.NetTotal.Value,
                container.Net3.Value
            }, Config.SumTolerance))
            {
                // Config.RoundProduct and Config.RoundProductDecimals set how the product is
                // rounded, using mercantile rounding, and Config.ProductTolerance sets the allowed
                // gap.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, container.Net3.Value,
                        Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 takes the whole NetTotal, since here NetTotal holds only the net at
                    // this rate; a user-typed Net2 is kept.
                    if (container.Net2.IsUserInput == false)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.CalculatedValue = container.NetTotal.Value;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (container.NetTotal.IsUserInput == false)
                    {
                        container.NetTotal.Value = container.Net2.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net2.Value + container.Net3.Value;
                    }

                    // VatTotal equals Vat2, because Vat1 is empty in this case.
                    if (container.VatTotal.IsUserInput == false)
                    {
                        container.VatTotal.Value = container.Vat2.Value;
                        container.VatTotal.CalculatedValue = container.Vat2.Value;
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    return true;
                }
            }

            // If either test fails, every field stays as it was, and SetMandatoryFieldsFailed
            // flags nothing.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
