/*
 * Confirms an invoice made only of Net3 when Gross, NetTotal and Net3 all carry the same amount
 * and both taxed pairs are null or default. On a match it marks the three amounts
 * SafeByCalculation and clears any recognised Vat1, Net1, Vat2 and Net2, leaving user-entered
 * values untouched. Unlike Net0Brut, it needs NetTotal to be present, applies no no-decimal-place
 * adjustment and never aborts on small amounts.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class NetTotalNet0Brut : ValidationBase
    {
        public NetTotalNet0Brut()
        {
            Name = "NetTotalNet0Brut";
        }

        [PreConditionDescription("[Gross] [NetTotal] ![Net1] ![Vat1] ![Net2] ![Vat2] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The four pair fields must be null or default rather than empty, in line with the
            // SAFE example that shows 0 in each of them.
            return !container.Net3.IsEmpty && !container.Gross.IsEmpty && !container.NetTotal.IsEmpty &&
                ((container.Vat1.IsNullOrDefault && container.Vat2.IsNullOrDefault && container.Net2.IsNullOrDefault && container.Net1.IsNullOrDefault));
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // Never aborts, so amounts below one are still checked by this rule.
            return false;
        }

        [ValidationDescription("[Net0] = [Gross] [THEN] [Net0] = [NetTotal] [AND] [Vat1] = [Net1] = [Vat2] = [Net2] = [null]")]
        [CellExampleHeadlineDescription("[Net0] [Gross] [Net0] [NetTotal] [Vat1] [Net1] [Vat2] [Net2]")]
        [CellExampleDescription("[SAFE] 100 =100 100 =100 0 0 0 0; [WRONG] 100 =150 100 =0 ? ? ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var gross = container.Gross.Value;
            // Both comparisons are exact. Gross, Net3 and NetTotal of 100 pass, while NetTotal 0
            // fails as in the WRONG example.
            if (gross == container.Net3.Value && container.NetTotal.Value == container.Net3.Value)
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // Recognised pair values are set to null and confirmed; user input stays as it is.
                if (!container.Vat1.IsUserInput)
                {
                    container.Vat1.Value = null;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }
                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = null;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Vat2.IsUserInput)
                {
                    container.Vat2.Value = null;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }
                if (!container.Net2.IsUserInput)
                {
                    container.Net2.Value = null;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }
            // No field changes when any of the three amounts differs.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
