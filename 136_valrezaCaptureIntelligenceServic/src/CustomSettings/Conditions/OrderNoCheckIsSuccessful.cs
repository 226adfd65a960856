/*
 * Decides whether order-number matching counts as successful for a document and writes the result
 * to the issue log. It follows the same sequence as the delivery-note condition. CheckCondition
 * calls GetOrderNoCheckResult, which first stores the container and the "Bestellabgleich:" prefix.
 * It then asks ValidityCheckHelper for the outcome and detail text and writes a success or ERP
 * error entry. An exception is logged and yields false. The condition's display text comes from
 * its class attribute.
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

using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Bestellabgleich erfolgreich", "", CustomSettingControlType.None, "Bestellabgleich konnte erfolgreich durchgeführt werden.")]
    public class OrderNoCheckIsSuccessful : BookingConditionBase
    {
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            bool result = GetOrderNoCheckResult(container);
            return result;
        }

       #region member methods

        public bool GetOrderNoCheckResult(DocumentContainer container)
        {
            try
            {
                // The container and prefix are assigned first, so the WriteLog calls that follow,
                // including the one in the catch block, run with this document and prefix in
                // place.
                this.DocumentContainer = container;
                MessagePrefix = "Bestellabgleich:";

                // The out parameters carry the outcome and a detail text; the detail text becomes
                // the tail of the log message in both branches.
                ValidityCheckHelper.IsOrderNoCheckSuccessful(container, out string docDetailTranslations, out bool isSuccess);
                
                if(isSuccess)
                {
                    WriteLog(DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_erfolgreich + DocumentIssueControlConstants.SeparatorChar + docDetailTranslations, DocumentIssueConstants.Success);
                }
                else
                {
                    // A failed match is logged with Error severity, the ERP category and
                    // ERP_ResolveAction; a success passes only the message and Success.
                    WriteLog(DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_fehlgeschlagen + DocumentIssueControlConstants.SeparatorChar + docDetailTranslations, null, DocumentIssueConstants.Error, DocumentIssueConstants.ERP, DocumentIssueConstants.ERP_ResolveAction);
                }    

                return isSuccess;
            }
            catch(Exception ex)
            {
                _log.Error(ex);
                // Concatenating the exception puts its full ToString text after the separator.
                // Unlike a normal failure, this entry uses X_ResolveAction.
                WriteLog(DocumentIssueControlConstants.Prefix_SplitMessage + Constants.Pruefung_fehlgeschlagen + DocumentIssueControlConstants.SeparatorChar + ex, null, DocumentIssueConstants.Error, DocumentIssueConstants.ERP, DocumentIssueConstants.X_ResolveAction);
            }
            // This line is reached only after an exception, so an error during the check makes the
            // condition count as unmet.
            return false;
        }
        #endregion

        #region from interface

        public override bool IsRelevantType(Type type)
        {
            // Only the exact runtime type of this instance is relevant; derived or base types
            // return false.
            if (type == this.GetType())
                return true;
            return false;
        }

        public override string GetText(string settings)
        {
            // The first CustomSettingConditionAttribute found, including inherited ones, supplies
            // the text; ElementAt(0) throws if there is none.
            object[] attrs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute myAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return myAttribute.Text;
        }

        /// <summary>
        /// This returns the same attribute Text as GetText, whatever field names or condition are
        /// passed in.
        /// </summary>
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            object[] attrs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute myAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return myAttribute.Text;
        }
        #endregion

        #region logging
        /// <summary>
        /// There is one static logger for the class, used only in the exception path of
        /// GetOrderNoCheckResult.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrderNoCheckIsSuccessful));
        #endregion
    }
}
