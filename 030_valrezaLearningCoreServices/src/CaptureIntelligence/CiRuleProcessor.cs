/*
 * Maps numbered capture-intelligence rules onto validation and normalization helpers. Each
 * ProcessCi method makes exactly one call. It fetches either the line-item table or one field's
 * recognition results through methods inherited from CiClassBaseService. It then hands that data
 * to one of the four helper objects, all of which the constructor builds with this processor
 * passed in. ProcessCi16 and ProcessCi20 make the identical call on the Reference field.
 */
using valreza.CaptureIntelligence.Services;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureIntelligence.Services.Validations;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using static valreza.CaptureIntelligence.Services.CiClassBaseService;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class CiRuleProcessor : CiClassBaseService
    {
        private readonly InvoiceAmountValidation _invoiceamountvalidation;
        private readonly LineItemValidations _lineitemvalidations;
        private readonly NormalizeAmount _normalizeamount;
        private readonly RemoveSpecialChars _removespecialchars;

        /// <summary>
        /// Each helper receives this instance as its constructor argument, so all four helpers are
        /// bound to the same processor object.
        /// </summary>
        public CiRuleProcessor()
        {
            _invoiceamountvalidation = new InvoiceAmountValidation(this);
            _lineitemvalidations = new LineItemValidations(this);
            _normalizeamount = new NormalizeAmount(this);
            _removespecialchars = new RemoveSpecialChars(this);
        }

        public void ProcessCi4(RecognitionDocument document, CiRule ciRule)
        {
            // The bare throw in the catch rethrows the caught exception with its original stack
            // trace, so callers see the helper's failure unchanged.
            try
            {
                _invoiceamountvalidation.RECHNUNGSBETRÄGE();
            }
            catch { throw; } ;
        }
        public void ProcessCi5(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                // ZEILENNBETRÄGE and GESAMTPREIS in the next rule both receive the same LineItems
                // table lookup.
                _lineitemvalidations.ZEILENNBETRÄGE(GetTable(DocumentTables.LineItems));
            }
            catch { throw; } ;
        }
        public void ProcessCi6(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                _lineitemvalidations.GESAMTPREIS(GetTable(DocumentTables.LineItems));
            }
            catch { throw; } ;
        }
        public void ProcessCi13(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                // All three amount rules pass the same second argument 2 to BETRAG; only the field
                // id differs (TotalAmount, Taxes, TaxFreeAmount).
                _normalizeamount.BETRAG(GetRecognitionResultsForFieldId(FieldId.TotalAmount), 2);
            }
            catch { throw; } ;
        }
        public void ProcessCi14(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                _normalizeamount.BETRAG(GetRecognitionResultsForFieldId(FieldId.Taxes), 2);
            }
            catch { throw; } ;
        }
        public void ProcessCi15(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                _normalizeamount.BETRAG(GetRecognitionResultsForFieldId(FieldId.TaxFreeAmount), 2);
            }
            catch { throw; } ;
        }
        public void ProcessCi16(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                _removespecialchars.SONDERZEICHEN(GetRecognitionResultsForFieldId(FieldId.Reference));
            }
            catch { throw; } ;
        }
        public void ProcessCi20(RecognitionDocument document, CiRule ciRule)
        {
            try
            {
                // Same call as ProcessCi16, on the same Reference field.
                _removespecialchars.SONDERZEICHEN(GetRecognitionResultsForFieldId(FieldId.Reference));
            }
            catch { throw; } ;
        }

    }
}
