/*
 * Computes a missing cost of goods from the net total by taking off packaging and delivery and
 * additional charges and adding back discounts. It runs only when the net total is present and
 * cost of goods is empty.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations
{
    public class NetTotalAndAmountOfGoodsValidation : AmountValidationBase
    {
        public NetTotalAndAmountOfGoodsValidation()
        {
            Name = "NetTotalAndAmountOfGoodsValidation";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            var result = !container.NetTotal.IsEmpty && container.CostOfGoodsNet.IsEmpty;
            return result;
        }

        protected override bool Validate(Learning.Domain.Validation.ValidationInputContainer container)
        {
            decimal? diff = container.NetTotal.Value;
            // The combined packaging-and-delivery amount is preferred, so the separate amounts are
            // only used without it and are never subtracted twice.
            if (!container.PackagingAndDeliveryNet.IsEmpty)
                diff = diff - container.PackagingAndDeliveryNet.ValueOrCalculatedValue;
            else
            {
                if (!container.DeliveryNet.IsEmpty)
                    diff = diff - container.DeliveryNet.ValueOrCalculatedValue;
                if (!container.PackagingNet.IsEmpty)
                    diff = diff - container.PackagingNet.ValueOrCalculatedValue;
            }

            // For example, net 120, packaging-and-delivery 10, charge 5 and discount 15 give 120 -
            // 10 - 5 + 15 = 120.
            if (!container.SumAdditionalCharge.IsEmpty)
                diff = diff - container.SumAdditionalCharge.ValueOrCalculatedValue;

            // Add discounts
            if (!container.SumDiscount.IsEmpty)
                diff = diff + container.SumDiscount.ValueOrCalculatedValue;

            // The lifted decimal? operators make diff null if the net total or any subtracted or
            // added amount used is null, and then nothing is written.
            if (diff != null)
            {
                container.CostOfGoodsNet.Value = diff;
                container.CostOfGoodsNet.Validity = ValidityContainer.SafeByCalculation;
            }

            // Returns false even after writing a value.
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
