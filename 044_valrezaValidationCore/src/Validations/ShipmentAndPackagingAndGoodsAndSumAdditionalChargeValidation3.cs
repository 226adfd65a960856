/*
 * Derives a missing net total from the packaging-and-delivery, goods and additional-charge
 * amounts. It runs only while NetTotal is empty. Each part contributes its value or, failing that,
 * its calculated value. When the sum is usable, the three parts get that chosen value written back
 * as their real value and are marked safe.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation3 : ValidationBase
    {
        public ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation3()
        {
            Name = "ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation3";
            IsMandatory = true;
        }


        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // A recognised NetTotal always skips this validation, so it only ever fills in a
            // missing total and never rechecks one.
            if (!container.NetTotal.IsEmpty)
            {
                return false;
            }

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {

            var charges = new List<decimal?>
            {
                container.PackagingAndDeliveryNet.ValueOrCalculatedValue,
                container.CostOfGoodsNet.ValueOrCalculatedValue,
                container.SumAdditionalCharge.ValueOrCalculatedValue,
            };

            var erg = charges.GetSum();

            // A null or zero sum means no charges were found, and nothing is changed.
            if (erg != null && erg != 0)
            {
                // NetTotal is only set when a gross total or a net row exists to support it.
                // Without one, the charges are still marked below.
                if (container.GrossTotal.HasValue || container.Net1.HasValue || container.Net2.HasValue)
                {
                    // Check if the gross matches with the calculated values
                    if (erg > container.GrossTotal.Value)
                    {
                        return false;
                    }

                    container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(erg, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                }
                // SetValue promotes the value-or-calculated amount into Value, so calculated
                // charges become regular values after success.
                container.PackagingAndDeliveryNet.SetValue(container.PackagingAndDeliveryNet.ValueOrCalculatedValue);
                container.PackagingAndDeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                container.CostOfGoodsNet.SetValue(container.CostOfGoodsNet.ValueOrCalculatedValue);
                container.CostOfGoodsNet.Validity = ValidityContainer.SafeByCalculation;
                container.SumAdditionalCharge.SetValue(container.SumAdditionalCharge.ValueOrCalculatedValue);
                container.SumAdditionalCharge.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            return false;
        }

    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
