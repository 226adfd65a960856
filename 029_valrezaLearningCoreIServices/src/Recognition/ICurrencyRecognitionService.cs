/*
 * Declares currency recognition on a RecognitionContainer, plus a separate check for a default
 * currency.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Recognition
{
    public interface ICurrencyRecognitionService : IService
    {
        void Recognize(RecognitionContainer container);
        void CheckForDefaultCurrency(RecognitionContainer container);
    }
}
