/*
 * Confirms selected field results that came from text-based OCR. For each result with a positive
 * FieldId whose OcrSource is Thundermind or OcrMd, the field is looked up through the field
 * service. An InvoiceNumber result is confirmed only when its source is Ocr; a date-type field is
 * also confirmed when its source is FreeOcr. Confirming replaces the old Validity with Confirmed
 * from CaptureThis with unknown matching validity; every other result is left unchanged.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System.Linq;

namespace valreza.Recognition.LearningSolution
{
    public class ValidationStateByOcrTypeLogic
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationStateByOcrTypeLogic));

        public void SetValidationStateByOcrType(RecognitionDocument currentDocument)
        {
            // An empty Results collection skips the field service lookup entirely.
            if (currentDocument.Results.Any())
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();

                foreach (var recResult in currentDocument.Results.Values)
                {
                    if (recResult.FieldId > 0 && IsTextBasedResult(recResult))
                    {
                        var field = fieldService.GetField(recResult.FieldId);

                        // The InvoiceNumber check comes first, so that field never reaches the
                        // date-type branch.
                        if (IsSupplierFormatField(field))
                        {
                            if (recResult.RecognitionSource == RecognitionSource.Ocr)
                            {
                                recResult.Validity = new ValidityContainer(ValidityState.Confirmed, ValiditySource.CaptureThis, MatchingValidity.Unknown);
                                _log.DebugFormat("Set {0} to {1}", recResult, recResult.Validity);
                            }
                        }
                        else if (IsFixedFormatField(field))
                        {
                            // Date fields also accept FreeOcr, which the InvoiceNumber branch
                            // ignores.
                            if (recResult.RecognitionSource == RecognitionSource.Ocr || recResult.RecognitionSource == RecognitionSource.FreeOcr)
                            {
                                recResult.Validity = new ValidityContainer(ValidityState.Confirmed, ValiditySource.CaptureThis, MatchingValidity.Unknown);
                                _log.DebugFormat("Set {0} to {1}", recResult, recResult.Validity);
                            }
                        }
                    }
                }
            }
        }

        private static bool IsSupplierFormatField(Field field)
        {
            return field.InternalName == "InvoiceNumber";
        }

        private static bool IsFixedFormatField(Field field)
        {
            return field.IsDateType();
        }

        private static bool IsTextBasedResult(RecognitionResult recResult)
        {
            return recResult.OcrSource == AF.Common.PageOcr.OcrType.Thundermind
                || recResult.OcrSource == AF.Common.PageOcr.OcrType.OcrMd;
        }
    }
}
