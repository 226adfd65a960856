/*
 * Confirms a no-tax invoice in which Gross, Net3 and NetTotal are all recognized and agree. Unlike
 * Net0Brut4Recognition, it tolerates filled rate fields as long as none of them came from
 * learning. On success it sets Vat1, Net1, Vat2, Net2 and VatTotal to zero in both Value and
 * CalculatedValue, skipping user-entered fields. It accepts OCR, form-training and XML-training
 * sources. Its constructor does not set IsMandatory.
 */
namespace valreza.Validation.Core.Validations
{
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class NetTotalNet0Brut4Recognition : ValidationBase
    {
        public NetTotalNet0Brut4Recognition()
        {
            this.Name = "NetTotalNet0Brut4Recognition";
        }

        [PreConditionDescription("[Gross] [NetTotal] ![Net1] ![Vat1] ![Net2] ![Vat2] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Because && binds tighter than ||, each rate field is tested as a pair: it blocks the
            // rule only if it is non-empty and its RecognitionSource reports learning. A rate
            // field filled by OCR, for instance, does not block.
            return !container.Net3.IsEmpty
                && !container.Gross.IsEmpty
                && !container.NetTotal.IsEmpty
                && !(container.Vat1.RecognitionSource.IsLearning() && !container.Vat1.IsEmpty || container.Vat2.RecognitionSource.IsLearning() && !container.Vat2.IsEmpty || container.Net2.RecognitionSource.IsLearning() && !container.Net2.IsEmpty || container.Net1.RecognitionSource.IsLearning() && !container.Net1.IsEmpty);
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // Never requests an abort.
            return false;
        }

        [ValidationDescription("[Net0] = [Gross] [THEN] [Net0] = [NetTotal] [AND] [Vat1] = [Net1] = [Vat2] = [Net2] = [null]")]
        [CellExampleHeadlineDescription("[Net0] [Gross] [Net0] [NetTotal] [Vat1] [Net1] [Vat2] [Net2]")]
        [CellExampleDescription("[SAFE] 100 =100 100 =100 0 0 0 0; [WRONG] 100 =150 100 =0 ? ? ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // XmlTraining is accepted here in addition to OCR and form training.
            if (container.FieldSource != RecognitionSource.Ocr && container.FieldSource != RecognitionSource.FormTraining && container.FieldSource != RecognitionSource.XmlTraining)
            {
                return false;
            }
            // All three amounts must agree. Gross 100, Net3 100 and NetTotal 100 pass; a NetTotal
            // of 150 fails and nothing is changed.
            if (container.Gross.Value.Equals(container.Net3.Value) && container.Gross.Value == container.NetTotal.Value)
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                if (!container.Vat1.IsUserInput)
                {
                    // Zero rather than null, and CalculatedValue is set alongside Value so both
                    // read 0.
                    container.Vat1.Value = 0;
                    container.Vat1.CalculatedValue = 0;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = 0;
                    container.Net1.CalculatedValue = 0;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Vat2.IsUserInput)
                {
                    container.Vat2.Value = 0;
                    container.Vat2.CalculatedValue = 0;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Net2.IsUserInput)
                {
                    container.Net2.Value = 0;
                    container.Net2.CalculatedValue = 0;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }

                // VatTotal is zeroed as well, which Net0Brut4Recognition does not touch.
                if (!container.VatTotal.IsUserInput)
                {
                    container.VatTotal.Value = 0;
                    container.VatTotal.CalculatedValue = 0;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks no field on mandatory failure.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
