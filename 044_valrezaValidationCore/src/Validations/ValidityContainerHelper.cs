/*
 * Returns the first validity that is not safe, in argument order, or null when every argument is
 * safe or none are given.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public static class ValidityContainerHelper
    {
        public static CaptureThis.Common.Recognition.ValidityContainer GetWorstNonSafeValidity(params CaptureThis.Common.Recognition.ValidityContainer[] validity)
        {
            // No ranking is applied: "worst" here means earliest non-safe argument, so callers
            // decide priority by argument order.
            CaptureThis.Common.Recognition.ValidityContainer result = validity.FirstOrDefault(x => !x.IsSafe());

            return result;
        }
    }
}
