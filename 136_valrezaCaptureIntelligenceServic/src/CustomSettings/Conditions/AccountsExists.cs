/*
 * Condition that checks whether every amount to be booked has a posting account. It sets its
 * message prefix and then delegates the whole check to the inherited Check method.
 */
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    ///  Check: does each amount which would be booked has an acocunt assigned
    /// </summary>
    [CustomSettingCondition("Sachkonten vorhanden", "", CustomSettingControlType.Basic,
        "Jedem zu buchenden Betrag ist ein Sachkonto zugeordnet")]
    public class AccountsExists : BookingConditionBase
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(AccountsExists));
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Sachkonten vorhanden";
            var result = false;

            // The posting account field constant tells the inherited Check which value must be
            // present, and its result is returned unchanged.
            result = Check(container, LineItemsConstants.PostingAccount);

            return result;
        }
    }
}
