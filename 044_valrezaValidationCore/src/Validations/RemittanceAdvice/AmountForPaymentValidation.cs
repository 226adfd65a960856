/*
 * Checks that the difference between the remittance advice's gross total before cash discount and
 * its gross total after cash discount matches the stated cash discount, within
 * Config.SumTolerance. When they agree, all three fields are marked safe by calculation.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
    public class AmountForPaymentValidation : ValidationBase
    {
        public AmountForPaymentValidation() : base()
        {
            this.Name = "AmountForPaymentValidation";
        }

        [PreConditionDescription("[TotalAvisGrossBeforeCashDiscount]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Only the two totals are required; the cash-discount field is compared as it stands.
            if (container.TotalAvisGrossBeforeCashDiscount.IsEmpty || container.TotalAvisGrossAfterCashDiscount.IsEmpty)
            {
                return false;
            }
            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var totalDifference = container.TotalAvisGrossBeforeCashDiscount.Value - container.TotalAvisGrossAfterCashDiscount.Value;
            // Taking the absolute value makes the order irrelevant; e.g. 1000 before and 980 after
            // gives 20.
            totalDifference = totalDifference.HasValue ? Math.Abs(totalDifference.Value) : totalDifference;

            // Only the difference was made absolute; the stated discount is used with the sign it
            // has.
            if (totalDifference.IsSimilar(container.TotalAvisPositionCashDiscount.Value, Config.SumTolerance))
            {
                // Marks all three amounts safe by calculation.
                container.TotalAvisGrossBeforeCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                container.TotalAvisGrossAfterCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                container.TotalAvisPositionCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            else
            {
                // A mismatch leaves all validities unchanged.
                return false;
            }
        }
    }
}
