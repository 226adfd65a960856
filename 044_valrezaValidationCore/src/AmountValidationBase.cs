/*
 * Base for validations that give up when a read net or gross total is a small nonzero amount. Its
 * abort check repeats the one in ValidationBase: a total whose magnitude is below one but not zero
 * triggers the abort, unless either total came from learning.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;

namespace valreza.Validation.Core
{
    public abstract class AmountValidationBase : ValidationBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AmountValidationBase));

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // For example, NetTotal 0.50 or -0.99 meets this condition, while 0 and -1.00 do not,
            // because Math.Abs(-1.00) is not below one.
            if ((container.NetTotal.Value.HasValue && container.NetTotal.Value.Value != decimal.Zero && Math.Abs(container.NetTotal.Value.Value) < decimal.One) ||
                (container.GrossTotal.Value.HasValue && container.GrossTotal.Value.Value != decimal.Zero && Math.Abs(container.GrossTotal.Value.Value) < decimal.One))
            {
                if (container.NetTotal.RecognitionSource.IsLearning() || container.GrossTotal.RecognitionSource.IsLearning())
                {
                    return false;
                }

                if (_log.IsWarnEnabled)
                {
                    _log.WarnFormat("Net or Gross Amount is less than 1");
                }

                return true;
            }

            return false;
        }
    }
}
