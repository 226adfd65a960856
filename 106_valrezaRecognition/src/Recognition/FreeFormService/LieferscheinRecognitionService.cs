/*
 * Runs a keyword-based free-form recognition pass for delivery-note fields. When the container has
 * a multi-page reader and a recognition document, it calls one FreeFormValueByKeywordFinder once
 * per target field. Each call passes the field name, label phrases to search for and a validator
 * suited to the value type. Order and delivery-note numbers reuse the invoice-number validator,
 * the service date uses the date validator, and the cost fields use the amount validator. The
 * finder's results go into the container.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.ValbeNor.Recognition.FieldValidator;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.FieldValidator;
using Ninject;
using System;
using System.Diagnostics;
using valreza.CaptureThis.Common;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using valreza.Recognition.Recognition.FreeFormService;



namespace valreza.Recognition.Recognition.FreeFormService
{
    public class LieferscheinRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LieferscheinRecognitionService));

        public void Recognize(RecognitionContainer container)
        {
            try
            {
                // If any of the three inputs is missing, the pass is skipped without logging.
                if (container != null && container.MultiPageResultReader != null && container.RecognitionDocument != null)
                {
                    _log.InfoFormat("Start LieferscheinRecognitionService");
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    // The same finder instance serves every field lookup below.
                    FreeFormValueByKeywordFinder fwbkwf = new FreeFormValueByKeywordFinder();

                    // The fields are looked up in this order, one call each; how the finder treats
                    // overlapping phrases such as Verpackung and Verpackung/Versand is decided
                    // inside the finder.
                    fwbkwf.Recognize(container, "OrderNo", new string[] { "Ihre Best.", "Ihre Bestellung", "Bestellnr",
                        "Bestell-Nummer", "Bestellnummer", "Order-No", "Ordernumber"}, new ValidationInvoiceNo());

                    fwbkwf.Recognize(container, "DeliveryNoteNumber", new string[] { "Lieferschein", "Lieferscheinnr", "Lieferschein-Nummer",
                        "Lieferscheinnummer", "LS-Nummer", "DeliverynoteNumber" }, new ValidationInvoiceNo());

                    fwbkwf.Recognize(container, "ServiceDate", new string[] { "Lieferscheindatum", "Leistungserbringung", "Leistungszeitraum", "Leistungsdatum",
                        "LS-Datum", "delivery date", "deliverydate", "Versanddatum"}, new ValidationDate());

                    fwbkwf.Recognize(container, "UsedPartsTax", new string[] { "MWSt. Altteile", "MWSt/Altt"}, new ValidationAmount());

                    fwbkwf.Recognize(container, "InvoiceValueOfGoods", new string[] { "Nettowaren wert", "Warenwert"}, new ValidationAmount());

                    fwbkwf.Recognize(container, "Packaging", new string[] { "Verpackung" }, new ValidationAmount());

                    fwbkwf.Recognize(container, "Shipping", new string[] { "Versand", "Porto"}, new ValidationAmount());

                    fwbkwf.Recognize(container, "PackagingAndShipping", new string[] { "Verpackung/Versand", "Bezugskosten" }, new ValidationAmount());

                    sw.Stop();
                    _log.InfoFormat("Finished LieferscheinRecognitionService in {0} ms", sw.ElapsedMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // One exception ends the remaining lookups for this document, and earlier lookups
                // keep what they set.
                _log.Error(ex);
            }
            
        }

    }
}
