/*
 * Post-script step that passes the OCR results, the classification result and the recognition
 * results to ClassificationHelper.PostCorrectAfterLineItemRecognition, with true as the last
 * argument.
 */
using valreza.Recognition.PostScriptActions;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;

namespace valreza.Recognition.Recognition.PostScriptActions
{
    public class PostAnalyzingDoctypes : PostScriptActionBase
    {
        public override string ToString()
        {
            return "Klassifizierung verbessern";
        }

        public override void Process()
        {
            ClassificationHelper.PostCorrectAfterLineItemRecognition(ocrResults, ClassificationResult, Results,true);
        }
    }
}
