/*
 * Defines sender-validation conditions for custom settings, each derived from
 * CustomSettingConditionBase and evaluated by CheckCondition against a DocumentContainer. The
 * checks read the recognized sender from the SupplierRefId result. They also read boolean document
 * fields that record whether master-data bank, VAT or tax data was found on the document, then
 * return pass or fail and write a success or error log entry. Each class sets MessagePrefix at the
 * start of CheckCondition, before any WriteLog call. IsRelevantType, GetText and
 * GetTextForDataTable follow one shared pattern: an exact type match, and the Text of the class's
 * CustomSettingCondition attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{

    #region Absendererkennung

    /// <summary>
    /// Checks whether the sender's bank data was found. The result depends only on the
    /// SenderBankDataFromDbFoundOnDocument flag, while sender presence only decides which message
    /// is logged.
    /// </summary>
    [CustomSettingCondition("Bankdaten gefunden", "", CustomSettingControlType.String, "Prüfung ob die Bankdaten des Absenders in den Stammdaten gefunden wurden.")]
    public class SenderBankDataCheck : CustomSettingConditionBase
    {
        /// <summary>
        /// Logger named after the declaring class, which MethodBase.GetCurrentMethod() yields from
        /// inside the static initializer.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {

            MessagePrefix = TranslationKeys.SenderBankDataCheckName;

            // A sender counts as recognized only when the SupplierRefId result exists and its Text
            // is not null, empty or whitespace.
            var sender = container.GetResultByInternalName("SupplierRefId");
            var hasSender = sender != null && !string.IsNullOrWhiteSpace(sender.Text);
            var hasIbanFromDb = container.IsDocumentFieldTrue("SenderBankDataFromDbFoundOnDocument");

            // Branch order matters: when both the bank flag and the sender are missing, only the
            // bank-data error is logged, and a missing sender is reported only when the bank flag
            // is true.
            if (hasIbanFromDb && hasSender)
            {
                WriteLog(TranslationKeys.Pruefung_Erfolgreich
                    , "Success");
            }
            else if (!hasIbanFromDb)
            {
                // Error entries use the longer WriteLog overload, which adds a code string and a
                // ResolveAction alongside the translation key.
                WriteLog(TranslationKeys.SenderBankDataNotEqual, null, "Error"
                    , "IBAN", ResolveAction.IBAN_Erkennung_Stammdaten);
            }
            else if (!hasSender)
            {
                WriteLog(TranslationKeys.Kein_Absender_erkannt, null, "Error"
                    , "ABS", ResolveAction.ABS_keinAbsender);
            }

            // Example: with the bank flag true and SupplierRefId empty, Kein_Absender_erkannt is
            // logged as an error yet the method still returns true, because the return value
            // ignores hasSender.
            return hasIbanFromDb;
        }

        public override bool IsRelevantType(Type type)
        {
            // Matches only this exact runtime type; a derived or base type returns false.
            if (type == this.GetType())
                return true;
            else return false;
        }

        public override string GetText(string settings)
        {
            // Reads the label from the CustomSettingCondition attribute on the runtime type;
            // ElementAt(0) throws if the attribute is absent, so each class using this pattern
            // must carry one.
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // Returns the same attribute text as GetText, whatever field names or condition are
            // passed in.
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }
    }
    #endregion

    #region Absender-Sicher

    /// <summary>
    /// A sender is accepted only when three facts hold together: a recognized sender, a set
    /// bank-data flag, and either a set VAT-ID flag or a set tax-number flag.
    /// </summary>
    [CustomSettingCondition("Absender sicher", "", CustomSettingControlType.String, "Ein Absender ist sicher wenn die ausgelesene Umsatzsteuer-ID oder Steuernummer \r\n" +
        " und die Bankdaten mit denen in den Stammdaten übereinstimmen.")]
    public class SenderBankAndTaxOrVatDataCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {

            var chkResult = "";
            string msg;
            var errTranslationKey = "";

            MessagePrefix = TranslationKeys.SenderIbanAndTaxAndDatabaseIbanAndTaxEqualCheckName;

            var sender = container.GetResultByInternalName("SupplierRefId");
            var hasIbanFromDb = container.IsDocumentFieldTrue("SenderBankDataFromDbFoundOnDocument");
            // Either the VAT-ID flag or the tax-number flag suffices; the check fails only when
            // both are false.
            var hasTaxOrVatId = container.IsDocumentFieldTrue("SenderVatIdFromDbFoundOnDocument") || container.IsDocumentFieldTrue("SenderTaxIdFromDbFoundOnDocument");
            var hasSender = sender != null && !string.IsNullOrWhiteSpace(sender.Text);

            // Failures are reported in a fixed order (IBAN, then tax/VAT, then sender), so only
            // the first missing item appears in the log.
            var isSuccessful = hasSender && hasTaxOrVatId && hasIbanFromDb;
            if (isSuccessful)
            {
                msg = TranslationKeys.Pruefung_Erfolgreich;
                chkResult = msg;
                // Unlike the other classes here, this check prepends MessagePrefix to the message
                // text itself.
                WriteLog(MessagePrefix + chkResult, "Success");
            }
            else if (!hasIbanFromDb)
            {
                msg = TranslationKeys.Pruefung_NichtErfolgreich;
                errTranslationKey = TranslationKeys.SenderIbanAndTaxCheck_IbanNotEqual;
                // Failure text is MessagePrefix, then the not-successful key, a dot, then the
                // specific error key.
                chkResult = msg + "."+ errTranslationKey;
                WriteLog(MessagePrefix + chkResult, "Error");
            }
            else if (!hasTaxOrVatId)
            {
                msg = TranslationKeys.Pruefung_NichtErfolgreich;
                errTranslationKey = TranslationKeys.SenderIbanAndTaxCheck_TaxNoVatIdNotEqual;
                chkResult = msg + "." + errTranslationKey;
                WriteLog(MessagePrefix + chkResult, "Error");
            }
            else if (!hasSender)
            {
                msg = TranslationKeys.Pruefung_NichtErfolgreich;
                errTranslationKey = TranslationKeys.Kein_Absender_erkannt;
                chkResult = msg + "." + errTranslationKey;
                WriteLog(MessagePrefix + chkResult, "Error");
            }

            // Example: sender present, IBAN flag true, VAT false and tax true gives isSuccessful
            // true; with both VAT and tax false it returns false and logs the tax/VAT key.
            return isSuccessful;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;
            else return false;
        }

        public override string GetText(string settings)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }
    }
    #endregion

    #region IBAN-Abgleich

    /// <summary>
    /// Older IBAN check. Obsolete with error set to true turns any source reference to this type
    /// into a compile error.
    /// </summary>
    [CustomSettingCondition("Hinterlegte IBAN auf Dokument gefunden", "", CustomSettingControlType.String, "Prüfung ob die IBAN in den Stammdaten noch aktuell ist.")]
    [Obsolete("Use SenderBankDataCheck", true)]
    public class SenderIbanAndDatabaseIbanEqualCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            var chkResult = "";
            string msg;
            var errTranslationKey = "";

            MessagePrefix = TranslationKeys.SenderIbanAndDatabaseIbanEqualCheckName;

            var sender = container.GetResultByInternalName("SupplierRefId");
            // Reads a different flag, SenderIbanFromDbFoundOnDocument, than SenderBankDataCheck,
            // and unlike that class also requires the sender for success.
            var ibanFound = container.IsDocumentFieldTrue("SenderIbanFromDbFoundOnDocument");
            var hasSender = sender != null && !string.IsNullOrWhiteSpace(sender.Text);

            var isSuccessful = hasSender && ibanFound;
            if (isSuccessful)
            {
                msg = TranslationKeys.Pruefung_Erfolgreich;
                chkResult = msg;
                // The success entry uses the two-argument overload, without the code and
                // ResolveAction that the error branches pass.
                WriteLog(chkResult, "Success");
            }
            else if (!ibanFound)
            {
                WriteLog(TranslationKeys.SenderIbanAndTaxCheck_IbanNotEqual, null, "Error"
                    , "IBAN", ResolveAction.IBAN_Erkennung_Stammdaten);
            }
            else if (!hasSender)
            {
                WriteLog(TranslationKeys.Kein_Absender_erkannt, null, "Error"
                    , "ABS", ResolveAction.ABS_keinAbsender);
            }

            return isSuccessful;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;
            else return false;
        }

        public override string GetText(string settings)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }
    }
    #endregion

    #region Immer-True

    /// <summary>
    /// Condition that passes every document once recognition has run; it reads nothing from the
    /// container and writes no log entry.
    /// </summary>
    [CustomSettingCondition("Erkennung durchgeführt wurde", "", CustomSettingControlType.String, "Dokumente werden nach der Erkennung sofort exportiert. Unabhängig davon was erkannt wurde.")]
    public class AlwaysSuccesfulCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Erkennung durchgeführt wurde";
            // Returns true unconditionally; setting MessagePrefix is its only side effect.
            return true;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;
            else return false;
        }

        public override string GetText(string settings)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }
    }
    #endregion

    #region Sender-Recognized

    /// <summary>
    /// Passes when any sender value was recognized, without checking it against bank, VAT or tax
    /// data.
    /// </summary>
    [CustomSettingCondition("Absender erkannt", "", CustomSettingControlType.String, "Die Absendererkennung war erfolgreich (Freiform oder Training)")]
    public class SenderRecognizedCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Absender erkannt:";
            var sender = container.GetResultByInternalName("SupplierRefId");

            // Null, empty or whitespace-only SupplierRefId text all count as no sender.
            var isSuccessful = sender != null && !string.IsNullOrWhiteSpace(sender.Text);
            if (isSuccessful)
            {
                // The recognized sender text is embedded in the info entry; for example, a Text of
                // 4711 logs "Absender erkannt (4711)".
                var logMsg = string.Format("Absender erkannt ({0})", sender.Text);
                WriteLog(logMsg, "Info");
            }
            else
            {
                var logMsg = string.Format("Kein Absender erkannt");
                // A missing sender is logged at Error level even though this is the condition's
                // ordinary false outcome.
                WriteLog(logMsg, "Error");
            }

            return isSuccessful;
        }

        public override bool IsRelevantType(Type type)
        {
            if (type == this.GetType())
                return true;
            else return false;
        }

        public override string GetText(string settings)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            var attribs = this.GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingCondition = (CustomSettingConditionAttribute)attribs.ElementAt(0);
            return customSettingCondition.Text;
        }
    }
    #endregion
}
