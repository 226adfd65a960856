/*
 * Collects recognition results judged safe, kept in two lists for field results and cell results,
 * together with the line item table they came from. SafeCount adds both list sizes, so both lists
 * must be non-null when it is read; each list starts empty.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.Validations
{
    public class ValidationResultContainer
    {
        public List<RecognitionResult> SafeResults
        {
            get { return _safeResults; }
            set { _safeResults = value; }
        }
        public List<RecognitionResult> SafeCellResults
        {
            get { return _safeCellResults; }
            set { _safeCellResults = value; }
        }
        private List<RecognitionResult> _safeResults = new List<RecognitionResult>();
        private List<RecognitionResult> _safeCellResults = new List<RecognitionResult>();
        public int SafeCount
        {
            get { return _safeCellResults.Count + _safeResults.Count; }
        }

        public LineItemDataTable LineItemDataTable { get; set; }
    }
}
