/*
 * Passes when a receiver was recognised and the document field ReceiverVatIdFromDbFoundOnDocument
 * is true, logging either success or one error with its issue class and resolve action. The class
 * also answers the framework's type and display-text queries: it matches only its own type and
 * takes its text from its CustomSettingCondition attribute.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Hinterlegte Umsatzsteuer-Id auf Dokument gefunden", explanation: "Prüfung ob die Umsatzsteuer-Id des Empfängers auf dem Dokument vorhanden ist.")]
    public class ReceiverVatIdAndDatabaseVatIdEqualCheck : CustomSettingConditionBase
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverVatIdAndDatabaseVatIdEqualCheck));

        #endregion Fields


        public override bool CheckCondition(Workflow.Core.DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // MessagePrefix is set at the start of every check, before any WriteLog call.
            MessagePrefix = TranslationKeys.ReceiverVatIdAndDatabaseVatIdEqualCheckName;

            // ExternalClientNumber is used only when DebitorNumber yields no result object. A
            // DebitorNumber result with blank text is kept and then counts as no receiver.
            var resultReceiver = container.GetResultByInternalName("DebitorNumber") ?? container.GetResultByInternalName("ExternalClientNumber");
            var resultReceiverVatIdFromDb = container.IsDocumentFieldTrue("ReceiverVatIdFromDbFoundOnDocument");

            var receiverRecognized = resultReceiver != null && !string.IsNullOrWhiteSpace(resultReceiver.Text);

            var result = receiverRecognized && resultReceiverVatIdFromDb;

            if (result)
            {
                var message = TranslationKeys.Pruefung_Erfolgreich;
                WriteLog(message, "Success");
            }
            else if (!resultReceiverVatIdFromDb)
            {
                // The VAT-id message takes precedence: if both checks fail, only this RVAT entry
                // is logged and the missing receiver is not reported.
                WriteLog(TranslationKeys.ReceiverVatIdCheck_VatIdNotEqual, null, "Error", "RVAT", ResolveAction.RVAT_Erkennung_Stammdaten);
            }
            else if (!receiverRecognized)
            {
                WriteLog(TranslationKeys.Kein_Empfaenger_erkannt, null, "Error", "EMP", ResolveAction.EMP_KeinEmpfaenger);
            }

            return result;
        }

        /// <summary>
        /// Matches only this exact runtime type, so neither derived nor base types are treated as
        /// relevant.
        /// </summary>
        public override bool IsRelevantType(Type type)
        {
            if (type == GetType())
                return true;
            else
                return false;
        }

        public override string GetText(string settings)
        {
            // Reads the first CustomSettingConditionAttribute, including inherited ones, and
            // returns its Text as the display name.
            Attribute[] attributes = Attribute.GetCustomAttributes(GetType(), typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attrib = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return attrib.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // Shows the same attribute text as GetText in data tables.
            Attribute[] attributes = Attribute.GetCustomAttributes(GetType(), typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute attrib = (CustomSettingConditionAttribute)attributes.ElementAt(0);
            return attrib.Text;
        }
    }
}
