/*
 * Confirms a single-rate invoice where Net3 is subtracted from the net total before the VAT ratio
 * is checked, and derives Net2 and VatTotal from it. PreValidationCheck requires net total, gross,
 * Vat2, used-part tax and Net3, with Net1, Net2 and Vat1 empty. Validate runs a sum check and a
 * VAT ratio check, and only when both pass does it mark the inputs safe and write the derived
 * fields into the container.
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
    public class TotalNetTax7TaxUsedPartsExpNotIncl : ValidationBase
    {
        public TotalNetTax7TaxUsedPartsExpNotIncl()
        {
            Name = "TotalNetTax7TaxUsedPartsExpNotIncl";
        }

        [PreConditionDescription("[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Needs the single VAT amount Vat2 plus the used-part tax and Net3 terms, and needs
            // Net1, Net2 and Vat1 empty so that the one-rate reading fits.
            if (!(!container.NetTotal.IsEmpty && !container.Vat2.IsEmpty && !container.UsedPartTax.IsEmpty &&
                  !container.Gross.IsEmpty
                  && !container.Net3.IsEmpty && container.Net2.IsEmpty && container.Net1.IsEmpty &&
                  container.Vat1.IsEmpty) || !container.Net1.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
            "[NetTotal] - [Net0] + [Net0] + [Vat2] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [UsedPartTax] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription(
            "[NetTotal] [Net0] [Net0] [Vat2] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [UsedPartTax] [Net0]")]
        [CellExampleDescription(
            "[SAFE] 105 -5 +5 +7 +20 =132= (105 -5) *1.07 +20 +5; [WRONG] 100 -5 +5 +7 +20 =149= (105 -5) *1.07 +20 +5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            //ExactlyOne Vat
            //ExactlyOne Gross
            var sumNetTotal = container.NetTotal.Value - container.Net3.Value;
            //sumNetTotal > 0
            if (sumNetTotal <= 0)
            {
                return false;
            }

            var vatFactor = Config.BaseTaxRate2AsFactor;
            var sum = new List<decimal?>()
                { container.Vat2.Value, sumNetTotal, container.UsedPartTax.Value, container.Net3.Value };
            // Both must hold: the gross equals sumNetTotal + Vat2 + UsedPartTax + Net3 within
            // SumTolerance (100 + 7 + 20 + 5 = 132), and HasVatRatio relates the gross to
            // sumNetTotal at the BaseTaxRate2 factor, with Net3 and UsedPartTax as extra terms and
            // the configured rounding and product tolerance.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance) &&
                container.Gross.Value.HasVatRatio(sumNetTotal, vatFactor, new List<decimal?>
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

                // Net2 takes the taxed part outright, with no tolerance comparison, unless the
                // user entered it.
                if (!container.Net2.IsUserInput)
                {
                    container.Net2.Value = sumNetTotal;
                    container.Net2.CalculatedValue = sumNetTotal;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }

                // With only one VAT amount, VatTotal equals Vat2.
                if (!container.VatTotal.IsUserInput)
                {
                    container.VatTotal.Value = container.Vat2.Value;
                    container.VatTotal.CalculatedValue = container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty; the constructor does not set IsMandatory, and no fields are flagged here.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
