using valreza.CaptureThis.Common.Recognition;

namespace valreza.CompletionV2.WinForm.Base.Validations
{
    /// <summary>
    /// Result of a completion control's <c>ValidateContent</c>: which field (context), whether it
    /// must be safe, its validity and message.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(string context, bool mustBeSafe)
        {
            Context = context;
            MustBeSafe = mustBeSafe;
        }

        public ValidationResult(string context, bool mustBeSafe, ValidityContainer validity, string message)
            : this(context, mustBeSafe)
        {
            Validity = validity;
            Message = message;
        }

        public string Context { get; set; }

        public bool MustBeSafe { get; set; }

        public ValidityContainer Validity { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// A field that must be safe can be committed only with a safe validity.
        /// </summary>
        public bool CanCommit
        {
            get { return !MustBeSafe || (Validity != null && Validity.IsSafe()); }
        }
    }
}
