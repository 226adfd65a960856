using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.InvoiceData
{
    internal class FormalCheckValidation : NonAmountValidationBase
    {
        public FormalCheckValidation()
        {
        }

        /// <summary>
        /// Runs even when header fields are missing, so it never gets skipped.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Always return true because:
            // Formal Check is based on all header values
            // and not all header values are filled all the time.
            return true;
        }

        /// <summary>
        /// Lets code outside the validation pipeline run the check directly; the result of Validate
        /// is thrown away.
        /// </summary>
        public void ValidateFromCompletion(ValidationInputContainer container)
        {
            Validate(container);
        }

        /// <summary>
        /// Always reports failure.
        /// </summary>
        protected override bool Validate(ValidationInputContainer container)
        {
            return false;
        }
    }
}
