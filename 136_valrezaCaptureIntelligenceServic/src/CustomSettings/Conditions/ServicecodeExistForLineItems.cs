/*
 * Defines a condition that checks the Servicecode column of the Invoice Line Items table through
 * the inherited CheckTable, with its display texts taken from its CustomSettingCondition
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Einzelpositionen vollständig mit Leistungscode", "", CustomSettingControlType.None, "Alle Rechnungspositionen sind vollständig und haben einen Leistungscode zugeordnet")]
    public class ServicecodeExistForLineItems : OrderPositionsLineItemConditionBase
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(ServicecodeExistForLineItems));

        /// <summary>
        /// Any exception from CheckTable is logged and turned into false, so this check does not
        /// throw to its caller; the settings argument is not used.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Leistungscode für Einzelpositionen:";
                var servicecode = "Servicecode";
                return CheckTable(container, servicecode, "Invoice Line Items", internalResult);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Only this exact type matches; a subclass passed in is rejected, since Equals compares
        /// the Type objects.
        /// </summary>
        public override bool IsRelevantType(Type type)
        {
            if (type.Equals(GetType())) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            var customAttributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute cs = (CustomSettingConditionAttribute)customAttributes.ElementAt(0);
            return cs.Text;
        }

        /// <summary>
        /// Both text methods ignore their arguments and return the attribute's Text, as the GetText
        /// in DarkProcessingBase does.
        /// </summary>
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var customAttributes = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute cs = (CustomSettingConditionAttribute)customAttributes.ElementAt(0);
            return cs.Text;
        }
    }
}
