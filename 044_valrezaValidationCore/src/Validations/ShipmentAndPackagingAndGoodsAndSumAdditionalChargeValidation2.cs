/*
 * Confirms the net total as the sum of the combined packaging-and-delivery amount, cost of goods
 * and additional charges, taking each as its value or else its calculated value. On a match within
 * Config.SumTolerance, the three amounts are committed with SetValue and marked safe along with
 * the net total. It returns true on a match and false otherwise. The combined amount is never
 * split into separate packaging and delivery values here.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations

{
    public class ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation2 : ValidationBase
    {
        public ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation2()
        {
            Name = "ShipmentAndPackagingAndGoodsAndSumAdditionalChargeValidation2";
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
                container.PackagingAndDeliveryNet.ValueOrCalculatedValue,
                container.CostOfGoodsNet.ValueOrCalculatedValue,
                container.SumAdditionalCharge.ValueOrCalculatedValue,
            };

            // For example, packaging-and-delivery 15, goods 100 and charge 5 give 120, which
            // matches a net total of 120.
            var sum = list.GetSum();
            if (container.NetTotal.Value.IsSimilar(sum, Config.SumTolerance))
            {
                // Wenn wir hier sind, haben wir fehlende Werte gefunden, und diese mit Hilfe der Netto-Summe ermittelt.
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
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

        /// <summary>
        /// Left empty, so no field is flagged when the mandatory check fails.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(Learning.Domain.Validation.ValidationInputContainer output)
        {
        }
    }
}
