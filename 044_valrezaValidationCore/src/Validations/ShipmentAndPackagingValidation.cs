/*
 * Checks that the net total equals goods plus packaging and delivery minus any discount.
 * PreValidationCheck needs goods or packaging to be present. NetTotal itself may be empty, in
 * which case the similarity check decides. On success, all four amounts are marked safe.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class ShipmentAndPackagingValidation : ValidationBase
    {
        public ShipmentAndPackagingValidation()
        {
            Name = "ShipmentAndPackagingValidation";
            IsMandatory = true;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.CostOfGoodsNet.IsEmpty || !container.PackagingAndDeliveryNet.IsEmpty)
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Only the recognised Value is read here, not CalculatedValue.
            var discount = container.SumDiscount.Value;

            if (discount != null)
            {
                // The discount should reduce the overall net amount
                discount *= -1;
            }

            // For example, goods 100, packaging 10 and discount 5 give 100 + 10 − 5 = 105, which
            // is compared to NetTotal.
            var list = new List<decimal?>
            {
                container.CostOfGoodsNet.Value,
                container.PackagingAndDeliveryNet.Value,
                discount,
            };

            var sum = list.GetSum();


            if (container.NetTotal.Value.IsSimilar(sum, Config.SumTolerance))
            {
                container.CostOfGoodsNet.Validity = ValidityContainer.SafeByCalculation;
                container.PackagingAndDeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                // SumDiscount is marked even when it was empty and added nothing to the sum.
                container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
