/*
 * Holds a map of recognition results keyed by integer id; the property exposes and replaces the
 * same dictionary instance, which starts empty, not null.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureIntelligence.Services
{
    public class ArgumentCombination
    {
        private Dictionary<int, RecognitionResult> recognitionResults = new Dictionary<int, RecognitionResult>();

        public Dictionary<int, RecognitionResult> RecognitionResults
        {
            get
            {
                return recognitionResults;
            }
            set
            {
                recognitionResults = value;
            }
        }
    }
}
