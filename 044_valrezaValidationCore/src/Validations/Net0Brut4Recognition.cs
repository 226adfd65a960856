/*
 * Confirms a no-tax invoice from recognized amounts. When Gross equals Net3, and NetTotal and all
 * four rate fields are still empty, it marks Gross and Net3 safe, clears Vat1, Net1, Vat2 and Net2
 * to null and copies Net3 into NetTotal. PreValidationCheck gates the rule on that field layout.
 * Validate then also requires the field source to be OCR or form training. Fields flagged as user
 * input are left untouched.
 */
namespace valreza.Validation.Core.Validations
{
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class Net0Brut4Recognition : ValidationBase
    {
        public Net0Brut4Recognition()
        {
            this.Name = "Net0Brut4Recognition";
            this.IsMandatory = true;
        }

        [PreConditionDescription("[Gross] ![NetTotal] ![Net1] ![Vat1] ![Net2] ![Vat2] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net3 and Gross must hold values while NetTotal and all four rate fields are empty,
            // so any recognized rate amount keeps this rule from running.
            return !container.Net3.IsEmpty
                && !container.Gross.IsEmpty
                && container.NetTotal.IsEmpty
                && container.Vat1.IsEmpty
                && container.Vat2.IsEmpty
                && container.Net2.IsEmpty
                && container.Net1.IsEmpty;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // This override never asks for an abort.
            return false;
        }

        [ValidationDescription("[Net0] = [Gross] [THEN] [Net0] = [NetTotal] [AND] [Vat1] = [Net1] = [Vat2] = [Net2] = [Leer]")]
        [CellExampleHeadlineDescription("[Net0] [Gross] [Net0] [NetTotal] [Vat1] [Net1] [Vat2] [Net2]")]
        [CellExampleDescription("[SAFE] 100 =100 100 =100 0 0 0 0; [WRONG] 100 =150 100 =0 ? ? ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Any other field source makes the rule fail without touching a field.
            if (container.FieldSource != RecognitionSource.Ocr && container.FieldSource != RecognitionSource.FormTraining)
            {
                return false;
            }
            // Nullable equality: Gross 100 and Net3 100 pass, while Gross 150 against Net3 100
            // fails and leaves every field as it was.
            if (container.Gross.Value.Equals(container.Net3.Value))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;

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

                if (!container.NetTotal.IsUserInput)
                {
                    // NetTotal takes the Net3 amount, so with Net3 at 100 NetTotal becomes 100.
                    container.NetTotal.Value = container.Net3.Value;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks no field when the mandatory rule fails.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
