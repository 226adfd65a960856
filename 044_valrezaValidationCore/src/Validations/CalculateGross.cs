/*
 * Fills the gross total as VAT total plus net total. It does this only when the Gross field is
 * empty and both totals were themselves produced by calculation.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class CalculateGross : ValidationBase
    {
        public CalculateGross()
        {
            Name = "CalculateGross";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            //if gross is already filled then skip
            if (!container.Gross.IsEmpty && !container.Gross.IsNullOrDefault)
            {
                // A filled Gross field means there is nothing to compute.
                return false;
            }

            return true;
        }

        //cannot add new fields during the validations, only setting values in existing Fields!!!!!!
        protected override bool Validate(ValidationInputContainer container)
        {
            // Recognized totals are not combined; both inputs must carry SafeByCalculation
            // validity.
            if (container.VatTotal.Validity == ValidityContainer.SafeByCalculation && container.NetTotal.Validity == ValidityContainer.SafeByCalculation)
            {
                // Example: VatTotal 19 plus NetTotal 100 gives GrossTotal 119.
                container.GrossTotal.Value = container.VatTotal.ValueNotNullOrDefault + container.NetTotal.ValueNotNullOrDefault;
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            return false;
        }
    }
}
