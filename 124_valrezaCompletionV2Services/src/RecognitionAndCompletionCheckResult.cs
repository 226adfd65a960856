/*
 * Records, for one field, whether a mismatch came from the recognized side or from the completed
 * side.
 */
namespace valreza.CompletionV2.Services
{
    public class RecognitionAndCompletionCheckResult
    {
        public RecognitionAndCompletionCheckResult(string fieldName, bool notRecognized, bool notCompleted)
        {
            FieldName = fieldName;
            NotRecognized = notRecognized;
            NotCompleted = notCompleted;
        }

        public string FieldName { get; set; }

        public bool NotRecognized { get; set; }

        public bool NotCompleted { get; set; }
    }
}
