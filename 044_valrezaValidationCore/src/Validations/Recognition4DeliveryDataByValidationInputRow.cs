/*
 * Resolves delivery-note data for one validation input row, following the same path as the article
 * lookup. The profile setting, or the default from DeliveryCheckHelper, gives the row-match rule.
 * RowMatching matches it against "DeliveryNoteNumber", and a found value row is converted by the
 * kernel-resolved delivery factory.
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
    public class Recognition4DeliveryDataByValidationInputRow
    {
        #region DeliveryData
        public DeliveryNoteData GetDeliveryDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            DeliveryNoteData deliveryData = null;

            // The default is passed into the settings lookup rather than used directly, so a
            // client or global setting overrides it.
            var defaultDeliveryRowMatch = DeliveryCheckHelper.GET_ROWMATCH_DELIVERY_DEFAULT();
            var rowMatchDelivery = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_DELIVERIES, defaultDeliveryRowMatch, container.ExternalClientNumber.Value);
            // A blank rule, from configuration or default, means no matching: the result is null
            // and matchedValues stays an empty container.
            if (!string.IsNullOrWhiteSpace(rowMatchDelivery))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                var delValueRow = rm.GetValueRow(container, clientId, rowMatchDelivery, "DeliveryNoteNumber", profile, validationInputRow) as IValueRow;
                if (delValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var deliveryDataFactory = Kernel.Instance.Get<IDeliveryDataFromValueRowFactory>();
                    deliveryData = deliveryDataFactory.CreateDeliveryDataFromValueRow(delValueRow);
                }
                else
                {
                    // Even without a row, the matcher's container is returned so the caller sees
                    // what the rule matched along the way.
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return deliveryData;
        }

        #endregion DeliveryData
    }
}
