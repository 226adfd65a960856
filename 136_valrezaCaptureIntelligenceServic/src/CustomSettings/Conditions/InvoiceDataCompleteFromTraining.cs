/*
 * Configures the inherited invoice-completeness condition for values from training: it sets the
 * log message prefix and keeps both the recognition-source check and the net/tax check switched
 * on.
 */
namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    using valreza.CaptureThis.Common.CaptureIntelligence;

    [CustomSettingCondition("Rechnungsdaten komplett trainiert", "", CustomSettingControlType.CustomControl,
            "Alle Werte durch Training erkannt: " +
            "\r\n Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Beträge: Brutto Netto Steuern (sicher)")]
    public class InvoiceDataCompleteFromTraining : InvoiceDataCompleteFromTrainingBase
    {
        public InvoiceDataCompleteFromTraining() : base()
        {
            MessagePrefix = "Rechnungsdaten aus Training: ";
            IgnoreRecognitionSource = false;
            IgnoreNetAndTaxCheck = false;
        }
    }
}
