/*
 * Classify returns an IClassificationResult, and WriteResultToDocument takes that result back with
 * the same recognition container.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Classification;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Classification
{
    public interface IClassificationService : IService
    {
        IClassificationResult Classify(RecognitionContainer container);
        void WriteResultToDocument(RecognitionContainer container, IClassificationResult result);
    }
}
