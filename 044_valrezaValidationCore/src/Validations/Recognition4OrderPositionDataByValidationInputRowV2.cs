/*
 * Resolves order header data and order position data for one validation input row. Each method
 * reads its row-match rule from the profile's client or global custom setting, falling back to
 * OrderCheckHelper's default. It runs a fresh RowMatching against its own reference field
 * ("OrderNo" or "OrderPositionData") and converts a matched value row through the kernel-resolved
 * order factory. The two methods share no state and may be called in either order. The matcher's
 * container is returned through the out parameter whenever matching ran.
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
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Validation.Core.Validations
{
    public class Recognition4OrderPositionDataByValidationInputRowV2
    {
        #region OrderData
        /// <summary>
        /// Returns null when the configured rule is blank or matches no value row. In the blank
        /// case matchedValues is a new empty container, because matching never ran.
        /// </summary>
        public OrderData GetOrderDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            OrderData orderData = null;

            var defaultOrderRowMatch = OrderCheckHelper.GET_ROWMATCH_ORDER_DEFAULT();
            // A client-specific setting wins over the global one, and both win over the default,
            // which only applies when neither is configured.
            var rowMatchOrder = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_ORDERS, defaultOrderRowMatch, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(rowMatchOrder))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                // Order headers are matched against "OrderNo"; a result that is not an IValueRow
                // counts as no match.
                var orderValueRow = rm.GetValueRow(container, clientId, rowMatchOrder, "OrderNo", profile, validationInputRow) as IValueRow;
                if (orderValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var orderDataFactory = Kernel.Instance.Get<IOrderDataFromValueRowFactory>();
                    orderData = orderDataFactory.CreateOrderDataFromValueRow(orderValueRow);
                }
                else
                {
                    // Returned even on a miss, so callers can see which parts of the rule matched
                    // before it failed.
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return orderData;
        }
        #endregion OrderData

        #region OrderPositionData
        /// <summary>
        /// Same flow as the header lookup, but it uses the ROWMATCH_ORDERPOSITIONS setting and
        /// matches position-level reference data.
        /// </summary>
        public OrderPositionData GetOrderPositionDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            matchedValues = new MatchedValueContainer();
            OrderPositionData orderPositionData = null;

            var defaultOrderPositionRowMatch = OrderCheckHelper.GET_ROWMATCH_ORDERPOSITIONS_DEFAULT();
            var rowMatchOrderPositions = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_ORDERPOSITIONS, defaultOrderPositionRowMatch, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(rowMatchOrderPositions))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                // Matches against "OrderPositionData" using the values of this one input row, so
                // each line item can map to its own order position.
                var orderPositionValueRow = rm.GetValueRow(container, clientId, rowMatchOrderPositions, "OrderPositionData", profile, validationInputRow) as IValueRow;
                if (orderPositionValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var orderPositionDataFactory = Kernel.Instance.Get<IOrderDataFromValueRowFactory>();
                    // Positions come from the same order factory as headers, through
                    // CreateOrderPositionDataFromValueRow.
                    orderPositionData = orderPositionDataFactory.CreateOrderPositionDataFromValueRow(orderPositionValueRow);
                }
                else
                {
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return orderPositionData;
        }
        #endregion OrderPositionData
    }
}
