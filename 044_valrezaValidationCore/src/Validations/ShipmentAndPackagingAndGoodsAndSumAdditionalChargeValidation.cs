/*
 * Confirms the net total as the sum of packaging, delivery, cost of goods and additional charges,
 * taking each as its value or else its calculated value. On a match, each summed field's amount is
 * committed with SetValue and all are marked safe. An empty combined packaging-and-delivery field
 * is filled from the two parts. Returns true on a match and false otherwise.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    public class ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation : ValidationBase
    {
        public ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation()
        {
            Name = "ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation";
            IsMandatory = true;
        }

        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            return !container.NetTotal.IsEmpty;
        }

        protected override bool Validate(Learning.Domain.Validation.ValidationInputContainer container)
        {
            var list = new List<decimal?>()
            {
                container.PackagingNet.ValueOrCalculatedValue,
                container.DeliveryNet.ValueOrCalculatedValue,
                container.CostOfGoodsNet.ValueOrCalculatedValue,
                container.SumAdditionalCharge.ValueOrCalculatedValue,
            };

            // For example, packaging 5, delivery 10, goods 100 and charge 5 give 120, which is
            // accepted for a net total of 120 within Config.SumTolerance.
            var sum = list.GetSum();
            if (container.NetTotal.Value.IsSimilar(sum, Config.SumTolerance))
            {
                // Wenn wir hier sind, haben wir fehlende Werte gefunden, und diese mit Hilfe der Netto-Summe ermittelt.
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.PackagingNet.SetValue(container.PackagingNet.ValueOrCalculatedValue);
                container.PackagingNet.Validity = ValidityContainer.SafeByCalculation;
                container.DeliveryNet.SetValue(container.DeliveryNet.ValueOrCalculatedValue);
                container.DeliveryNet.Validity = ValidityContainer.SafeByCalculation;

                // This runs after packaging and delivery were committed above. A combined value
                // already present is kept as it is and not checked against the parts.
                if (container.PackagingAndDeliveryNet.IsEmpty)
                {
                    var packagingAndDeliveryNetSum = new List<decimal?>()
                    {
                        container.PackagingNet.ValueOrCalculatedValue,
                        container.DeliveryNet.ValueOrCalculatedValue,
                    };

                    // In the example above this gives 5 + 10 = 15.
                    container.PackagingAndDeliveryNet.Value = packagingAndDeliveryNetSum.GetSum();
                    container.PackagingAndDeliveryNet.Validity = ValidityContainer.SafeByCalculation;
                }

                container.CostOfGoodsNet.SetValue(container.CostOfGoodsNet.ValueOrCalculatedValue);
                container.CostOfGoodsNet.Validity = ValidityContainer.SafeByCalculation;

                container.SumAdditionalCharge.SetValue(container.SumAdditionalCharge.ValueOrCalculatedValue);
                container.SumAdditionalCharge.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Left empty, so no field is flagged when the mandatory check fails.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(Learning.Domain.Validation.ValidationInputContainer output)
        {
        }
    }
}
