/*
 * Confirms a single-rate invoice where the whole net total is taxed and Net3 and the used-part tax
 * are added on top, then rebuilds Net2, NetTotal and VatTotal from it. PreValidationCheck admits
 * containers with net total, gross, Vat2, used-part tax and Net3, but no Net1, Net2 or Vat1.
 * Validate first checks the gross sum, then the VAT ratio, and writes to the container only when
 * both pass.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Checks 7 % NetTotal Sum UsedPartsExpenditureTax 
    /// <para>
    /// Has high negative impact on certainty
    /// </para>
    /// </summary>
    public class TotalNetTax7TaxUsedPartsExpenditures : ValidationBase
    {
        public TotalNetTax7TaxUsedPartsExpenditures()
        {
            Name = "TotalNetTax7TaxUsedPartsExpenditures";
        }

        [PreConditionDescription(
            "[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Requires the one-rate shape: a single VAT amount in Vat2, filled used-part tax and
            // Net3, and neither per-rate net nor Vat1.
            if (!(!container.NetTotal.IsEmpty && !container.Vat2.IsEmpty && !container.UsedPartTax.IsEmpty &&
                  !container.Gross.IsEmpty
                  && !container.Net3.IsEmpty && container.Net2.IsEmpty && container.Vat1.IsEmpty &&
                  container.Net1.IsEmpty))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
            "[NetTotal] + [Vat2] + [UsedPartTax] + [Net0] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [UsedPartTax] +[Net0] = [Gross]")]
        [CellExampleHeadlineDescription(
            "[NetTotal] [Vat2] [UsedPartTax] [Net0] [Gross] [NetTotal] [BaseTaxRate2] [UsedPartTax] [Net0]")]
        [CellExampleDescription(
            "[SAFE] 100 +7 +20 +5 =132= 100 *1.07 +20 +5; [WRONG] 100 +7 +20 +5 =149= 100 *1.07 +20 +5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var sum = new List<decimal?>()
            {
                container.Vat2.Value, container.NetTotal.Value,
                container.UsedPartTax.Value, container.Net3.Value
            };
            // Gross must equal Vat2 + NetTotal + UsedPartTax + Net3 within SumTolerance, as in 7 +
            // 100 + 20 + 5 = 132.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance))
            {
                var vatFactor = Config.BaseTaxRate2AsFactor;

                // Unlike TotalNetTax7TaxUsedPartsExpNotIncl, the ratio is taken on the full
                // NetTotal rather than NetTotal minus Net3, with Net3 and UsedPartTax passed as
                // extra terms.
                if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, vatFactor, new List<decimal?>
                {
                    container.Net3.Value, //fee has -5
                    container.UsedPartTax.Value, //used parts has +5
                }, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal,
                    Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // Net2 gets the checked NetTotal unless the user entered it.
                    if (!container.Net2.IsUserInput)
                    {
                        container.Net2.Value = container.NetTotal.Value;
                        container.Net2.CalculatedValue = container.NetTotal.Value;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // Runs after Net2 is set, so a NetTotal of 100 with Net3 5 becomes 105; if
                    // Net2 was user-entered, that value is used instead, and Validity stays as
                    // marked above.
                    if (!container.NetTotal.IsUserInput)
                    {
                        container.NetTotal.Value = container.Net2.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net2.Value + container.Net3.Value;
                    }

                    // One VAT amount, so VatTotal equals Vat2.
                    if (!container.VatTotal.IsUserInput)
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
