/*
 * Resolves delivery-position data for one validation input row. The rule comes from the
 * ROWMATCH_DELIVERYPOSITIONS setting, falling back to DeliveryCheckHelper's default. RowMatching
 * applies it against "DeliveryPositionData", and the same delivery factory used for delivery notes
 * builds the position object from the matched value row.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using Ninject;
using valreza.AF.Common.Logging;

namespace valreza.Validation.Core.Validations
{
    public class Recognition4DeliveryPositionDataByValidationInputRow
    {
        #region DeliveryData
        /// <summary>
        /// Returns null when the rule is blank or nothing matches. The out container is either
        /// empty (no matching ran) or the matcher's container.
        /// </summary>
        public DeliveryPositionData GetOrderPositionDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            DeliveryPositionData deliveryPositionData = null;
            var defaultDeliveryPositionRowMatch = DeliveryCheckHelper.GET_ROWMATCH_DELIVERYPOSITIONS_DEFAULT();
            var rowMatchDeliveryPositions = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_DELIVERYPOSITIONS, defaultDeliveryPositionRowMatch, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(rowMatchDeliveryPositions))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                // A result that is not an IValueRow becomes null here and counts as no match.
                var deliveryPositionValueRow = rm.GetValueRow(container, clientId, rowMatchDeliveryPositions, "DeliveryPositionData", profile, validationInputRow) as IValueRow;
                if (deliveryPositionValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var deliveryPositionDataFactory = Kernel.Instance.Get<IDeliveryDataFromValueRowFactory>();
                    // Positions use CreateDeliveryPositionDataFromValueRow on
                    // IDeliveryDataFromValueRowFactory; there is no separate position factory.
                    deliveryPositionData = deliveryPositionDataFactory.CreateDeliveryPositionDataFromValueRow(deliveryPositionValueRow);
                }
                else
                {
                    // Set in both branches so the out value always reflects the matcher once
                    // matching has run.
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return deliveryPositionData;
        }
        #endregion DeliveryData
    }
}
