/*
 * Supplies the cent-difference checks with recognition results taken from a RecognitionDocument,
 * resolving each internal name to its field through the field service first.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Booking
{
    public class CentDifferenceSolverForDocument : CentDifferenceSolverBase, ICentDifferenceSolver
    {
        private readonly RecognitionDocument _document;

        public CentDifferenceSolverForDocument(RecognitionDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Looks up the Field for the internal name, then hands the document's final result to the
        /// base checks for source and value.
        /// </summary>
        protected override bool GetFieldValue(IFieldService fieldService, out decimal? decimalValue, string internalName, bool onlyLearningOrCalculatedSafe = true)
        {
            var field = fieldService.GetFieldByInternalName(internalName);
            var recognitionResult = _document.GetFinalResult(field);
            return GetFieldValue(out decimalValue, internalName, onlyLearningOrCalculatedSafe, recognitionResult);
        }
    }
}
