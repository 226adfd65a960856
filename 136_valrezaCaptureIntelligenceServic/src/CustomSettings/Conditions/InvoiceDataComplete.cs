/*
 * A looser variant of the invoice-data-complete check. The constructor sets the inherited flags so
 * that the recognition source is ignored, the net and tax check is skipped and amounts need not be
 * safe. It then narrows the amount check to one gross value plus at least one of four net fields.
 */
using System.Linq.Expressions;
using System.Xml.XPath;
using System.Xml.Serialization;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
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
using DocumentFields = valreza.CaptureThis.Common.Constants.ConstantScriptFieldNames;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Rechnungsdaten komplett (unsicher)", "", CustomSettingControlType.None, "Folgende Werte wurden erkannt: \r\n Absender, Dokumenttyp, Dokumentnummer, Dokumentdatum, Beträge: Brutto Netto (müssen aber nicht sicher sein)")]
    public class InvoiceDataComplete : InvoiceDataCompleteFromTrainingBase
    {
        public InvoiceDataComplete() : base()
        {
            MessagePrefix = "Rechnungsdaten komplett  (unsicher):";

            // These flags are set in the constructor, before any validation; ValidateAmounts below
            // reads AmountsMustBeSafe and IgnoreRecognitionSource directly.
            IgnoreRecognitionSource = true;
            IgnoreNetAndTaxCheck = true;
            AmountsMustBeSafe = false;
        }

        /// <summary>
        /// With the constructor's values, both flag arguments reach IsAnyTextFilled as false. For
        /// example, a text-filled Gross and only Net2 filled pass, while a filled Gross with no net
        /// field returns false.
        /// </summary>
        protected override bool ValidateAmounts(Doctype recognizedDoctype)
        {
            // Gross is mandatory.
            if (!IsAnyTextFilled(AmountsMustBeSafe, !IgnoreRecognitionSource, DocumentFields.Gross))
                return false;

            // Net is mandatory        
            if (!IsAnyTextFilled(AmountsMustBeSafe, !IgnoreRecognitionSource, "NetTotal", "Net", "Net2", "Net3"))
                return false;

            // This line is reached only when the gross field and at least one of NetTotal, Net,
            // Net2 or Net3 have text.
            return true;
        }
    }
}
