/*
 * Base for validations that never abort on small totals: its abort check always returns false, so
 * Validate runs whenever the pre-check passes.
 */
using valreza.AF.Common.Logging;

namespace valreza.Validation.Core
{
    public abstract class NonAmountValidationBase : ValidationBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NonAmountValidationBase));

        public override bool ValidationAbortCriteriaMet(Learning.Domain.Validation.ValidationInputContainer container)
        {
            return false;
        }
    }
}
