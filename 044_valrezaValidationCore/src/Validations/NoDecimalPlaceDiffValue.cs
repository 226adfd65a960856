/*
 * Rejects a no-decimal-place rounding difference whose magnitude exceeds 1 and marks NetTotal as
 * wrong by calculation. Smaller differences pass without any field being marked.
 */
namespace valreza.Validation.Core.Validations
{
    using System;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    public class NoDecimalPlaceDiffValue : ValidationBase
    {
        public NoDecimalPlaceDiffValue()
        {
            this.Name = "NoDecimalPlaceDiffValue";
            this.IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            return !container.NoDecimalPlaceDiffValue.IsEmpty;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // A value of exactly 1 or -1 still passes, while -1.5 fails. A non-empty field whose
            // Value is null also passes.
            if (container.NoDecimalPlaceDiffValue.Value.HasValue && Math.Abs(container.NoDecimalPlaceDiffValue.Value.Value) > 1)
            {
                container.NetTotal.Validity = ValidityContainer.WrongByCalculation;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags only the difference field.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
