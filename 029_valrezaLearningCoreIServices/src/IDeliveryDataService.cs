/*
 * Extends IService with one void method that works on the current RecognitionDocument.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IDeliveryDataService : IService
    {
        void FillPositionsByDeliveredDataFromERP(RecognitionDocument currentDocument);
    }
}
