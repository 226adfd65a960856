/*
 * Checks that a delivery note's sender, doctype, delivery date and delivery note number were all
 * recognised, by combining four validations from DarkProcessingBase into one result. A document
 * whose doctype is not a delivery note is rejected at once. Otherwise every check runs and logs
 * its own failure before the summary entry.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Lieferscheindaten komplett trainiert", explanation: "Folgende Werte durch Training angelernt: \r\n Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum")]
    public class DeliveryNoteDataCompleteFromTraining : DarkProcessingBase
    {
        public DeliveryNoteDataCompleteFromTraining()
        {
            MessagePrefix = "Lieferscheindaten aus Training: ";
        }

        public override bool CheckCondition(Workflow.Core.DocumentContainer container, Learning.Domain.Entities.CI.CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            var result = true;

            // The doctype from ValidateDoctype is needed even when validation fails, because the
            // delivery-note test below reads it; the validity output is discarded.
            var doctypeValidation = ValidateDoctype(out var doctype, out _);
            result = doctypeValidation && result;

            // Either the standard doctype DeliveryNote or the name "Lieferschein" is enough, so a
            // renamed doctype with the right standard type still qualifies. This return skips all
            // later checks and logs only the doctype mismatch.
            if (doctype.StandardDoctype != CaptureThis.Common.Doctypes.StandardDoctype.DeliveryNote && doctype.Name != "Lieferschein")
            {
                WriteLog("Dokumenttyp ist kein Lieferschein", "Error");
                return false;
            }

            if (!doctypeValidation)
            {
                WriteLog("Fehler in der Dokumenttyp Validierung", "Error");
            }

            var senderValidation = ValidateSender();
            result = senderValidation && result;

            if (!senderValidation)
            {
                WriteLog("Fehler in der Absender Validierung", "Error");
            }

            var deliveryDateResult = ValidateDeliveryDate();
            
            result = deliveryDateResult && result;
            if (!deliveryDateResult)
            {
                WriteLog("Fehler in der Lieferdatums Validierung", "Error");
            }

            var deliveryNoteNumberResult = ValidateDeliveryNoteNumber();
            result = deliveryNoteNumberResult && result;
            if (!deliveryNoteNumberResult)
            {
                WriteLog("Fehler in der Lieferscheinnummern Validierung", "Error");
            }

            if (result)
            {
                WriteLog("Die Lieferscheindaten sind komplett.", "Success");

                return true;
            }
            else
            {
                WriteLog("Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", "Error");
                return false;
            }
        }

        /// <summary>
        /// Delivery date and number reuse the base class's generic date and number checks, with the
        /// field names ServiceDate and DeliveryNoteNumber.
        /// </summary>
        private bool ValidateDeliveryDate()
        {
            return CheckDocumentDate("ServiceDate");
        }

        private bool ValidateDeliveryNoteNumber()
        {
            return ValidateDocumentNumber("DeliveryNoteNumber");

        }
    }
}
