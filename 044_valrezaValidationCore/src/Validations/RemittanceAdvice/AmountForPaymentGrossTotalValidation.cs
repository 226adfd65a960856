/*
 * Checks that the gap between the gross total and the gross amount for payment equals the sum of
 * the four payment modifications, within Config.SumTolerance. PreValidationCheck requires both
 * totals to be present. Validate compares magnitudes only, so neither the direction of the
 * difference nor the sign of the modifications matters. On a match every field involved is marked
 * safe by calculation.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
    public class AmountForPaymentGrossTotalValidation : ValidationBase
    {
        public AmountForPaymentGrossTotalValidation() : base()
        {
            this.Name = "AmountForPaymentGrossTotalValidation";
        }

        [PreConditionDescription("[GrossTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Both operands of the subtraction must be present; the modification fields are
            // optional and are not checked here.
            if (container.GrossTotal.IsEmpty || container.AmountForPaymentGross.IsEmpty)
            {
                return false;
            }
            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // The operands are nullable, so the difference is null if either Value is null.
            var grossAfterDiscount = container.GrossTotal.Value - container.AmountForPaymentGross.Value;

            // Missing modifications count as zero through GetValueOrDefault; e.g. 5.00 and 3.00
            // with two empty fields sum to 8.00.
            var totalModification = container.AmountForPaymentModification1.Value.GetValueOrDefault() +
                container.AmountForPaymentModification2.Value.GetValueOrDefault() +
                container.AmountForPaymentModification3.Value.GetValueOrDefault() +
                container.AmountForPaymentModification4.Value.GetValueOrDefault();
            // A gross total of 100 with 92 for payment gives 8, and so does 92 with 100.
            grossAfterDiscount = grossAfterDiscount.HasValue ? Math.Abs(grossAfterDiscount.Value) : grossAfterDiscount;
            // A negative sum is flipped to positive, so -8 also matches a difference of 8.
            totalModification = totalModification < 0 ? totalModification * -1 : totalModification;

            // E.g. gross 100.00, payment 92.00 and modifications -5.00 and -3.00 give 8.00 against
            // 8.00, which passes.
            if (grossAfterDiscount.IsSimilar(totalModification, Config.SumTolerance))
            {
                // All six fields are marked safe by calculation, including modifications that were
                // empty.
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentGross.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification1.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification2.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification3.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification4.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            else
            {
                // On a mismatch no validity is changed.
                return false;
            }
        }
    }
}
