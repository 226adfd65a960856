/*
 * Fills an empty VAT total with the sum of whichever of Vat1, Vat2 and the used-part tax are
 * present. The total gets the worst validity state among the summed parts, recorded as coming from
 * calculation. Missing parts are skipped rather than counted as zero. The rule runs only while the
 * total is still empty and at least one part exists.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts
{
    using System.Collections.Generic;
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Validation;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation;
    using valreza.Validation.Core.Input;

    public class SumUpVatValues : ValidationBase
    {
        public SumUpVatValues()
        {
            this.Name = "SumUpVatValues";
        }

        [PreConditionDescription("![VatTotal] [Vat1] [Vat2]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.VatTotal.IsEmpty)
                return false;

            // Passes when the total is empty and any one of the three parts is present.
            return !(container.Vat1.IsEmpty && container.Vat2.IsEmpty) ||
                   !container.UsedPartTax.IsEmpty;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // Returns false for every input, so this rule never signals an abort.
            return false;
        }

        [ValidationDescription("[Vat1] + [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[Vat1] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 10 +20 =30; [WRONG] 100 +20 =30")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Starts as null so the first present part becomes the sum instead of being added to
            // zero; e.g. Vat1 10 and Vat2 20 give 30.
            decimal? vat = null;
            var vatValidityStates = new List<ValidityState>();

            if (!container.Vat1.IsEmpty)
            {
                vat = container.Vat1.Value;
                vatValidityStates.Add(container.Vat1.Validity.State);
            }

            if (!container.Vat2.IsEmpty)
            {
                vat = vat == null ? container.Vat2.Value : vat + container.Vat2.Value;
                vatValidityStates.Add(container.Vat2.Validity.State);
            }

            if (!container.UsedPartTax.IsEmpty)
            {
                vat = vat == null ? container.UsedPartTax.Value : vat + container.UsedPartTax.Value;
                vatValidityStates.Add(container.UsedPartTax.Validity.State);
            }

            if (vat != null)
            {
                // A value coming from learning is kept as the visible value, while the calculated
                // value is stored either way.
                if (!container.VatTotal.RecognitionSource.IsLearning())
                {
                    container.VatTotal.Value = vat;
                }
                container.VatTotal.CalculatedValue = vat;

                // The state comes from the states of the summed parts, so the total follows its
                // parts instead of counting as confirmed by the addition itself.
                var worstValidityState = ValidityStateCollector.GetWorstValidityState(vatValidityStates);
                container.VatTotal.Validity = new ValidityContainer(worstValidityState, ValiditySource.Calculation);
                container.VatTotal.CalculatedValidatedState = new ValidityContainer(worstValidityState, ValiditySource.Calculation);
                return true;
            }
            // Reached only when no part contributed a value.
            return false;
        }
    }
}
