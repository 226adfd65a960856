using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    /// <summary>
    /// Checks Vat2 against the net total at base rate 2 or its alternative rate. On success it sets
    /// Net2 and, unless the value was learned, the VAT total.
    /// </summary>
    public class Vat2AndNetTotal : ValidationBase
    {
        public Vat2AndNetTotal()
        {
            Name = nameof(Vat2AndNetTotal);
            // Its only a mandatory to get some real value difference, mostly needed in trained documents.
            // If it stays mandatory, it can destroy our ocr correction logic. By stepwise validation we accept this validation to fail, which gets repaired with the last step.
        }

        [PreConditionDescription("![Gross] [NetTotal] [Vat2]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // We do not expect, that there is only one of two vat amounts given and the given net total.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || !container.UsedPartTax.IsEmpty || !container.Vat1.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net1] * [BaseTaxRate2] = [Vat2]", false)]
        [CellExampleHeadlineDescription("[Net1] [BaseTaxRate2] [Vat2]", false)]
        [CellExampleDescription("[SAFE] 100 *0.07 =7; [WRONG] ? ? ?", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // If we know the net total, we can calculate the vat and therefore check if our value is possible.
            decimal? calculatedVat2 = container.NetTotal.Value.CalcVatFromNet(Config.BaseTaxRate2);
            decimal? calculatedVat2Alternative = container.NetTotal.Value.CalcVatFromNet(Config.BaseTaxRate2Alternative);

            if (calculatedVat2.IsSimilar(container.Vat2.Value, Config.SumTolerance) || Config.BaseTaxRate2Alternative != null && calculatedVat2Alternative.IsSimilar(container.Vat2.Value, Config.SumTolerance))
            {
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                // Net2 is overwritten with the net total unconditionally. The same net then counts
                // entirely at rate 2.
                container.Net2.Value = container.NetTotal.Value;
                container.Net2.Validity = ValidityContainer.SafeByCalculation;

                // A learned VAT total is left unchanged and unconfirmed. Only recognised values
                // are replaced by Vat2.
                if (!container.VatTotal.RecognitionSource.IsLearning())
                {
                    container.VatTotal.Value = container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }
    }
}
