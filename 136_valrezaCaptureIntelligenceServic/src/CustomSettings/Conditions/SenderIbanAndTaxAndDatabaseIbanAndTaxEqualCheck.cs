/*
 * Decides whether a document's sender counts as secure by combining three results already stored
 * on the DocumentContainer: a non-blank SupplierRefId field, a true IBAN-match flag, and a true
 * VAT-ID or tax-number match flag. CheckCondition sets the base MessagePrefix first, so each log
 * line it writes starts with this condition's translated name, and then logs either success or a
 * single failure reason. IsRelevantType matches only this exact class. Both text methods return
 * the display text from the class's CustomSettingCondition attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// KOSF-22791
    /// Person übergibt Unterlagen. Wir nehmen Unterlagen auf. 
    /// Embedding entscheidet, ob es sich um einen "sicheren" Absender handelt. Das Kriterium ist, 
    /// dass die IBAN bzw. die Steuer-Nr/VAT-Nr. mit denen in den Stammdaten übereinstimmt. 
    /// (für beide Parameter muss auf dem Dokument eine Übereinstimmung gefunden werden)
    /// </summary>
    /// <remarks>
    /// "SenderIbanFromDbFoundOnDocument " f. iban
    /// "SenderVatIdFromDbFoundOnDocument " f. vat
    /// "SenderTaxIdFromDbFoundOnDocument " f. tax
    /// </remarks>
    [CustomSettingCondition("Absender sicher", "", CustomSettingControlType.ControlCombobox, "Ein Absender ist sicher wenn die ausgelesene Umsatzsteuer-ID oder Steuernummer \r\n und die IBAN mit denen in den Stammdaten übereinstimmen.")]
    public class SenderIbanAndTaxAndDatabaseIbanAndTaxEqualCheck : CustomSettingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (SenderIbanAndTaxAndDatabaseIbanAndTaxEqualCheck));
      
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            string logMessage;
            string functionMessage = "";
            base.MessagePrefix = TranslationKeys.SenderIbanAndTaxAndDatabaseIbanAndTaxEqualCheckName;
            DocumentField documentFieldSupplierRefId = container.GetResultByInternalName("SupplierRefId");
            bool senderIbanFromDbFoundOnDocument = container.IsDocumentFieldTrue("SenderIbanFromDbFoundOnDocument ");//iban
            // Either flag is enough: a document with no VAT-ID match but a tax-number match still
            // counts as matched here.
            bool senderVatIdFromDbFoundOnDocument = container.IsDocumentFieldTrue("SenderVatIdFromDbFoundOnDocument ") || container.IsDocumentFieldTrue("SenderTaxIdFromDbFoundOnDocument "); //vat oder tax
            // A missing field, an empty text or whitespace-only text all mean no supplier was
            // found in the master data.
            bool aKeyFoundInDatabase = documentFieldSupplierRefId != null && !string.IsNullOrWhiteSpace(documentFieldSupplierRefId.Text);

            // All three must hold. For example, IBAN true, VAT false, tax true and SupplierRefId
            // "123" give true, while any one false gives false.
            var result = aKeyFoundInDatabase && senderVatIdFromDbFoundOnDocument && senderIbanFromDbFoundOnDocument;
            if (result)
            {
                logMessage = TranslationKeys.Pruefung_Erfolgreich;
                WriteLog(MessagePrefix + logMessage, "Success");
            }
            else
            {
                // Only the first failing check is reported, in the order IBAN, then VAT/tax, then
                // supplier key. With the IBAN flag false and SupplierRefId empty, only the IBAN
                // message is logged.
                if (senderIbanFromDbFoundOnDocument == false)
                {
                    logMessage = TranslationKeys.Pruefung_NichtErfolgreich;
                    functionMessage = TranslationKeys.SenderIbanAndTaxCheck_IbanNotEqual;
                    // The logged text is the prefix, then the generic failure key, a dot, and the
                    // specific reason key.
                    logMessage = logMessage + "." + functionMessage;
                    WriteLog(MessagePrefix + logMessage, "Error");
                }
                else if(senderVatIdFromDbFoundOnDocument == false)
                {
                    logMessage = TranslationKeys.Pruefung_NichtErfolgreich;
                    functionMessage = TranslationKeys.SenderIbanAndTaxCheck_TaxNoVatIdNotEqual;
                    logMessage = logMessage + "." + functionMessage;
                    WriteLog(MessagePrefix + logMessage, "Error");
                }
                else if (aKeyFoundInDatabase == false)
                {
                    logMessage = TranslationKeys.Pruefung_NichtErfolgreich;
                    functionMessage = TranslationKeys.Kein_Absender_erkannt;
                    logMessage = logMessage + "." + functionMessage;
                    WriteLog(MessagePrefix + logMessage, "Error");
                }
            }
            return result;
        }

        public override bool IsRelevantType(Type type)
        {
            // This compares exact runtime types, so a subclass passed in as type yields false.
            if (type == GetType()) return true;
            return false;
        }

        public override  string GetText(string settings)
        {
            // The lookup includes inherited attributes, and ElementAt(0) throws if none is found.
            // The settings argument plays no part in the result.
            object[] attrs = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingRuleAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return customSettingRuleAttribute.Text;
        }

        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // As in GetText, both arguments are ignored and the same attribute text is returned
            // for every row.
            object[] attrs = GetType().GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
            CustomSettingConditionAttribute customSettingRuleAttribute = (CustomSettingConditionAttribute)attrs.ElementAt(0);
            return customSettingRuleAttribute.Text;
        }
    }
}
