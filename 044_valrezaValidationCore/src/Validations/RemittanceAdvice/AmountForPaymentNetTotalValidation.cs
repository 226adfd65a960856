/*
 * Checks that the gap between the net total and the net amount for payment equals the sum of the
 * four payment modifications, within Config.SumTolerance. PreValidationCheck requires both net
 * amounts to be present. Validate compares absolute values, so the difference can point either way
 * and the modifications can be negative. On a match the net fields and all four modifications are
 * marked safe by calculation.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
    public class AmountForPaymentNetTotalValidation : ValidationBase
    {
        public AmountForPaymentNetTotalValidation() : base()
        {
            this.Name = "AmountForPaymentNetTotalValidation";
        }

        [PreConditionDescription("[NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Only the two net amounts are required; empty modifications later count as zero.
            if (container.NetTotal.IsEmpty || container.AmountForPaymentNet.IsEmpty)
            {
                return false;
            }
            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Null results if either nullable operand is null.
            var netAfterDiscount = container.NetTotal.Value - container.AmountForPaymentNet.Value;

            // GetValueOrDefault turns each missing modification into zero before summing.
            var totalModification = container.AmountForPaymentModification1.Value.GetValueOrDefault() +
                container.AmountForPaymentModification2.Value.GetValueOrDefault() +
                container.AmountForPaymentModification3.Value.GetValueOrDefault() +
                container.AmountForPaymentModification4.Value.GetValueOrDefault();
            // Order does not matter: net 50 with 45 for payment gives 5, and 45 with 50 gives 5
            // too.
            netAfterDiscount = netAfterDiscount.HasValue ? Math.Abs(netAfterDiscount.Value) : netAfterDiscount;
            // Makes the sum positive, so modifications of -2 and -3 give 5.
            totalModification = totalModification < 0 ? totalModification * -1 : totalModification;

            // E.g. a difference of 5.00 and a modification sum of 5.00 pass; a sum of 4.00 fails
            // unless it lies within the configured tolerance.
            if (netAfterDiscount.IsSimilar(totalModification, Config.SumTolerance))
            {
                // Every field that took part is marked safe by calculation, including modification
                // fields that were empty.
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentNet.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification1.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification2.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification3.Validity = ValidityContainer.SafeByCalculation;
                container.AmountForPaymentModification4.Validity = ValidityContainer.SafeByCalculation;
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
