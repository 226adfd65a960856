/*
 * Passes when the container's "FormalCheckStatus" result reads "FORMALCHECK_OK" in either its text
 * or its internal value, and logs a success entry or an error entry with severity "F" and the
 * rule-check resolve action. It does not call the inherited Check. IsRelevantType matches only
 * this exact runtime type, not subclasses. Both text methods ignore their arguments and return the
 * text of the first CustomSettingConditionAttribute found on the type.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{

    [CustomSettingCondition("Formale Prüfung erfolgreich", "", CustomSettingControlType.Label, "Die formale Prüfung konnte erfolgreich durchgeführt werden.")]
    [Obsolete("todo Migration und löschen")]
    public class FormalCheckIsSuccessful : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormalCheckIsSuccessful));
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            this.MessagePrefix = "Formale Prüfung erfolgreich";
            var result = false;
            // A missing result leaves result false, so the method falls through to the error log
            // instead of throwing.
            var formalCheckStatus = container.GetResultByInternalName("FormalCheckStatus");
            if (formalCheckStatus != null)
            {
                // Text is tested first, then InternalValue; a null value on either simply
                // does not match.
                result = "FORMALCHECK_OK".Equals(formalCheckStatus.Text) || "FORMALCHECK_OK".Equals(formalCheckStatus.InternalValue);
            }

            if (result)
            {
                this.WriteLog(Constants.Pruefung_erfolgreich, "Success");
            }
            else
            {
                // The cast gives the null a definite array type, which decides which WriteLog
                // overload is called.
                this.WriteLog(Constants.Pruefung_fehlgeschlagen, (string[])null, "Error", "F", ResolveAction.F_RegelnPruefen);
            }
            return result;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType()) return true;
            return false;
        }

        public override string GetText(string settings)
        {
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            // ElementAt(0) throws when no attribute is found; the attribute on this class keeps
            // one present, and passing true also searches base classes.
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attributes = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            var att = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return att.Text;
        }
    }
}
