/*
 * A property bag for an invoice's recognized amounts, consisting of two net and two VAT values
 * with their totals, gross, discount, advance payment, expenses, used-parts tax and material,
 * labour and painting costs, plus the recognized line item table. Validation code fills and reads
 * these settable properties; the class has no logic of its own and leaves every property null
 * until it is set.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Validations
{
    public class InvoiceValidationContainer
    {
        public RecognitionResult NetResult1 { get; set; }
        public RecognitionResult NetResult2 { get; set; }
        public RecognitionResult NetResultTotal { get; set; }
        public RecognitionResult VatResult1 { get; set; }
        public RecognitionResult VatResult2 { get; set; }
        public RecognitionResult VatResultTotal { get; set; }
        public RecognitionResult UsedPartsTax { get; set; }
        public RecognitionResult Expenses { get; set; }
        public RecognitionResult AdvancePayment { get; set; }
        public RecognitionResult CostOfMaterial { get; set; }
        public RecognitionResult CostOfLabour { get; set; }
        public RecognitionResult CostOfPainting { get; set; }
        public LineItemDataTable RecognizedLineItems { get; set; }
        public RecognitionResult GrossResult { get; set; }
        public RecognitionResult Discount { get; set; }
    }
}
