/*
 * Supplies the cent-difference checks with recognition results read by internal name from an
 * IGetFieldResult source, with no field lookup.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.Learning.Core.Services.Booking
{
    public class CentDifferenceSolverIGetFieldResult : CentDifferenceSolverBase, ICentDifferenceSolver
    {
        private readonly IGetFieldResult _document;

        public CentDifferenceSolverIGetFieldResult(IGetFieldResult document)
        {
            _document = document;
        }

        /// <summary>
        /// Fetches the final result by name and passes it to the base checks for source and value.
        /// </summary>
        protected override bool GetFieldValue(IFieldService fieldService, out decimal? decimalValue, string internalName, bool onlyLearningOrCalculatedSafe = true)
        {
            var recognitionResult = _document.GetFinalResult(internalName);
            return GetFieldValue(out decimalValue, internalName, onlyLearningOrCalculatedSafe, recognitionResult);
        }
    }
}
