/*
 * A custom-setting condition for invoices whose data came from training. It counts sender,
 * document type, number, date and the gross amount, with the net and tax check switched off.
 */
namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    using valreza.CaptureThis.Common.CaptureIntelligence;
    using valreza.Learning.Domain.Entities.Doctypes;

    /// <summary>
    /// As InvoiceDataCompleteFromTraining, but of the amounts only the gross amount must come from training.
    /// </summary>
    [CustomSettingCondition("Rechnungsdaten komplett trainiert (nur Brutto)", "", CustomSettingControlType.CustomControl,
            "Alle Werte durch Training erkannt: " +
            "\r\n Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Betrag: Brutto (sicher)")]
    public class InvoiceDataCompleteFromTrainingOnlyGross : InvoiceDataCompleteFromTrainingBase
    {
        public InvoiceDataCompleteFromTrainingOnlyGross() : base()
        {
            MessagePrefix = "Rechnungsdaten aus Training (nur Brutto): ";
            IgnoreRecognitionSource = false;
            IgnoreNetAndTaxCheck = true;
        }

        protected override bool ValidateAmounts(Doctype recognizedDoctype)
        {
            // Only the Gross amount is checked, against AmountsMustBeSafe. Because
            // IgnoreRecognitionSource is false, the recognition-source flag is passed as true.
            return IsAnyTextFilled(AmountsMustBeSafe, !IgnoreRecognitionSource, "Gross");
        }
    }
}
