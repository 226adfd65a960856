using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    /// <summary>
    /// Checks Vat1 against the net total at base rate 1 or its alternative rate. On success it sets
    /// Net1 and the VAT total from that check.
    /// </summary>
    public class Vat1AndNetTotal : ValidationBase
    {
        public Vat1AndNetTotal()
        {
            Name = nameof(Vat1AndNetTotal);
            // Its only a mandatory to get some real value difference, mostly needed in trained documents.
            // If it stays mandatory, it can destroy our ocr correction logic. By stepwise validation we accept this validation to fail, which gets repaired with the last step.
        }

        [PreConditionDescription("![Gross] [NetTotal] [Vat1]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // We do not expect, that there is only one of two vat amounts given and the given net total. This could be valid, if the net2 is zero.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || !container.Vat2.IsEmpty)
            {
                return false;
            }

            // First of all we eliminate all invalid tries, which we know. We do not want, that e.g. 18.06 = 67 * 0.19 to be validated and displayed as correct whilst we only skip the advanced check.
            if (this.GrossTotalEqualNetTotal(container)) return false;

            return true;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate1] = [Vat1]", false)]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate1] [Vat1]", false)]
        [CellExampleDescription("[SAFE] 100 *0.19 =19; [WRONG] ? ? ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // If we know the net total, we can calculate the vat and therefore check if our value is possible.
            decimal? calculatedVat1 = container.NetTotal.Value.CalcVatFromNet(Config.BaseTaxRate1);
            decimal? calculatedVat1Alternative = container.NetTotal.Value.CalcVatFromNet(Config.BaseTaxRate1Alternative);

            // The alternative rate is tried only when one is configured. && binds tighter than ||,
            // so the null check guards only the second comparison.
            if (calculatedVat1.IsSimilar(container.Vat1.Value, Config.SumTolerance) || Config.BaseTaxRate1Alternative != null && calculatedVat1Alternative.IsSimilar(container.Vat1.Value, Config.SumTolerance))
            {
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                // Net1 is overwritten unconditionally with the net total, because only one rate
                // applies here.
                container.Net1.Value = container.NetTotal.Value;
                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                // The VAT total is Vat1 plus any used partial tax, which counts as 0 when empty.
                // For example, Vat1 19 and a partial tax of 5 give 24.
                decimal? vatTotalValue = container.Vat1.Value + container.UsedPartTax.ValueNotNullOrDefault;
                // A VAT total that came from recognition is overwritten. A learned value is only
                // confirmed if it lies within ProductTolerance, so trained data is never replaced.
                if (!container.VatTotal.RecognitionSource.IsLearning())
                {
                    container.VatTotal.Value = vatTotalValue;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(vatTotalValue, Config.ProductTolerance, ValidityContainer.SafeByCalculation))
                    {
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
