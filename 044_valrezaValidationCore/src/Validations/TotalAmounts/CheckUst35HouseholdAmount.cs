/*
 * Checks that a household service amount lies strictly between zero and the gross total, marking
 * both its validity and its calculated state safe or wrong by calculation; an absent amount passes
 * without being marked.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts
{
    public class CheckUst35HouseholdAmount : ValidationBase
    {
        public CheckUst35HouseholdAmount()
        {
            this.Name = "HouseholdServiceAmountCheck";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without a gross total there is no upper bound, so the rule does not run.
            if (container.GrossTotal.IsEmpty)
                return false;
            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            if (container.HouseholdServiceAmount.IsEmpty)
                return true;
            // Both bounds are strict: with a gross of 500, an amount of 120 passes, while 0, a
            // negative amount or exactly 500 fails.
            if (0M < container.HouseholdServiceAmount.Value && container.HouseholdServiceAmount.Value < container.GrossTotal.Value)
            {
                container.HouseholdServiceAmount.Validity = ValidityContainer.SafeByCalculation;
                container.HouseholdServiceAmount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                return true;
            }
            container.HouseholdServiceAmount.Validity = ValidityContainer.WrongByCalculation;
            container.HouseholdServiceAmount.CalculatedValidatedState = ValidityContainer.WrongByCalculation;
            return false;
        }
    }
}
