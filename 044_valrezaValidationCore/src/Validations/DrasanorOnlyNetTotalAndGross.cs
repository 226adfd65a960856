/*
 * Handles documents with a gross total and only the first net amount: when both came from learning
 * and match, they are marked safe by calculation and the VAT total is set to zero.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class DrasanorOnlyNetTotalAndGross : ValidationBase
    {
        public DrasanorOnlyNetTotalAndGross()
        {
            Name = nameof(DrasanorOnlyNetTotalAndGross);
        }

        /// <summary>
        /// True only when gross total and Net1 are filled while Net2 and Net3 are empty.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.GrossTotal.IsEmpty && !container.Net1.IsEmpty && container.Net2.IsEmpty && container.Net3.IsEmpty)
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Both amounts must come from learning; otherwise nothing is changed and false is
            // returned.
            if (container.Net1.RecognitionSource.IsLearning() && container.GrossTotal.RecognitionSource.IsLearning())
            {
                if (container.Net1.Value.IsSimilar(container.GrossTotal.Value, Config.SumTolerance))
                {
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;

                    // Net equal to gross leaves no tax, so VAT is zeroed and marked safe.
                    container.VatTotal.Value = 0;
                    container.VatTotal.CalculatedValue = 0;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty override: no field is marked failed here.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
