/*
 * Condition that passes when the document container holds a recognition result for the internal
 * field ExternalClientNumber whose text is not blank. It sets its message prefix at the start of
 * each check, then logs an info message carrying the recognized value on success and an error
 * message otherwise. The two text methods return the Text of the first
 * CustomSettingConditionAttribute on the runtime type, so the display text comes from the class
 * attribute and not from the settings, field names or condition passed in.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Mandant erkannt", "", CustomSettingControlType.None, "Die Mandantenerkennung war erfolgreich")]
    public class ClientRecognizedCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientRecognizedCheck));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Mandant erkannt:";
            var recResult = container.GetResultByInternalName("ExternalClientNumber");
            // A missing result and a result whose text is empty or only whitespace both count as
            // no client recognized, and the check returns false.
            var sccess = recResult != null && !string.IsNullOrWhiteSpace(recResult.Text);
            if (sccess)
            {
                var message = string.Format("Mandant erkannt ({0})!", recResult.Text);
                WriteLog(message, "Info");
            }
            else
            {
                var message = string.Format("Kein Mandant erkannt");
                WriteLog(message, "Error");
            }

            return sccess;
        }

        public override bool IsRelevantType(Type type)
        {
            // Matches only the exact runtime type, so neither a subclass nor a base type is
            // treated as relevant.
            if (type == GetType())
                return true;

            return false;
        }

        public override string GetText(string settings)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }

        public override string GetTextForDataTable(System.Collections.Generic.Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var customSettingTypes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var customSettingType = (CustomSettingConditionAttribute)customSettingTypes.ElementAt(0);

            return customSettingType.Text;
        }
    }
}
