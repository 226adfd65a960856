/*
 * Validate takes a recognition document and returns without reading or changing it.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class PaymentAdviceValidation
    {
        public void Validate(RecognitionDocument document)
        {
        }
    }
}
