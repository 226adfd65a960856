/*
 * Checks that separate packaging and delivery amounts add up to the combined
 * packaging-and-delivery field. Each part contributes its value or calculated value. If the
 * combined field is empty and either part comes from training or validation, the sum becomes the
 * combined field's calculated value. Otherwise the combined value must match the sum within
 * Config.SumTolerance.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class ShipmentAndPackagingSplittedValidation : ValidationBase
    {
        public ShipmentAndPackagingSplittedValidation()
        {
            Name = "ShipmentAndPackagingSplittedValidation";
            IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // One part is enough, so a lone delivery amount can still produce a combined total.
            if (!container.PackagingNet.IsEmpty || !container.DeliveryNet.IsEmpty)
            {
                return true;
            }

            return false;
        }
        protected override bool Validate(ValidationInputContainer container)
        {
            var list = new List<decimal?>
            {
                container.PackagingNet.ValueOrCalculatedValue,
                container.DeliveryNet.ValueOrCalculatedValue,
            };

            var sum = list.GetSum();

            // Only sources from training or validation may create the combined total. A part from
            // any other source needs an existing combined value to compare against.
            if (container.PackagingAndDeliveryNet.IsEmpty
                && (container.PackagingNet.RecognitionSource.IsTraining()
                    || container.DeliveryNet.RecognitionSource.IsTraining()
                    || container.PackagingNet.RecognitionSource.IsValidation()
                    || container.DeliveryNet.RecognitionSource.IsValidation()))
            {
                container.PackagingAndDeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                // The sum goes into CalculatedValue, not Value. The recognised value stays empty,
                // and later steps can still read the total through ValueOrCalculatedValue.
                container.PackagingAndDeliveryNet.CalculatedValue = sum;

                container.DeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                container.PackagingNet.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            // For example, packaging 4.50 plus delivery 5.50 matches a combined 10.00.
            if (container.PackagingAndDeliveryNet.Value.IsSimilar(sum, Config.SumTolerance))
            {
                container.DeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                container.PackagingAndDeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                container.PackagingNet.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
