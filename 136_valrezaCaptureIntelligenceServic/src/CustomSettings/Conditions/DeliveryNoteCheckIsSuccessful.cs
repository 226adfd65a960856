/*
 * Decides whether delivery-note matching counts as successful for a document and records the
 * outcome in the document's issue log. CheckCondition hands the container to
 * GetDeliveryCheckResult. That method first stores the container and a message prefix in inherited
 * state, then gets a success flag and a detail text from ValidityCheckHelper. It writes a success
 * or error entry built from the flag and the text. Any exception is logged and reported as a
 * failed check, so the method returns false. Both display-text methods return the Text of the
 * class's CustomSettingCondition attribute.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;
using System.Xml.XPath;
using System.Xml.Serialization;

using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.ImportExport;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core;
using valreza.AF.Data;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.FormatProvider;
using valreza.Data;
using valreza.Learning.Data;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Lieferscheinabgleich erfolgreich", "", CustomSettingControlType.None, "Lieferscheinabgleich konnte erfolgreich durchgeführt werden.")]
    public class DeliveryNoteCheckIsSuccessful : BookingConditionBase
    {

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            bool result = GetDeliveryCheckResult(container);

            return result;
        }

        #region member methods

        public bool GetDeliveryCheckResult(DocumentContainer container)
        {
            try
            {
                // These inherited values are set before the helper call and before every WriteLog
                // call, so each log entry written below is made while they hold this document and
                // the matching prefix.
                DocumentContainer = container;
                MessagePrefix = "Lieferscheinabgleich:";

                // The helper passes back two things through out parameters: the outcome and a
                // detail text. The detail text is appended to the log message in both branches.
                ValidityCheckHelper.IsDeliveryNoteCheckSuccessful(container, out string docDetailTranslations, out bool isSuccess);
                
                if (isSuccess)
                {
                    // The message is made of four parts in order: the split prefix, the outcome
                    // text, the separator character and the detail text.
                    string msg = DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_erfolgreich + DocumentIssueControlConstants.SeparatorChar + docDetailTranslations;
                    WriteLog(msg, DocumentIssueConstants.Success);
                }
                else
                {
                    string msg = DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_fehlgeschlagen + DocumentIssueControlConstants.SeparatorChar + docDetailTranslations;
                    // A failure is logged with more than a success: it also gets Error severity,
                    // the ERP category and the ERP resolve action. The success entry passes only
                    // the message and Success.
                    WriteLog(msg, null, DocumentIssueConstants.Error, DocumentIssueConstants.ERP, DocumentIssueConstants.ERP_ResolveAction);
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                // The exception goes to the class logger and into the issue log. Concatenating ex
                // puts its ToString text into the message. This entry uses X_ResolveAction instead
                // of the ERP resolve action.
                _log.Error(ex);
                string msg = DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_fehlgeschlagen + DocumentIssueControlConstants.SeparatorChar + ex;
                WriteLog(msg, null, DocumentIssueConstants.Error, DocumentIssueConstants.ERP, DocumentIssueConstants.X_ResolveAction);
            }
            // This line is reached only through the catch block, so an exception makes the
            // condition count as not fulfilled.
            return false;
        }

        #endregion
        #region from interface

        public override bool IsRelevantType(Type type)
        {
            // Only the exact runtime type of this instance matches; any other type, including a
            // base type, returns false.
            if (type == this.GetType())
                return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // Attributes are read with inherit set to true. ElementAt(0) throws if no
            // CustomSettingConditionAttribute is found.
            object[] attrs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute myAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return myAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            object[] attrs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute myAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return myAttribute.Text;
        }

        #endregion
        #region logging
        /// <summary>
        /// There is one static logger for the class, shared by all instances and used only in the
        /// exception path.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryNoteCheckIsSuccessful));
        #endregion
    }
}
