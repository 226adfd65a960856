/*
 * Checks an invoice where NetTotal already includes a Net3 amount. Net2 is worked out as NetTotal
 * minus Net3. Gross must then match both the plain sum Vat2 + Net2 + Net3 and Net2 times
 * Config.BaseTaxRate2AsFactor plus Net3. PreValidationCheck decides from which fields are filled
 * whether Validate runs at all. Validate writes nothing unless both tests pass. It then marks the
 * four inputs SafeByCalculation and fills Net2 and VatTotal, except where the user typed them.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class TotalNetTax7ExpNotIncl : ValidationBase
    {
        public TotalNetTax7ExpNotIncl()
        {
            Name = "TotalNetTax7ExpNotIncl";
        }

        [PreConditionDescription(
                "[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal, Vat2, Gross and Net3 must all hold a value, and Net2, Net1 and Vat1 must
            // all be empty, or the rule is skipped.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty ||
                !container.Net2.IsEmpty || !container.Net1.IsEmpty || !container.Vat1.IsEmpty)
            {
                return false;
            }

            // A filled UsedPartTax rules this case out; TotalNetTax7TaxUsedParts requires that
            // field instead.
            if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
                "[NetTotal] - [Net0] + [Net0] + [Vat2]  = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription(
                "[NetTotal] [Net0] [Net0] [Vat2] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [Net0]")]
        [CellExampleDescription(
                "[SAFE] 105 -5 +5 +7 =112= (105 -5) *1.07 +5; [WRONG] 110 -10 +10 +7 =149= (110 -10) *1.07 +10")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example from the SAFE case: NetTotal 105 and Net3 5 give net2 = 100; then 100 + 7 +
            // 5 = 112 and 100 * 1.07 + 5 = 112, so both tests below pass.
            var net2 = container.NetTotal.Value - container.Net3.Value;

            if (net2 <= 0)
            {
                // An invoice line like "02 Ausrüstung 7.59 -27.59 +20.00 +0.00  =0.00" has Net0 = 27.59 and Net2 = 7.59, so the net part is not contained in the total.
                return false;
            }
            
            // Both tests must pass, because the sum test alone would accept a Vat2 that fits the
            // total but not the rate.
            if (container.Gross.Value.IsSum(new List<decimal?>
            {
                container.Vat2.Value,
                net2,
                container.Net3.Value
            }, Config.SumTolerance))
            {
                if (container.Gross.Value.HasVatRatio(net2, Config.BaseTaxRate2AsFactor, container.Net3.Value,
                        Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 gets the derived net2 only when the user did not type it, so entered
                    // values are never overwritten.
                    if (container.Net2.IsUserInput == false)
                    {
                        container.Net2.Value = net2;
                        container.Net2.CalculatedValue = net2;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    if (container.VatTotal.IsUserInput == false)
                    {
                        container.VatTotal.Value = container.Vat2.Value;
                        container.VatTotal.CalculatedValue = container.Vat2.Value;
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    return true;
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
