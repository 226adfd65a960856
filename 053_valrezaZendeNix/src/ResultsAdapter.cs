/*
 * Gives named access to a RecognitionDocument's final results, with one property per field. Each
 * getter passes a fixed internal name to GetOrCreateFinalResult. That method returns an existing
 * result found by internal or field name. If none exists, it fetches the field definition from the
 * IFieldService in the Ninject kernel and lets the document create the result. Setters pass only
 * the result object to AddFinalResult, so the property used does not name a field on that path.
 * Reading a property can therefore add a result to the document.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using IFieldService = valreza.Learning.Core.IServices.IFieldService;

namespace valreza.ZendeNix
{
    public class ResultsAdapter
    {
        private readonly RecognitionDocument _document;

        public ResultsAdapter(RecognitionDocument document)
        {
            // The document is required, since every property and the lookup dereference it.
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public RecognitionDocument Document => _document;

        /// <summary>
        /// Recomputed from the document on every access, with no caching.
        /// </summary>
        public string Barcode => _document.GetBarcode();

        public RecognitionResult ExternalClientNumber
        {
            get => GetOrCreateFinalResult("ExternalClientNumber");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult SenderNumber
        {
            // Uses the internal name "SupplierRefId", not "SenderNumber".
            get => GetOrCreateFinalResult("SupplierRefId");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult ServiceDate
        {
            get => GetOrCreateFinalResult("ServiceDate");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult ServiceDateEnd
        {
            get => GetOrCreateFinalResult("ServiceDateEnd");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult OrderNo
        {
            get => GetOrCreateFinalResult("OrderNo");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult DeliveryNoteNumber
        {
            get => GetOrCreateFinalResult("DeliveryNoteNumber");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult JobNumber
        {
            get => GetOrCreateFinalResult("JobNumber");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult MainJobNumber1
        {
            get => GetOrCreateFinalResult("MainJobNumber1");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult MainJobNumber2
        {
            get => GetOrCreateFinalResult("MainJobNumber2");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult MainJobNumber3
        {
            get => GetOrCreateFinalResult("MainJobNumber3");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult JobReference1
        {
            get => GetOrCreateFinalResult("JobReference1");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult JobReference2
        {
            get => GetOrCreateFinalResult("JobReference2");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult JobReference3
        {
            get => GetOrCreateFinalResult("JobReference3");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult NetTotal
        {
            get => GetOrCreateFinalResult("NetTotal");
            set => _document.AddFinalResult(value);
        }

        /// <summary>
        /// Net1 looks up "Net" while its siblings use "Net2" and "Net3". Changing any of these
        /// strings changes which result is found and which field is created on a miss.
        /// </summary>
        public RecognitionResult Net1
        {
            get => GetOrCreateFinalResult("Net");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult Net2
        {
            get => GetOrCreateFinalResult("Net2");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult Net3
        {
            get => GetOrCreateFinalResult("Net3");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult VatTotal
        {
            get => GetOrCreateFinalResult("VatTotal");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult Vat1
        {
            // Upper-case "VAT", unlike "VatTotal". The lookup must match the field's internal name
            // or field name exactly as the document stores it.
            get => GetOrCreateFinalResult("VAT");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult Vat2
        {
            get => GetOrCreateFinalResult("VAT2");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult Vat3
        {
            get => GetOrCreateFinalResult("VAT3");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult GrossTotal
        {
            // Uses "Gross", whereas the other totals use "NetTotal" and "VatTotal".
            get => GetOrCreateFinalResult("Gross");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult TaxRate1
        {
            get => GetOrCreateFinalResult("TaxRate1");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult TaxRate2
        {
            get => GetOrCreateFinalResult("TaxRate2");
            set => _document.AddFinalResult(value);
        }

        public RecognitionResult TaxRate3
        {
            get => GetOrCreateFinalResult("TaxRate3");
            set => _document.AddFinalResult(value);
        }

        /// <summary>
        /// There are three outcomes. An existing result is returned unchanged. An unknown name is
        /// logged and gives null. Otherwise the document creates the result for the field fetched
        /// from the field service. For example, the first read of VatTotal on a fresh document
        /// finds no result, fetches the "VatTotal" field and returns a newly created result.
        /// </summary>
        private RecognitionResult GetOrCreateFinalResult(string internalName)
        {
            var finalResult = _document.GetFinalResultByInternalNameOrFieldName(internalName);
            if (finalResult != null)
                return finalResult;

            // The field service is resolved from the global kernel on every miss, so the kernel
            // must be configured before the first read of an absent result.
            var fs = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field field = fs.GetFieldByInternalName(internalName);
            if (field == null)
            {
                _log.Error($"Field {internalName} is missing!");
                // Callers get null here, for example AmountContainer, which then calls GetDecimal
                // or Set on it.
                return null;
            }

            return _document.GetOrCreateFinalResult(field);
        }

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(ResultsAdapter));
    }
}
